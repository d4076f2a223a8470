/*
 * Ping-pongs a Rigidbody2D between its position at Start and that point plus offset, moving it
 * with MovePosition each physics step and turning back on arrival.
 */
using UnityEngine;

namespace Platformer.Background
{
    /// <summary>
    /// Moves its body back and forth endlessly between its start and start + offset.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class EndlessMovePhisic : MonoBehaviour
    {
        [SerializeField]
        private Vector2 offset = new Vector2(5f, 0f);
        [SerializeField]
        private float speed = 2f;

        private Rigidbody2D body;
        private Vector2 startPosition;
        private bool isForward = true;

        private void Awake()
        {
            body = GetComponent<Rigidbody2D>();
        }

        private void Start()
        {
            startPosition = body.position;
        }

        private void FixedUpdate()
        {
            Vector2 target = isForward ? startPosition + offset : startPosition;
            Vector2 next = Vector2.MoveTowards(body.position, target, speed * Time.fixedDeltaTime);
            body.MovePosition(next);
            // MoveTowards returns the target exactly once it is within one step, so equality
            // holds; offset (5, 0), speed 2 and 0.02 s steps take 125 steps each way.
            if (next == target)
            {
                isForward = !isForward;
            }
        }
    }
}
