/*
 * Colours one of a room's control arrows: red when off, and green when its side matches the flag
 * passed to SetEnableArrow. While on and seen by a camera, it runs BlickinEnabled, which each
 * frame sets the red channel to Mathf.PingPong(Time.time, 1) over full green, so the arrow pulses
 * between green and yellow. Clearing isBlikingNow on turn-off or on leaving view ends that loop,
 * and OnBecameVisible restarts it.
 */
using UnityEngine;
using System.Collections;

namespace Platformer.LevelLogic
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class WaterPlanetRoomControllArrow : MonoBehaviour 
    {
        [SerializeField]
        private bool isRightArrow;

        // Healper fields
        private SpriteRenderer mainRenderer;

        private bool isEnabledNow;
        private bool isBlikingNow;

        void Awake()
        {
            mainRenderer = GetComponent<SpriteRenderer>();
        }

        void OnBecameInvisible()
        {
            isBlikingNow = false;
        }

        void OnBecameVisible()
        {
            if (isEnabledNow && !isBlikingNow)
            {
                isBlikingNow = true;
                StartCoroutine(BlickinEnabled());
            }
        }
    
        public void DisableArrow()
        {
            isEnabledNow = false;
            UpdateVisible();
        }

        public void SetEnableArrow(bool isRightDirection)
        {
            // An arrow is on only when its side matches: arrows with isRightArrow true light for
            // true, the others for false.
            isEnabledNow = isRightDirection == isRightArrow;
            UpdateVisible();
        }

        public void UpdateVisible()
        {
            if (isEnabledNow)
            {
                mainRenderer.color = Color.green;
                // An arrow enabled while already on screen gets no OnBecameVisible.
                if (mainRenderer.isVisible)
                    OnBecameVisible();
            }
            else
            {
                mainRenderer.color = Color.red;
                isBlikingNow = false;
            }
        }

        IEnumerator BlickinEnabled()
        {
            var tempColor = Color.green;

            while (isBlikingNow)
            {
                tempColor.r = Mathf.PingPong(Time.time, 1);
                mainRenderer.color = tempColor;
                yield return null;
            }
        }
    }
}
