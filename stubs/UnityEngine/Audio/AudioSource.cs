// Stand-in for Unity's audio components (AudioSource, AudioClip), written to run the game's scripts without the real engine audio.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here; in Unity, length comes from the clip's audio data.
        /// </summary>
        float m_Length = 1f;

        public AudioClip() { }
        public AudioClip(string name) { this.name = name; }

        public float length => m_Length;
    }

    public class AudioSource : MonoBehaviour
    {
        bool playing, paused;

        public AudioClip clip { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public float time { get; set; }
        public bool isPlaying => playing && !paused;

        public void Play() { playing = true; paused = false; time = 0f; }
        public void Stop() { playing = false; paused = false; time = 0f; }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() { Stop(); }

        void Update()
        {
            if (!isPlaying) return;
            // Only this counter advances; no sound is produced.
            time += Time.deltaTime * Mathf.Abs(pitch);
            if (clip == null) { Stop(); return; }
            if (time < clip.length) return;
            if (loop) time %= clip.length; else Stop();
        }
    }
}
