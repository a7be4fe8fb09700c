// Stand-in for the Unity engine's audio: nothing is heard; sources play for their clip's length (Host.Played hears each start),
// mixers keep their values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds (the scene sets it, as the sound file would).</summary>
        public float length;
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        [System.NonSerialized] private bool started;
        [System.NonSerialized] private float startAt;

        /// <summary>From Play until the clip's length has passed (a delay counts as playing).</summary>
        public bool isPlaying { get { return started && clip != null && Time.time < startAt + clip.length; } }

        public void Play() { PlayDelayed(0); }

        public void PlayDelayed(float delay)
        {
            started = true;
            startAt = Time.time + delay;
            if (Host.Played != null) Host.Played(this);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}
