/*
 * A pooled barrel linked to a StoneBossLogic. Activate places it, resets its physics and sprite,
 * and starts a distance check once per second after a five-second delay. When the boss's x passes
 * the barrel's x, the boss loses 11% through TakeDamagePercent and the barrel explodes. Any damage
 * also explodes it, and damage with no attack component costs the boss a further 3%. Explosion
 * hides the barrel and plays its effects, then disables it three seconds later; isDetanate keeps a
 * second explosion from happening in that window.
 */
using Platformer.Attack;
using Platformer.Enemy;
using Platformer.Stats;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Platformer.LevelLogic
{
    [System.Obsolete]
    [RequireComponent(typeof(BoxCollider2D), typeof(Rigidbody2D))]
    public class StonePlanetBarel : MonoBehaviour, IElementInPool, INowAliveHandler, IDiedHandler, IIsDied, ITakeDamageHandler
    {
        public StoneBossLogic stoneBossLogic;
        public ParticleSystem explosion;
        public SpriteRenderer mainRenderer;
        public AudioClip[] explosionSounds;

        // Value
        bool isDetanate;

        // GetComponent
        Rigidbody2D rigidbody2D;
        BoxCollider2D boxCollider2D;

        /// <summary>
        /// Starts true, so an instance that has not been activated reports as not alive.
        /// </summary>
        private bool isDied = true;
        public bool IsDied => isDied;
        public bool IsCanTakeMeleeDamage => false;

        /// <summary>
        /// Cancels its own repeating call once the barrel is dead or has exploded.
        /// </summary>
        void CheckDistance()
        {
            if (IsDied || isDetanate)
            {
                CancelInvoke("CheckDistance");
                return;
            }
            if (stoneBossLogic.transform.position.x > transform.position.x)
            {
                stoneBossLogic.statsSystem.TakeDamagePercent(0.11f);

                Explosion();
            }
        }

        void DeactivateBomb()
        {
            isDied = true;
            gameObject.SetActive(false);
        }

        public void Explosion()
        {
            isDetanate = true;
            rigidbody2D.isKinematic = true;
            boxCollider2D.isTrigger = true;
            mainRenderer.enabled = false;

            // Random.Range with integers excludes the maximum, so the index stays within
            // 0..Length-1. An empty array plays no sound.
            if (explosionSounds.Length > 1)
            {
                AudioPlatformer.Instance.PlaySoundShort(explosionSounds[UnityEngine.Random.Range(0, explosionSounds.Length)], AudioPlatformer.AudioGroups.Effect, 1, 1);
            }
            else if (explosionSounds.Length == 1)
            {
                AudioPlatformer.Instance.PlaySoundShort(explosionSounds[0], AudioPlatformer.AudioGroups.Effect, 1, 1);
            }

            explosion.Play();
            CancelInvoke("CheckDistance");
            // The three-second delay lets the particles play out before the object is disabled.
            Invoke("DeactivateBomb", 3);
        }

        #region Damage

        public float TakeDamage(float damageAmount, IUniqueAttack attackEffectComponent = null)
        {
            // Every call returns 0 and ignores damageAmount; the barrel reacts only by exploding.
            if (isDetanate) { return 0; }

            if (attackEffectComponent == null)
            {
                stoneBossLogic.statsSystem.TakeDamagePercent(0.03f);
            }

            Explosion();
            return 0;
        }

        /// <summary>
        /// Unlike TakeDamage, this path does not hurt the boss.
        /// </summary>
        public float TakeDamagePercent(float damagePercentMaxHP)
        {
            if (isDetanate) { return 0; }

            Explosion();
            return 0;
        }

        #endregion Damage

        #region Interface Realization

        public int GetUniqueID() => gameObject.GetInstanceID();

        public bool IsNowAlive() => !IsDied;

        public void Activate(Vector3 spawnPosition, bool isAgression = false)
        {
            gameObject.SetActive(true);

            // Components are fetched on the first Activate, so it must run before Explosion or
            // TakeDamage can be used.
            if (!rigidbody2D)
            {
                rigidbody2D = GetComponent<Rigidbody2D>();
                boxCollider2D = GetComponent<BoxCollider2D>();
            }

            rigidbody2D.position = spawnPosition;
            boxCollider2D.isTrigger = false;
            isDetanate = false;
            rigidbody2D.isKinematic = false;
            mainRenderer.enabled = true;
            isDied = false;
            // The first check runs five seconds after activation, then once every second.
            InvokeRepeating("CheckDistance", 5, 1);
        }

        public void Deactivate()
        {
            isDied = true;
            CancelInvoke("CheckDistance");
            gameObject.SetActive(false);
        }

        public GameObject GetInstance() => gameObject;
        public string GetDistinctive() => "Barell";

        public void SetSpecificParams(object component) { }

        #endregion Interface Realization

        #region Old Interface Realization

        public void KillSelf()
        {
            Explosion();
        }

        #endregion Old Interface Realization
    }
}
