// Stand-in for the Unity engine's API: Input (keys and axes fed by the host, Input Manager axes from the shipped settings file), KeyCode and Time.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>Key names as Unity spells them (parsed and printed by name; the values are not Unity's).</summary>
    public enum KeyCode
    {
        None,
        Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
        JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
        JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19,
    }

    public static class Input
    {
        /// <summary>One line of ProjectSettings/InputManager.txt.</summary>
        private sealed class Axis
        {
            public string name;
            public bool fed;
            public KeyCode[] positive, negative;
        }

        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> fed = new Dictionary<string, float>();
        private static List<Axis> axes;

        internal static void Reset()
        {
            held = new HashSet<KeyCode>();
            previous = new HashSet<KeyCode>();
            fed.Clear();
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !previous.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && previous.Contains(key); }

        /// <summary>No smoothing: the same as GetAxisRaw.</summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        /// <summary>Of the Input Manager lines with this name, the value furthest from zero.</summary>
        public static float GetAxisRaw(string axisName)
        {
            float best = 0;
            foreach (Axis a in Lines(axisName))
            {
                float v;
                if (a.fed) fed.TryGetValue(a.name, out v);
                else v = (Any(a.positive, held) ? 1 : 0) - (Any(a.negative, held) ? 1 : 0);
                if (Math.Abs(v) > Math.Abs(best)) best = v;
            }
            return best;
        }

        public static bool GetButton(string buttonName) { return Buttons(buttonName, held, null); }
        public static bool GetButtonDown(string buttonName) { return Buttons(buttonName, held, previous); }
        public static bool GetButtonUp(string buttonName) { return Buttons(buttonName, previous, held); }

        public static string[] GetJoystickNames() { return (string[])Host.Pads.Clone(); }

        /// <summary>A key of the named lines is in now and not in before.</summary>
        private static bool Buttons(string name, HashSet<KeyCode> now, HashSet<KeyCode> before)
        {
            foreach (Axis a in Lines(name))
            {
                if (a.fed) continue;
                foreach (KeyCode[] keys in new[] { a.positive, a.negative })
                    foreach (KeyCode k in keys)
                        if (now.Contains(k) && (before == null || !before.Contains(k))) return true;
            }
            return false;
        }

        private static bool Any(KeyCode[] keys, HashSet<KeyCode> set)
        {
            foreach (KeyCode k in keys) if (set.Contains(k)) return true;
            return false;
        }

        internal static bool IsFed(string name) { return Axes().Exists(a => a.fed && a.name == name); }

        private static List<Axis> Axes()
        {
            if (axes == null) axes = Load(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "InputManager.txt"));
            return axes;
        }

        private static List<Axis> Lines(string name)
        {
            List<Axis> found = Axes().FindAll(a => a.name == name);
            if (found.Count == 0) throw new ArgumentException("Input Axis " + name + " is not setup.");
            return found;
        }

        private static List<Axis> Load(string path)
        {
            List<Axis> list = new List<Axis>();
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                Axis a = new Axis { name = f[0], fed = f[1] == "fed" };
                if (!a.fed && f[1] != "keys") throw new FormatException(path + ": unknown axis kind '" + f[1] + "'");
                a.positive = Keys(f, 2, 4);
                a.negative = Keys(f, 3, 5);
                list.Add(a);
            }
            return list;
        }

        private static KeyCode[] Keys(string[] f, params int[] columns)
        {
            List<KeyCode> keys = new List<KeyCode>();
            foreach (int c in columns)
                if (c < f.Length && f[c] != "-") keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), f[c]));
            return keys.ToArray();
        }
    }

    public static class Time
    {
        /// <summary>Seconds of the current frame (in FixedUpdate: fixedDeltaTime).</summary>
        public static float deltaTime { get; internal set; }
        /// <summary>Seconds since the host started (or was reset).</summary>
        public static float time { get; internal set; }
        /// <summary>0.02 s: FixedUpdate runs once for every 0.02 s of frame time.</summary>
        public static float fixedDeltaTime { get; internal set; }

        /// <summary>
        /// fixedDeltaTime has only an internal setter here, so game code cannot change it; in Unity
        /// it is publicly settable.
        /// </summary>
        internal static void Reset()
        {
            deltaTime = 0;
            time = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
