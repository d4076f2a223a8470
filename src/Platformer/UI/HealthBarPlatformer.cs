using UnityEngine;

namespace Platformer.UI
{
    /// <summary>
    /// The player's health bar, with the breathing heard while health is low.
    /// </summary>
    public class HealthBarPlatformer : PlayerHealthBar
    {
        [SerializeField]
        private AudioSource breathingSound;

        public void PlayPlayerBreathingSound()
        {
            if (breathingSound.isPlaying)
                return;
            // Registered here, since AudioPlatformer may wake after this bar.
            if (AudioPlatformer.Instance)
                AudioPlatformer.Instance.RegistrAudioSource(breathingSound, AudioPlatformer.AudioGroups.PlayerSounds, 1, true);
            else
                breathingSound.loop = true;
            breathingSound.Play();
        }

        public void StopPlayerBreathingSound()
        {
            breathingSound.Stop();
        }
    }
}
