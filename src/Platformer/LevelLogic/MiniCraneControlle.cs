/*
 * Drives the crane Animator's "IsEnabled" flag from two sources: a random start delay when the
 * serialized direction is Any, and the move events of a WaterPlanetMoovableRoom on the parent
 * transform. When a room move in another direction starts, the crane switches off at once. When a
 * move in its own direction ends, the crane switches back on after a random delay. The visibility
 * callbacks pause and resume the Animator, and EmitParticle is called from the crane animation.
 */
using Platformer.UI;
using UnityEngine;

namespace Platformer.LevelLogic
{
    /// <summary>
    /// Контроллер мини-крана;
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class MiniCraneControlle : MonoBehaviour, IVisibleHandler
    {
        /// <summary>
        /// Частица, которая испускается, когда кран заканчивает шевелиться, а стрелка
        /// за его кнопкой загорается зеленым; 
        /// </summary>
        [SerializeField]
        private ParticleSystem eventParticle;
        [SerializeField]
        private SwipeController.SwipeDirection direction;

        private Animator animator;

        private void Awake()
        {
            animator = GetComponent<Animator>();
            // Cranes set to Any turn themselves on 1 to 5 seconds after loading; the other cranes
            // wait for a matching room move.
            if(direction == SwipeController.SwipeDirection.Any)
            {
                Invoke("SetEnabled", Random.Range(1f, 5f));
            }
            // The crane must have a parent transform, or this line throws; a parent without the
            // room component just leaves the crane on its own timer.
            WaterPlanetMoovableRoom waterPlanetMoovableRoom = transform.parent.GetComponent<WaterPlanetMoovableRoom>();
            if (waterPlanetMoovableRoom != null)
            {
                waterPlanetMoovableRoom.OnMoveAction += ToggleMiniCraneEnabled;
            }
        }

        /// <summary>
        /// This parameterless overload exists because Invoke calls methods by name and cannot pass
        /// the bool.
        /// </summary>
        private void SetEnabled()
        {
            SetEnabled(true);
        }

        private void SetEnabled(bool isEnabled)
        {
            animator.SetBool("IsEnabled", isEnabled);
        }

        /// <summary>
        /// Event, которое испускает партиклы;
        /// </summary>
        public void EmitParticle()
        {
            if (eventParticle)
            {
                eventParticle.Play();
            }
        }

        public void BecameInvisible()
        {
            animator.enabled = false;
        }

        public void BecameVisible()
        {
            animator.enabled = true;
        }

        /// <summary>
        /// Example for a crane set to Left: a room move to the Right starts (isEndMove false), so
        /// the crane stops at once; a Left move ends (isEndMove true), so it is enabled 2 to 4
        /// seconds later. The start of a same-direction move and the end of another-direction move
        /// change nothing.
        /// </summary>
        private void ToggleMiniCraneEnabled(bool isEndMove, SwipeController.SwipeDirection direction)
        {
            bool isSameDirection = direction == this.direction;
            if (isSameDirection)
            {
                if(isEndMove) Invoke("SetEnabled", Random.Range(2f, 4f));
            }
            else
            {
                if (!isEndMove) SetEnabled(false);
            }
        }
    }
}
