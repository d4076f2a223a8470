/*
 * Moves every rigidbody touching the belt along x in FixedUpdate, at a speed that callers can
 * change or reset, while a flag can pause it. Bodies join the list on collision enter and leave it
 * on exit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Platformer.Enemy
{
    /// <summary>
    /// A conveyor belt: carries the bodies standing on it along x at its speed.
    /// </summary>
    public class ConveyorLogic : MonoBehaviour
    {
        [SerializeField]
        private float defaultSpeed = -2f;

        /// <summary>
        /// Holds each body once, because the Contains check keeps a second collision from doubling
        /// its push.
        /// </summary>
        private readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        private float speed;
        private bool isActive = true;

        private void Awake()
        {
            speed = defaultSpeed;
        }

        public void SetSpeed(float speed)
        {
            this.speed = speed;
        }

        public void SetSpeedDefault()
        {
            speed = defaultSpeed;
        }

        /// <summary>
        /// Off: the belt stops carrying.
        /// </summary>
        public void SetActive(bool isActive)
        {
            this.isActive = isActive;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            Rigidbody2D body = collision.rigidbody;
            if (body && !bodies.Contains(body))
            {
                bodies.Add(body);
            }
        }

        private void OnCollisionExit2D(Collision2D collision)
        {
            bodies.Remove(collision.rigidbody);
        }

        private void FixedUpdate()
        {
            if (!isActive)
            {
                return;
            }
            // Drops bodies destroyed while still touching, since the exit callback never removed
            // them.
            bodies.RemoveAll(body => !body);
            foreach (Rigidbody2D body in bodies)
            {
                // Shifts the position directly rather than adding force; at speed -2 with a 0.02 s
                // step, a body moves 0.04 left each step.
                body.position += new Vector2(speed * Time.fixedDeltaTime, 0f);
            }
        }
    }
}
