// Stand-in for Unity's UnityEngine.Audio (AudioMixer, AudioMixerGroup, AudioMixerSnapshot), written to run the game's scripts without the real engine audio.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public AudioMixer() { }
        public AudioMixer(string name) { this.name = name; }

        // Stand-in only: the snapshot last transitioned to.
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        /// <summary>
        /// Stores any name and returns true; Unity returns false when no exposed parameter has that
        /// name.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup() { }
        public AudioMixerGroup(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }
        public AudioMixer audioMixer { get; set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot() { }
        public AudioMixerSnapshot(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }
        public AudioMixer audioMixer { get; set; }

        public void TransitionTo(float timeToReach) { if (audioMixer != null) audioMixer.currentSnapshot = this; }
    }
}
