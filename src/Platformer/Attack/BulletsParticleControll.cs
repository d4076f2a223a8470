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

        private ParticleSystem Bullets => bullets ? bullets : (bullets = GetComponent<ParticleSystem>());

        public void Play()
        {
            Bullets.Play();
        }

        public void Stop()
        {
            Bullets.Stop();
        }

        private void OnParticleCollision(GameObject other)
        {
            ITakeDamageHandler damageHandler = other.GetComponent<ITakeDamageHandler>();
            if (damageHandler != null)
            {
                damageHandler.TakeDamage(damage, this);
            }
        }
    }
}
