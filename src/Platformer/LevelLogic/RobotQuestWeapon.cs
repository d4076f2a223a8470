/*
 * Gives the player the laser gun once, when they walk into the robot's trigger, saving both the
 * unlock and the equip through SaveManager. Start checks the save first, so a player who already
 * owns the gun finds the quest finished. Finishing by either path disables the trigger collider,
 * hides the weapon sprite and plays the robot's animation. It also starts an idle sound that
 * repeats every 4 seconds until the audio source is destroyed.
 */
using OBTAVEL_Prototype;
using UnityEngine;

namespace Platformer.LevelLogic
{
    /// <summary>
    /// Робот, при подходе к которому TeddyBear дает игроку мечь или оружие;
    /// </summary>
    public class RobotQuestWeapon : MonoBehaviour
    {
        public Animation robotAnimation;
        public string activeAnimationName = "QuestRobotKillSprut";
        public SpriteRenderer weaponRendere;
        public AudioSource robotAudioSources;
        public AudioClip welcomeAudio;
        /// <summary>
        /// isActive stays true until DeactivateQuest runs; enterOnce keeps the welcome sound from
        /// replaying until the player has left the trigger.
        /// </summary>
        bool isActive = true;
        bool enterOnce = false;
        /// <summary>
        /// Counts idle-sound calls, whether or not the sound actually played.
        /// </summary>
        int soundRepeating = 0;

        private void Start()
        {   // Если игрок уже имеет это оружие, удаляем квест;
            if (SaveManager.IsUnlockWeapon(AttackType.LaserGun))
            {
                DeactivateQuest();
            }
            AudioPlatformer.Instance.RegistrAudioSource(robotAudioSources, AudioPlatformer.AudioGroups.Effect, 1f, false);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (enterOnce == false && collision.CompareTag("Player"))
            {
                enterOnce = true;
                AudioPlatformer.Instance.PlaySoundShortAtPoint(welcomeAudio, AudioPlatformer.AudioGroups.Effect, transform.position, 1f);
                // The welcome sound plays on each fresh entry, but the weapon is granted only
                // while the quest is still active.
                if (isActive)
                {
                    DeactivateQuest();
                    GetWeaponPlayer();
                }
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.CompareTag("Player"))
            {
                enterOnce = false;
            }
        }

        /// <summary>
        /// Выключить квест со зброей;
        /// </summary>
        void DeactivateQuest()
        {
            isActive = false;
            GetComponent<BoxCollider2D>().enabled = false;
            robotAnimation.Play(activeAnimationName);
            // The first call runs immediately (delay 0), then one call runs every 4 seconds.
            InvokeRepeating("PlayRobotIdleSound", 0, 4);
            weaponRendere.enabled = false;
        }

        /// <summary>
        /// Открыть и подключить игроку оружие;
        /// </summary>
        void GetWeaponPlayer()
        {
            SaveManager.UnlockWeapon(AttackType.LaserGun);
            SaveManager.EquipWeapon(AttackType.LaserGun);
        }

        /// <summary>
        /// Вызывает периодический звук робота;
        /// </summary>
        void PlayRobotIdleSound()
        {
            // Settings only decide whether the clip plays; the counter below still advances.
            if (GameSettings.IsSoundsEnabled())
            {
                robotAudioSources.Play();
            }
            soundRepeating++;
            // The counter is raised before the check, so the eleventh call, at about 40 seconds (t
            // = 0, 4, …, 40), stops the clip, destroys the source and cancels the repeat.
            if (soundRepeating > 10)
            {
                robotAudioSources.Stop();
                Destroy(robotAudioSources);
                CancelInvoke("PlayRobotIdleSound");
            }
        }
    }
}
