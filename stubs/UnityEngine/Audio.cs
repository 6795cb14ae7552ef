// Stand-in for Unity's audio module (AudioSource, AudioClip, AudioListener, UnityEngine.Audio's mixer;
// the Unity engine is not here): sources keep their settings and a play state, and play nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

    public sealed class AudioClip : Object
    {
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public int samples { get; set; }
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 2;
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency }; }
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing, paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float time { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        /// <summary>A source plays while its clip would last; with no clip data here, a looping source plays until stopped.</summary>
        public bool isPlaying { get { return playing && !paused && (loop || clip == null || clip.length <= 0 || Time.unscaledTime - playStart < clip.length); } }
        float playStart;
        public void Play() { playing = true; paused = false; playStart = Time.unscaledTime; time = 0; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        internal readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }

        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }

        /// <summary>The groups whose path contains subPath; "" matches them all.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return groups.Where(g => g.name.Contains(subPath)).ToArray();
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }
}
