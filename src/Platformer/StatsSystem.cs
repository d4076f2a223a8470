using System;
using Platformer.Attack;
using Platformer.Stats;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Platformer
{
    /// <summary>
    /// Health of the player, a boss, a turret or a drone: hits lower it, and at zero it dies once.
    /// </summary>
    public class StatsSystem : MonoBehaviour, ITakeDamageHandler, IIsDied, IDiedHandler
    {
        public class DamageEventHandler
        {
            public float damageTaken;
            public bool isCriticalDamage;
            public bool isLatestDamageTaken;
        }

        [SerializeField]
        private float maxHealth = 100;

        private float health;
        private bool isDied;

        public event Action<StatsSystem> OnDied;
        public event Action<DamageEventHandler> OnTakeDamage;

        /// <summary>
        /// When set, a hit lands only if it returns true for the attack.
        /// </summary>
        public Func<IUniqueAttack, bool> IsPossibilityDamage { get; set; }
        public float MaxHealth => maxHealth;
        public bool IsDied => isDied;
        public bool IsInvulnerable { get; set; }

        private void Awake()
        {
            health = maxHealth;
        }

        public float CurrentHealthPercent() => maxHealth > 0 ? health / maxHealth : 0;

        /// <summary>
        /// Returns the damage really taken: 0 when the hit is refused.
        /// </summary>
        public float TakeDamage(float damageAmount, IUniqueAttack attackEffectComponent = null)
        {
            if (isDied || IsInvulnerable || damageAmount <= 0)
                return 0;
            if (IsPossibilityDamage != null && !IsPossibilityDamage(attackEffectComponent))
                return 0;
            return LoseHealth(Mathf.Min(damageAmount, health));
        }

        public float TakeDamagePercent(float damagePercentMaxHP) => TakeDamage(maxHealth * damagePercentMaxHP, null);

        /// <summary>
        /// Kills even an invulnerable owner; the rest of the health goes as the last hit.
        /// </summary>
        public void KillSelf()
        {
            if (!isDied)
                LoseHealth(health);
        }

        public void StartFightWitchBoss()
        {
            AnalyticsManager.LogEvent(AnalyticsEvents.Custom, "Boss fight started: " + SceneManager.GetActiveScene().name);
        }

        private float LoseHealth(float amount)
        {
            health -= amount;
            bool isLatest = health <= 0;
            if (isLatest)
            {
                health = 0;
                isDied = true;
            }
            OnTakeDamage?.Invoke(new DamageEventHandler
            {
                damageTaken = amount,
                isCriticalDamage = amount >= maxHealth * 0.1f,
                isLatestDamageTaken = isLatest
            });
            if (isLatest)
                OnDied?.Invoke(this);
            return amount;
        }
    }
}
