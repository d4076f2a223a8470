/*
 * A moving platform that, when the player touches it, deals damage, pushes the player horizontally
 * away from the platform's centre and fires a lightning effect. It can do this at most once per
 * second.
 */
using Platformer.Background;
using UnityEngine;

namespace Platformer.LevelLogic
{
    /// <summary>
    /// Движущиеся плавающие птлатформы, которые отталкивают и наносят урон игроку;
    /// </summary>
    public class WaterBossPushPlatform : EndlessMovePhisic
    {
        [SerializeField]
        private Vector2 force;
        [SerializeField]
        private float damage;
        [SerializeField]
        private LightningBoltScript lightningAttack;
        [SerializeField]
        private Transform targetLightningPosition;

        private float timeNextAttack;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if(timeNextAttack < Time.time && collision.CompareTag("Player"))
            {
                // Cooldown: any contact within one second of the last hit is ignored.
                timeNextAttack = Time.time + 1;
                // Only the sign of force.x changes, and the serialized field is overwritten each
                // time. Example: force (5, 3) pushes a player on the right with (5, 3) and a
                // player on the left with (−5, 3).
                if (transform.position.x < collision.transform.position.x)
                {
                    force.x = Mathf.Abs(force.x);
                }
                else
                {
                    force.x = -Mathf.Abs(force.x);
                }

                // Damage and push go to PlayerController.CurrentPlayer; the entering collider is
                // used only for the tag and side checks.
                PlayerController.CurrentPlayer.statsPlayer.TakeDamage(damage, null);
                PlayerController.CurrentPlayer.PushInDirection(force, 0.5f);
                lightningAttack.Activate(true);
            }
        }
    }
}
