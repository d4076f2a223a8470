/*
 * Turns a press and release of mouse button 0 into at most one swipe. Update stores the press
 * point and, on release, measures the drag in screen pixels. A drag shorter than minSwipeDistance
 * is dropped; otherwise OnSwipe gets Left, Right, Up or Down, and Any is never raised here.
 */
using System;
using UnityEngine;

namespace Platformer.UI
{
    /// <summary>
    /// Reads a swipe from the pointer: a drag longer than minSwipeDistance pixels gives the
    /// direction of its longer axis.
    /// </summary>
    public class SwipeController : MonoBehaviour
    {
        public enum SwipeDirection { Left, Right, Up, Down, Any }

        [SerializeField]
        private float minSwipeDistance = 50;

        private Vector2 startPosition;
        private bool isPressed;

        public event Action<SwipeDirection> OnSwipe;

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                startPosition = Input.mousePosition;
                isPressed = true;
            }
            // isPressed makes a release count only after a press this component saw, and only
            // once.
            if (isPressed && Input.GetMouseButtonUp(0))
            {
                isPressed = false;
                Vector2 delta = (Vector2)Input.mousePosition - startPosition;
                if (delta.magnitude < minSwipeDistance)
                    return;
                SwipeDirection direction;
                // A tie between the axes goes to the vertical: a delta of (60, −60) gives Down,
                // and (30, 40), exactly 50 long, still counts as Up.
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                    direction = delta.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;
                else
                    direction = delta.y > 0 ? SwipeDirection.Up : SwipeDirection.Down;
                OnSwipe?.Invoke(direction);
            }
        }
    }
}
