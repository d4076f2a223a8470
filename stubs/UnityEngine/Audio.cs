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
        [SerializeField] private bool m_PlayOnAwake;
        private bool playing, paused;
        private float startTime;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }

        // True after Play until Stop or, for a non-looping clip, until its length has passed (unscaled time).
        public bool isPlaying
        {
            get
            {
                if (playing && !m_Loop && m_Clip != null && Time.unscaledTime - startTime >= m_Clip.length) playing = false;
                return playing && !paused && m_Clip != null;
            }
        }

        public void Play()
        {
            playing = m_Clip != null;
            paused = false;
            startTime = Time.unscaledTime;
        }

        public void Stop() { playing = paused = false; }

        public void Pause() => paused = playing;

        // Fire and forget: the one shot does not change isPlaying.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }

        // As Unity: a temporary object that plays the clip and is destroyed after it.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }
    }

    public class ParticleSystem : Component
    {
        private bool playing, paused;

        public bool isPlaying => playing && !paused;

        public void Play(bool withChildren = true) => Each(withChildren, p => { p.playing = true; p.paused = false; });
        public void Stop(bool withChildren = true) => Each(withChildren, p => { p.playing = p.paused = false; });
        public void Clear(bool withChildren = true) { }
        public void Pause(bool withChildren = true) => Each(withChildren, p => p.paused = p.playing);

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
