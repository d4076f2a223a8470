/*
 * A trigger zone that reacts only to colliders tagged "Player". On entry it raises OnEnter, scales
 * its box up by multiplSize and, if autoShowLabel is set, calls ActivateAttention. On exit it
 * raises OnExit, restores the saved size and, if autoShowLabel is set, calls ResetAttention.
 * Because the box grows after entry, the player has to move further out to leave than to enter.
 * Start stores the base size, randomized if isRandomOffsetSize is set; both exit and
 * RefreshCollider return to that size.
 */
using DG.Tweening;
using UnityEngine;

namespace Platformer.Enemy
{
    [RequireComponent(typeof(BoxCollider2D))]
    public partial class AngerZoneController : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer attentionLabelSpriteRenderer;
        [SerializeField] private bool isRandomOffsetSize;

        // Values
        Vector2 defaultSize;

        // Components
        BoxCollider2D boxCollider2D;

        public event TweenCallback OnEnter, OnExit;

        [SerializeField] float multiplSize = 1.3f;
        [SerializeField] bool autoShowLabel = true;


        private void Awake()
        {
            boxCollider2D = GetComponent<BoxCollider2D>();
        }

        private void Start()
        {
            // Start runs after Awake has cached the collider. Calling RefreshCollider before Start
            // would set the collider to a zero-size box.
            defaultSize = boxCollider2D.size;

            if (isRandomOffsetSize)
            {
                // The width grows by 2r and the offset shifts by -r, so the right edge stays put
                // and only the left edge moves. For example, with r = 0.5 the width gains 1 and
                // the offset moves 0.5 left.
                float randomOffset = Random.Range(-1f, 1f);
                defaultSize.x += randomOffset * 2;
                boxCollider2D.size = defaultSize;
                Vector2 offSet = boxCollider2D.offset;
                offSet.x -= randomOffset;
                boxCollider2D.offset = offSet;
            }
        }

        private void OnDestroy()
        {
            // Dropping both delegate lists releases every subscriber once the zone is gone.
            OnEnter = null;
            OnExit = null;
        }

        public void RefreshCollider()
        {
            boxCollider2D.size = defaultSize; // Сбрасываю обратно размер Collider, чтобы он опять стал стандартным
            boxCollider2D.enabled = false; // Отключаю Collider, чтобы перестал провоцировать в данный момент. Для правильной работы алгоритма
            // The delayed call is looked up by its string name, so renaming DelayEnableCollider
            // stops the re-enable without any error. Calling again within the second queues
            // another call.
            Invoke("DelayEnableCollider", 1); // Включаяю Collider задержанно, чтобы он сработал на выход из Collider и наватился уже с нормальным парасметрами смещения и Сужениями Экран
        }

        /// <summary>
        /// Setting this to true re-enables the collider at once, skipping the one-second delay.
        /// </summary>
        public bool EnableCollider
        {
            get => boxCollider2D.enabled;
            set => boxCollider2D.enabled = value;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Player")
            {
                if (OnEnter != null)
                {
                    OnEnter();
                }
                // The new size multiplies the current size, not defaultSize. Two enters without an
                // exit give 1.3 × 1.3 = 1.69 times the base, and the next exit still snaps back to
                // defaultSize.
                boxCollider2D.size = new Vector2(boxCollider2D.size.x * multiplSize, boxCollider2D.size.y * multiplSize);
                if (autoShowLabel)
                {
                    ActivateAttention();
                }
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.tag == "Player")
            {
                if (OnExit != null)
                {
                    OnExit();
                }
                boxCollider2D.size = defaultSize;
                if (autoShowLabel)
                {
                    ResetAttention();
                }
            }
        }

        private void DelayEnableCollider()
        {
            boxCollider2D.enabled = true;
        }
    }
}
