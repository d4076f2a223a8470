/*
 * The turret the player mans during the water boss fight. InitTurret enlarges the camera through
 * the boss, subscribes to the boss's death, shows a cancel button wired to ExitTurret and enables
 * bullets; drones are started separately through ActivateDrones. The turret's StatsSystem drives
 * the damage visuals and, on death, plays effects, removes drones and exits after a delay. Every
 * exit path ends in ExitTurretDestroy, which unsubscribes from the boss's death, resets the turret
 * and hides the cancel button.
 */
using Platformer.Enemy;
using UnityEngine;

namespace Platformer.LevelLogic
{
    /// <summary>
    /// Джойстик для управления турелью на водном боcсе
    /// </summary>
    [RequireComponent(typeof(StatsSystem))]
    public class TurretControllerWaterBoss : TurretCore
    {
        [SerializeField]
        private EnemyFlyDronesPoolManager dronesManager;
        [SerializeField]
        private ParticleSystem destroyParticle;
        [SerializeField]
        private ParticleSystem destroyExplosion;
        [SerializeField]
        private AudioClip explosionSound;
        [SerializeField]
        private BossSpruteLogic spruteBoss;
        [SerializeField]
        private SpriteRenderer[] destroyEffectRenderers;
        [SerializeField]
        private ParticleSystem smokeOnTurretEffect;

        public StatsSystem statsSystem { get; set; }

        protected void Awake()
        {
            base.Awake();
            // RequireComponent guarantees that this lookup finds a StatsSystem.
            statsSystem = GetComponent<StatsSystem>();
            statsSystem.OnDied += OnDestroyTurret;
            statsSystem.OnTakeDamage += StatsSystem_OnTakeDamage;
        }

        private void StatsSystem_OnTakeDamage(StatsSystem.DamageEventHandler obj)
        {
            Color destroyRendererColor = Color.white;
            float percentDamage = statsSystem.CurrentHealthPercent();
            // CurrentHealthPercent is treated as a 0–1 fraction, so the overlay fades in as health
            // drops. Example: at 30% health the alpha is 0.7.
            destroyRendererColor.a = 1 - percentDamage;
            // Below half health the smoke starts once; the isPlaying check keeps later hits from
            // restarting it.
            if (percentDamage < 0.5f && !smokeOnTurretEffect.isPlaying)
            {
                smokeOnTurretEffect.Play();
            }
            for (int i = 0; i < destroyEffectRenderers.Length; i++)
            {
                destroyEffectRenderers[i].color = destroyRendererColor;
            }
        }

        /// <summary>
        /// Вызывается, когда турель уничтожена
        /// </summary>
        public void OnDestroyTurret(StatsSystem obj)
        {
            destroyParticle.Play();
            destroyExplosion.Play();
            // Drones are removed right away, while the exit waits 1 second so the explosion can
            // play.
            dronesManager.DeactivateAllDrones(false, 0f);
            AudioPlatformer.Instance.PlaySoundShortAtPoint(explosionSound, AudioPlatformer.AudioGroups.Effect, transform.position, 1);
            Invoke("ExitTurretDestroy", 1f);
        }

        /// <summary>
        /// Вызывается, когда взорвалась спрута;
        /// </summary>
        public void OnSpruteDie(StatsSystem obj)
        {
            // The boss's death ends the session the same way the cancel button does.
            ExitTurret();
        }

        // Выходим с турели из-за ее уничтожения
        private void ExitTurretDestroy()
        {
            // Unsubscribing here keeps a later boss death from calling ExitTurret again after the
            // turret has been left.
            spruteBoss.statsSystem.OnDied -= OnSpruteDie;
            SetDefaultParams();
            PlatformerUI.Instance.HideCancelButton();
        }

        #region OverideFunctions
        /// <summary>
        /// No conversion is done: the joystick angle is used as the aim angle directly.
        /// </summary>
        protected override float CalculateAngle(float inputAngle)
        {
            return inputAngle;
        }

        public override void InitTurret()
        {
            base.InitTurret();
            spruteBoss.SetCameraBigSize();
            spruteBoss.statsSystem.OnDied += OnSpruteDie;
            PlatformerUI.Instance.ShowCancelButton(ExitTurret, true);
            ActivateBullets();
        }
        /// <summary>
        /// Запускает подход дронов;
        /// </summary>
        public void ActivateDrones()
        {
            // Drones begin spawning 2 seconds after this call.
            Invoke("InitSpawnDrones", 2f);
        }

        void InitSpawnDrones()
        {
            dronesManager.ActivateDrone(80, true);
        }

        /// <summary>
        /// Вызывается когда игрок покинул турель;
        /// </summary>
        public void ExitTurret()
        {
            // Unlike the turret-destroyed path, this exit happens at once, with no 1-second delay.
            dronesManager.DeactivateAllDrones(false, 0f);
            ExitTurretDestroy();
        }
        #endregion
    }
}
