using Platformer.Stats;
using UnityEngine;

namespace Platformer.Attack
{
    /// <summary>
    /// The bombshell's bomb: appears at the launch point, flies to the hit point and damages what
    /// was hit there, then is hidden and free for the next launch.
    /// </summary>
    public class Bombshell : MonoBehaviour, IBombAttack
    {
        [SerializeField]
        private float speed = 20f;
        [SerializeField]
        private float damage = 100f;
        [SerializeField]
        private AudioClip launchSound;

        private bool isAlive;
        private bool isFlying;
        private Vector2 targetPoint;
        private Transform targetTransform;

        private void Awake()
        {
            // A new pooled bomb waits hidden until it is launched.
            if (!isAlive)
            {
                gameObject.SetActive(false);
            }
        }

        public bool IsNowAlive() => isAlive;

        public void Activate(Vector2 startPosition, bool isFirstBomb)
        {
            isAlive = true;
            isFlying = false;
            transform.position = startPosition;
            gameObject.SetActive(true);
            // One launch sound a volley.
            if (isFirstBomb && launchSound)
            {
                AudioPlatformer.Instance.PlaySoundShortAtPoint(launchSound, AudioPlatformer.AudioGroups.Effect, gameObject);
            }
        }

        public void Apply(ITargetForBomb target, RaycastHit2D hit)
        {
            targetPoint = hit.point;
            targetTransform = hit.transform;
            isFlying = true;
        }

        private void Update()
        {
            if (!isFlying)
            {
                return;
            }
            Vector2 position = Vector2.MoveTowards(transform.position, targetPoint, speed * Time.deltaTime);
            transform.position = position;
            if (position == targetPoint)
            {
                Explode();
            }
        }

        private void Explode()
        {
            if (targetTransform)
            {
                ITakeDamageHandler damageHandler = targetTransform.GetComponent<ITakeDamageHandler>();
                if (damageHandler != null)
                {
                    damageHandler.TakeDamage(damage, null);
                }
            }
            isFlying = false;
            isAlive = false;
            targetTransform = null;
            gameObject.SetActive(false);
        }
    }
}
