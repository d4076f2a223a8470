/*
 * Keeps a single Instance, set in Awake and cleared on destroy only while it still points here.
 * Registered sources are stored with their own volume and get mute from the sound switch and
 * volume scaled by the saved sounds volume, both when registered and whenever GameSettings raises
 * OnSoundsEnabled, heard only while the component is enabled. Short sounds each play from a new
 * object at the point, destroyed after the clip's length.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Platformer
{
    /// <summary>
    /// Keeps the level's audio sources in step with the sound settings and plays short sounds.
    /// </summary>
    public class AudioPlatformer : MonoBehaviour
    {
        public enum AudioGroups { Effect, PlayerSounds }

        public static AudioPlatformer Instance { get; private set; }

        // Source to its own volume; both groups follow the sound setting.
        private readonly Dictionary<AudioSource, float> sources = new Dictionary<AudioSource, float>();

        private void Awake()
        {
            Instance = this;
        }

        private void OnEnable()
        {
            GameSettings.OnSoundsEnabled += UpdateSources;
        }

        private void OnDisable()
        {
            GameSettings.OnSoundsEnabled -= UpdateSources;
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        public void RegistrAudioSource(AudioSource audioSource, AudioGroups group, float volume = 1, bool loop = false)
        {
            audioSource.loop = loop;
            // The indexer lets a source be registered again, replacing its volume instead of
            // throwing.
            sources[audioSource] = volume;
            Apply(audioSource, volume, GameSettings.IsSoundsEnabled());
        }

        public AudioSource InitAudioSource(AudioClip clip, AudioGroups group)
        {
            // Added to this object, so the source plays at this object's position and lives as
            // long as it does.
            var audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.clip = clip;
            RegistrAudioSource(audioSource, group);
            return audioSource;
        }

        /// <summary>
        /// Each short sound returns the clip's length, or 0 when nothing plays.
        /// </summary>
        public float PlaySoundShort(AudioClip clip, AudioGroups group, float volume = 1, float pitch = 1) =>
            PlayAt(clip, transform.position, volume, pitch);

        /// <summary>
        /// A null or destroyed point falls back to this object's position.
        /// </summary>
        public float PlaySoundShortAtPoint(AudioClip clip, AudioGroups group, GameObject point, float volume = 1) =>
            PlayAt(clip, point ? point.transform.position : transform.position, volume, 1);

        public float PlaySoundShortAtPoint(AudioClip clip, AudioGroups group, Vector3 point, float volume = 1) =>
            PlayAt(clip, point, volume, 1);

        private float PlayAt(AudioClip clip, Vector3 position, float volume, float pitch)
        {
            // Nothing is made when there is no clip or sounds are off; the caller gets 0.
            if (!clip || !GameSettings.IsSoundsEnabled())
                return 0;
            var soundObject = new GameObject("Short sound " + clip.name);
            soundObject.transform.position = position;
            var audioSource = soundObject.AddComponent<AudioSource>();
            audioSource.clip = clip;
            audioSource.pitch = pitch;
            Apply(audioSource, volume, true);
            audioSource.Play();
            Destroy(soundObject, clip.length);
            return clip.length;
        }

        private void UpdateSources(bool isEnabled)
        {
            // Destroyed sources are collected and removed after the loop, since removing from a
            // dictionary during foreach throws.
            var removed = new List<AudioSource>();
            foreach (var pair in sources)
            {
                if (pair.Key)
                    Apply(pair.Key, pair.Value, isEnabled);
                else
                    removed.Add(pair.Key);
            }
            foreach (var audioSource in removed)
                sources.Remove(audioSource);
        }

        private static void Apply(AudioSource audioSource, float volume, bool isEnabled)
        {
            audioSource.mute = !isEnabled;
            // Volume is the source's own times the saved sounds volume, 0.5 * 0.8 = 0.4; the saved
            // volume is read only here, so SetSoundsVol alone changes no playing source.
            audioSource.volume = volume * GameSettings.GetSoundsVol();
        }
    }
}
