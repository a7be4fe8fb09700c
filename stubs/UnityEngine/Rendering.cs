// Stand-in for the Unity engine's rendering, particles, legacy animation, gizmos and screen capture: nothing is drawn; the
// values set are kept and read back; a legacy clip sends its events and moves its object as its curves would.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4, RGBAHalf = 17 }

    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public int width, height;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (pixels == null) pixels = new Color[width * height];
            pixels[y * width + x] = color;
        }

        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object { }

    public class Mesh : Object { }

    /// <summary>Shader values: nothing is drawn, so they are ignored.</summary>
    public class Material : Object
    {
        public void SetTexture(string name, Texture value) { }
        public void SetVector(string name, Vector4 value) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material _material;

        /// <summary>The renderer's material (made on first use).</summary>
        public Material material { get { return _material ?? (_material = new Material()); } }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        /// <summary>Resizing keeps the first points.</summary>
        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
    }

    public class ParticleSystem : Component
    {
        private float rateOverDistanceMultiplier = 1f;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        /// <summary>A view of the system's emission settings: setting through a copy changes the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public float rateOverDistanceMultiplier
            {
                get { return system.rateOverDistanceMultiplier; }
                set { system.rateOverDistanceMultiplier = value; }
            }
        }
    }

    /// <summary>Editor drawing: ignored.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
    }

    /// <summary>Nothing is rendered: the screenshot is a 1x1 black PNG written to the path (relative to the working folder).</summary>
    public static class ScreenCapture
    {
        private const string BlackPixelPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNgYGAAAAAEAAH2FzhVAAAAAElFTkSuQmCC";

        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.GetFullPath(filename), Convert.FromBase64String(BlackPixelPng));
        }
    }

    /// <summary>
    /// One legacy clip's playback: playing for length seconds (scaled by speed) from normalizedTime. In place of the clip's
    /// asset the scene sets its animation events (function, time) and move, how far its curves take the object over length.
    /// </summary>
    public class AnimationState
    {
        public string name;
        public float length;
        public float speed = 1f;
        public float normalizedTime;
        public readonly List<(string function, float time)> events = new List<(string, float)>();
        public Vector3 move;
        internal bool playing;
        internal float startTime, clock;

        internal bool IsPlaying
        {
            get
            {
                if (!playing || speed == 0) return playing;
                float left = speed > 0 ? (1 - normalizedTime) * length / speed : normalizedTime * length / -speed;
                return Time.time - startTime < left;
            }
        }
    }

    /// <summary>
    /// Legacy animation: states are made on first use by name (the scene sets their length); Play() plays the first one.
    /// While enabled, once a frame after the coroutines (Host.Step, in the same pass over the objects as the Animators),
    /// a playing clip's time advances, sending the events it passes through SendMessage and moving the object its share
    /// of move.
    /// </summary>
    public class Animation : Behaviour
    {
        private readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in states) if (s.name == name) return s;
                AnimationState made = new AnimationState { name = name };
                states.Add(made);
                return made;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states) if (s.IsPlaying) return true;
                return false;
            }
        }

        public bool Play() { return states.Count > 0 && Play(states[0].name); }

        /// <summary>Stops the other states and starts this one from its normalizedTime.</summary>
        public bool Play(string animation)
        {
            AnimationState played = this[animation];
            foreach (AnimationState s in states) s.playing = false;
            played.playing = true;
            played.startTime = Time.time;
            played.clock = 0;
            return true;
        }

        internal void UpdateClips()
        {
            foreach (AnimationState s in states.ToArray())
            {
                if (!s.playing) continue;
                float before = s.clock;
                s.clock = Math.Min(s.length, (Time.time - s.startTime) * s.speed);
                foreach ((string function, float time) e in s.events)
                    if (e.time > before && e.time <= s.clock) gameObject.SendMessageToAll(e.function);
                if (s.length > 0) transform.position += s.move * ((s.clock - before) / s.length);
            }
        }

        public void CrossFade(string animation, float fadeLength) { Play(animation); }
    }
}
