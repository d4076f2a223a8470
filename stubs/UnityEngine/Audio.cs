// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): clips, sources, mixer, particles (silent).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private bool m_Loop;
        [SerializeField] private float m_Volume = 1;
        [SerializeField] private float m_Pitch = 1;
        [SerializeField] private bool m_Mute;
        private bool playing;
        private float startTime;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }

        // True after Play until Stop or, for a non-looping clip, until its length has passed (unscaled time).
        public bool isPlaying
        {
            get
            {
                if (playing && !m_Loop && m_Clip != null && Time.unscaledTime - startTime >= m_Clip.length) playing = false;
                return playing && m_Clip != null;
            }
        }

        public void Play()
        {
            playing = m_Clip != null;
            startTime = Time.unscaledTime;
        }

        public void Stop() { playing = false; }
    }

    public class ParticleSystem : Component
    {
        private bool playing;

        public bool isPlaying => playing;

        public void Play(bool withChildren = true) => Each(withChildren, p => p.playing = true);
        public void Stop(bool withChildren = true) => Each(withChildren, p => p.playing = false);

        void Each(bool withChildren, System.Action<ParticleSystem> action)
        {
            if (!withChildren) action(this);
            else foreach (var p in GetComponentsInChildren<ParticleSystem>()) action(p);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new();

        public AudioMixer() { }

        public bool SetFloat(string name, float value) { values[name] = value; return true; }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
