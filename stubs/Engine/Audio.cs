// Stand-in for the engine's audio (not the engine): no sound is made; playback state and mixer values are kept.
using System.Collections.Generic;
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; } // stand-in only
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        public int PlayCount; // stand-in only: times a clip was started
        float startedAt = -1; // unscaled time of Play, -1 when stopped

        public void Play() { if (clip == null) return; startedAt = Time.unscaledTime; PlayCount++; }
        public void Stop() => startedAt = -1;
        // A clip with a length ends after it unless looping; checked when asked.
        public bool isPlaying
        {
            get
            {
                if (startedAt >= 0 && !loop && clip != null && clip.length > 0 && Time.unscaledTime - startedAt >= clip.length) startedAt = -1;
                return startedAt >= 0;
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
