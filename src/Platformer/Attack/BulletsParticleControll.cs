/*
 * Forwards Play and Stop to the ParticleSystem on its own object, cached in Awake, and for each
 * object its particles collide with deals the fixed damage to that object's ITakeDamageHandler,
 * naming itself as the source.
 */
using Platformer.Stats;
using UnityEngine;

namespace Platformer.Attack
{
    /// <summary>
    /// A weapon's bullets: plays and stops its particles; what they hit takes the damage.
    /// </summary>
    [RequireComponent(typeof(ParticleSystem))]
    public class BulletsParticleControll : MonoBehaviour, IUniqueAttack
    {
        [SerializeField]
        private float damage = 10f;

        private ParticleSystem bullets;

        private void Awake()
        {
            bullets = GetComponent<ParticleSystem>();
        }

        public void Play()
        {
            bullets.Play();
        }

        public void Stop()
        {
            bullets.Stop();
        }

        private void OnParticleCollision(GameObject other)
        {
            // Only the hit object itself is searched; objects without a handler are ignored.
            ITakeDamageHandler damageHandler = other.GetComponent<ITakeDamageHandler>();
            if (damageHandler != null)
            {
                damageHandler.TakeDamage(damage, this);
            }
        }
    }
}
