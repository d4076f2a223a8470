using UnityEngine;
namespace Platformer.Player
{
    /// <summary>
    /// One AudioSource is shared by the running loop and the action sounds, and SoundPriority
    /// decides which one holds it. Short emotes go through AudioPlatformer instead and don't
    /// compete.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class PlayerSounds : MonoBehaviour
    {
        #region Editor params

        [SerializeField] AudioClip[] startJumpClip; // Массив звуков прыжков
        [SerializeField] AudioClip falOnGroundClip; // Звук падения на землю
        [SerializeField] AudioClip audioJetFire; // Звук горения ракетного ранца
        [SerializeField] AudioClip[] audioOnDie; // Массив звуков смерти игрока
        [SerializeField] AudioClip audioOutOfGround; // Когда игрок вылезает под землю

        [SerializeField] AudioClip[] audioTakeDamage;

        // Общие звуки (изначально вошли сюда потому что они были для выстрела)
        [SerializeField] AudioClip[] angrySound;
        [SerializeField] AudioClip[] joyfulSound;
        [SerializeField] AudioClip[] wasEasySound;

        // Какие-то игровые звуки
        [SerializeField] AudioClip idleSound;
        [SerializeField] AudioClip meleeAttack;
        #endregion
        #region Params

        AudioPlatformer audioPlatformer;
        AudioSource playerPointAudio; // AudioSource е тока void-а чтобы запустит с нее этот скрипт

        AudioClip runningAudioClip; // AudioClip е running-а задается в другом скрипие(PlayerPlatformer) bcs него есть весь нужный слой
        bool runningSoundIsPlay; // Типо флаг переключение режима подавания данных в поинт аудио соурст

        // Упрощенный режим выборки привации (если он есть) какую реп-ть звука если не истек
        public enum SoundPriority { StopSound = 0, Idle = 1, Running = 3, StartJump = 5, JetPack = 6, FallOnGround = 7, MeleeAttack = 8 }
        SoundPriority prioritySound;
        #endregion
        #region Main

        void Awake()
        {
            playerPointAudio = GetComponent<AudioSource>();
        }

        void Start()
        {
            audioPlatformer = AudioPlatformer.Instance;
            audioPlatformer.RegistrAudioSource(playerPointAudio, AudioPlatformer.AudioGroups.Effect, 1f, false);
        }
        #endregion

        #region Running

        public bool IsRunning() => runningSoundIsPlay; // Бегает или нет игрок (если ставить на паузу режим и назад, то включается бег)


        // Установка звука бега на поинт аудио соурс
        public void SetRunningSound(AudioClip runningAudioClip)
        {
            // A null clip is ignored, so the previous running clip stays assigned.
            if (runningAudioClip)
            {
                playerPointAudio.clip = runningAudioClip;
                this.runningAudioClip = runningAudioClip;
            }
        }

        // Началоо воспроизведение бега и флага
        public void PlayRunning()
        {
            if (runningSoundIsPlay) return;
            runningSoundIsPlay = true;
            ResumeRunning();
        }

        // Продолжить бег если установлен флаг runningSoundIsPlay
        public void ResumeRunning()
        {
            // Duration 0 means a loop with no scheduled stop. If a higher priority sound is
            // playing, the call does nothing; StopPlayerSound calls this again afterwards to bring
            // running back.
            if (runningSoundIsPlay)
                PlayPlayerSound(runningAudioClip, SoundPriority.Running, true, 0);
        }

        // Остановка бега и снятие флага но останавливаем только если рунинг и высвобождаем приоритет
        public void StopRunning()
        {
            if (runningSoundIsPlay)
            {
                runningSoundIsPlay = false;
                // The source is stopped only if it is still playing the running clip. An action
                // sound that took over keeps playing.
                if (playerPointAudio.clip == runningAudioClip)
                {
                    playerPointAudio.Stop();
                    prioritySound = SoundPriority.StopSound;
                }
            }
        }
        #endregion
        #region Actions Sounds(единоразовые)
        public void PlayStartJump()
        {
            PlayPlayerSound(GetRandomElement(startJumpClip), SoundPriority.StartJump, false);
        }


        public void PlayFallOnGround()
        {
            PlayPlayerSound(falOnGroundClip, SoundPriority.FallOnGround, false);
        }


        /// <summary>
        /// Duration 0 loops until StopPlayerSound(JetPack) is called.
        /// </summary>
        public void PlayJetPack() => PlayJetPack(0); // Duration: Unseted
        public void PlayJetPack(float duration) // Duration: Seted
        {
            PlayPlayerSound(audioJetFire, SoundPriority.JetPack, true, duration);
        }

        public void PlayMeleeAttack()
        {
            PlayPlayerSound(meleeAttack, SoundPriority.MeleeAttack, false);
        }

        public float PlayDieSound() => audioPlatformer.PlaySoundShortAtPoint(GetRandomElement(audioOnDie), AudioPlatformer.AudioGroups.PlayerSounds, gameObject, 1f); // При смерти
        public float PlayOutOfGround() => audioPlatformer.PlaySoundShort(audioOutOfGround, AudioPlatformer.AudioGroups.PlayerSounds, .6f, 1f); // Когда игрок вылезает из под земли

        public float PlayTakeDamage() => audioPlatformer.PlaySoundShortAtPoint(GetRandomElement(audioTakeDamage), AudioPlatformer.AudioGroups.PlayerSounds, gameObject, 1f); // При нанессении урона

        // One-Short sound emote(Разова эмоция; Эмоции которые не относятся к игровой механике а есть отражением)
        public float PlayAngry() => audioPlatformer.PlaySoundShort(GetRandomElement(angrySound), AudioPlatformer.AudioGroups.PlayerSounds, 1f, 1f); // Тоже разовый (но отдельный потому что заражается своим слоем)
        public float PlayJoyful() => audioPlatformer.PlaySoundShort(GetRandomElement(joyfulSound), AudioPlatformer.AudioGroups.PlayerSounds, 1f, 1f); // Когда убиваем (определенное кол-во) врагов
        public float PlayEasy() => audioPlatformer.PlaySoundShort(GetRandomElement(wasEasySound), AudioPlatformer.AudioGroups.PlayerSounds, 1f, 1f); // Когда СТНКвмертв (был надет на обьект)

        public void PlayIdleSound()
        {
            // 60% chance, and only while health is above half.
            if (Random.value < .6f && PlayerController.CurrentPlayer.statsPlayer.CurrentHealthPercent() > .5f)
                PlayPlayerSound(idleSound, SoundPriority.Idle, false);
        }


        int iterKillEnemy = 0;
        /// <summary>
        /// Plays PlayEasy on every fourth call. Calls 1 to 3 raise the counter to 3, call 4 plays
        /// the sound and resets it.
        /// </summary>
        public void EnemyDie()
        {
            if (iterKillEnemy > 2)
            {
                PlayEasy();
                iterKillEnemy = 0;
            }
            else
            {
                ++iterKillEnemy;
            }
        }

        // Дыхание когда мало здоровья
        public void PlayBreathing()
        {
            PlatformerUI.Instance.healthBarPlatformer.PlayPlayerBreathingSound();
        }
        public void StopBreathing()
        {
            PlatformerUI.Instance.healthBarPlatformer.StopPlayerBreathingSound();
        }
        #endregion
        #region Play Sounds

        // Запуск AudioClip-а на поинт аудио соурсе объекта на котором ест скрипт, с времени который надо играть
        void PlayPlayerSound(AudioClip clip, SoundPriority priority, bool loop, float duration = -1)
        {
            // With sounds disabled nothing changes, including the held priority.
            if (GameSettings.IsSoundsEnabled())
            {
                if (prioritySound > priority) return; // Если воспроизводится звук с более степенью приоритетной чем этот (который сейчас запрашивают), то не воспроизводить
                prioritySound = priority;

                playerPointAudio.Stop();
                playerPointAudio.clip = clip;
                playerPointAudio.loop = loop;

                playerPointAudio.Play();

                // A stop scheduled for the previous clip is cancelled so it can't cut off this
                // one. A negative duration stops after the clip's length, and 0 never stops on its
                // own.
                CancelInvoke("StopPlayerSound");
                if (duration != 0) // Если надо играть опред время
                    Invoke("StopPlayerSound", duration < 0 ? clip.length : duration); // Остановка
            }
        }

        // Остановка звука и высвобождение приоритета (вернуть дефолотный звук побежки)
        public void StopPlayerSound()
        {
            playerPointAudio.Stop();
            prioritySound = SoundPriority.StopSound;
            ResumeRunning();
        }
        // Установить соответствие требуемого приоритета звука с текущим звучащим и остановить только в том случае если они равны
        public void StopPlayerSound(SoundPriority priority)
        {
            // Stops only if the given priority is the one currently holding the source.
            if (prioritySound != priority) return;
            playerPointAudio.Stop();
            prioritySound = SoundPriority.StopSound;
            ResumeRunning();
        }
        #endregion
        #region Single

        // Сделано не под статиком т.к. не быстро такие простые функции в C# гененрить>поэтому для каждого объекта проще в индивидуальном скрипте хранить
        AudioClip GetRandomElement(AudioClip[] array)
        {
            int lenthArray = array.Length;
            // An empty array yields null, and a single element skips the random pick.
            if (lenthArray == 0) return null;
            else if (lenthArray == 1) return array[0];
            return array[Random.Range(0, lenthArray)];
        }
        #endregion
    }
}
