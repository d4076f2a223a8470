using UnityEngine;

namespace Platformer.Enemy
{
    /// <summary>
    /// A boss's stone that rolls toward the player, hurts it once on touch and goes when the boss
    /// dies.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class RollingStoneAttack : MonoBehaviour
    {
        [SerializeField]
        private float speed = 6f;
        // Part of the player's max health that a touch takes (0.2 is 20 %).
        [SerializeField]
        private float damagePercent = 0.2f;

        private Rigidbody2D body;
        private StatsSystem boss;
        private float direction;
        private bool hasHurt;

        private void Awake()
        {
            body = GetComponent<Rigidbody2D>();
        }

        private void Start()
        {
            // The side is chosen once, so the stone rolls on past the player.
            direction = Mathf.Sign(PlayerController.CurrentPlayer.transform.position.x - transform.position.x);
        }

        private void FixedUpdate()
        {
            body.velocity = new Vector2(direction * speed, body.velocity.y);
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            TouchPlayer(collision.gameObject);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            TouchPlayer(collision.gameObject);
        }

        private void TouchPlayer(GameObject other)
        {
            if (hasHurt || !other.CompareTag("Player"))
            {
                return;
            }
            hasHurt = true;
            PlayerController player = PlayerController.CurrentPlayer;
            player.statsPlayer.TakeDamagePercent(damagePercent);
            player.playerSounds.PlayTakeDamage();
        }

        public void OnBossDie(StatsSystem boss)
        {
            if (boss.IsDied)
            {
                Destroy(gameObject);
                return;
            }
            this.boss = boss;
            boss.OnDied += Boss_OnDied;
        }

        private void Boss_OnDied(StatsSystem boss)
        {
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            if (boss != null)
            {
                boss.OnDied -= Boss_OnDied;
            }
        }
    }
}
