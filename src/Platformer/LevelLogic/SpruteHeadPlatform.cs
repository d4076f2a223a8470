/*
 * A squid head that serves as a platform, takes five hits and then falls. Each frame in which
 * either eye sprite is visible, both eyes turn toward the current player. Damage counts hits
 * rather than amounts, and hits are ignored while the right eye is off screen. On the fifth
 * counted hit, the head becomes dynamic so physics drops it, and it is removed 20 seconds later.
 */
using Platformer.Attack;
using Platformer.Stats;
using UnityEngine;

namespace Platformer.LevelLogic
{
    /// <summary>
    /// Голова спруты на полатформе
    /// </summary>
    public class SpruteHeadPlatform : MonoBehaviour, IIsDied, ITakeDamageHandler
    {
        [SerializeField]
        private SpriteRenderer spruteEyeRight;
        [SerializeField]
        private SpriteRenderer spruteEyeLeft;

        private new Rigidbody2D rigidbody2D;
        /// <summary>
        /// Each accepted hit subtracts one, whatever the damage value.
        /// </summary>
        private int amountHits = 5;

        public bool IsDied => amountHits <= 0;
        public bool IsCanTakeMeleeDamage => false;

        private void Awake()
        {
            rigidbody2D = GetComponent<Rigidbody2D>();
        }
        private void Update()
        {
            if (spruteEyeRight.isVisible || spruteEyeLeft.isVisible)
            {
                LookAtPlayer();
            }
        }

        private void LookAtPlayer()
        {
            float angle = Vector2.Angle(spruteEyeRight.transform.position - PlayerController.CurrentPlayer.transform.position, Vector2.left);
            // The unsigned angle from the left direction is shifted by 90 and clamped to ±22.
            // Player straight below the eye: 90 − 90 = 0, so the eyes stay level. Player to the
            // left: 180 − 90 = 90, clamped to 22. Player to the right: 0 − 90, clamped to −22.
            Vector3 localAngle = Vector3.forward * Mathf.Clamp(angle - 90, -22, 22);
            spruteEyeRight.transform.localEulerAngles = localAngle;
            spruteEyeLeft.transform.localEulerAngles = localAngle;
        }

        /// <summary>
        /// Наносит урон базе, возвращает сколько урона нанесли;
        /// </summary>
        public float TakeDamage(float damageAmount, IUniqueAttack attackEffectComponent = null)
        {
            if (IsDied || !spruteEyeRight.isVisible)
            { // Если уже обнулили или не видно глаза, то ничего не делаем;
                return 0;
            }
            amountHits--;
            if(IsDied)
            {
                // Turning off isKinematic hands the body to physics, so gravity drops it.
                rigidbody2D.isKinematic = false;
                Destroy(gameObject, 20f);
            }
            // Returns 0 whether or not a hit was counted.
            return 0;
        }

        public float TakeDamagePercent(float damagePercentMaxHP)
        {
            // Percent damage also counts as one ordinary hit, through the same checks.
            return TakeDamage(0, null);
        }

        public int GetUniqueID()
        {
            return gameObject.GetInstanceID();
        }
    }
}
