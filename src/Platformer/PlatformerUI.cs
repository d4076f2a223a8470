/*
 * Holds the level's single UI instance and its screen controls. HideControllUI sets a hidden flag
 * at once and an alpha target that Update fades toward on unscaled time, and PlayerController
 * reads that flag to block input. ShowSwipeArrow and ShowCancelButton store callbacks that fire
 * once, on the next swipe or on the cancel button's click, and are cleared before they run.
 */
using System;
using Platformer.UI;
using UnityEngine;
using UnityEngine.UI;
using SwipeDirection = Platformer.UI.SwipeController.SwipeDirection;

namespace Platformer
{
    /// <summary>
    /// The level's UI: HUD, controls, boss bar, the swipe prompt and the cancel button.
    /// </summary>
    public class PlatformerUI : MonoBehaviour
    {
        /// <summary>
        /// Set by the latest Awake and cleared on destroy only while it still points at this
        /// object, so a newer UI is not lost.
        /// </summary>
        public static PlatformerUI Instance { get; private set; }

        public HealthBarPlatformer healthBarPlatformer;
        public BossUIBar bossUIBar;
        public AttackJoystick attackJoystick;

        [SerializeField]
        private GameObject hudRoot;
        [SerializeField]
        private CanvasGroup controlsGroup;
        [SerializeField]
        private SwipeController swipeController;
        [SerializeField]
        private GameObject swipeArrow;
        [SerializeField]
        private Button cancelButton;

        /// <summary>
        /// Starts at 1 to match a fully shown group; the fade speed stays 0 until HideControllUI
        /// sets it.
        /// </summary>
        private float controlsAlphaTarget = 1;
        private float controlsFadeSpeed;

        private bool isWaitSwipe;
        private SwipeDirection waitDirection;
        private Action onSwipe;
        private Action onSwipeCancel;
        private Action onCancel;

        public event Action OnReloadLevel;

        public bool IsControllHidden { get; private set; }

        private void Awake()
        {
            Instance = this;
            swipeController.OnSwipe += SwipeController_OnSwipe;
            cancelButton.onClick.AddListener(CancelButton_OnClick);
            swipeArrow.SetActive(false);
            // Starts with the button hidden and no cancel callback.
            HideCancelButton();
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        private void Update()
        {
            // The controls fade on unscaled time, so they also show and hide in a pause.
            if (controlsGroup.alpha != controlsAlphaTarget)
                controlsGroup.alpha = Mathf.MoveTowards(controlsGroup.alpha, controlsAlphaTarget, controlsFadeSpeed * Time.unscaledDeltaTime);
        }

        public void HideUI(bool isHide)
        {
            hudRoot.SetActive(!isHide);
        }

        /// <summary>
        /// IsControllHidden changes at once; the controls fade over the duration.
        /// </summary>
        public void HideControllUI(bool isHide, float duration = 0.5f)
        {
            IsControllHidden = isHide;
            controlsAlphaTarget = isHide ? 0 : 1;
            // Speed is alpha per second: a 0.5 s duration gives 2, so a full fade from 1 to 0
            // takes 0.5 s of unscaled time.
            controlsFadeSpeed = duration > 0 ? 1 / duration : 0;
            controlsGroup.interactable = !isHide;
            // A zero or negative duration jumps straight to the target, because a speed of 0 would
            // never move the alpha.
            if (duration <= 0)
                controlsGroup.alpha = controlsAlphaTarget;
        }

        /// <summary>
        /// Waits for the next swipe: that direction (any, for Any) calls onSwipe, another one
        /// onCancel.
        /// </summary>
        public void ShowSwipeArrow(SwipeDirection direction, Action onSwipe, Action onCancel, bool hideControll)
        {
            if (hideControll)
                HideControllUI(true);
            isWaitSwipe = true;
            waitDirection = direction;
            this.onSwipe = onSwipe;
            onSwipeCancel = onCancel;
            swipeArrow.SetActive(true);
            // Turns the arrow about z by ArrowAngle; Right and Any leave it at 0.
            swipeArrow.transform.localEulerAngles = Vector3.forward * ArrowAngle(direction);
        }

        /// <summary>
        /// The button's click calls onCancel once and hides it.
        /// </summary>
        public void ShowCancelButton(Action onCancel, bool hideControll)
        {
            if (hideControll)
                HideControllUI(true);
            this.onCancel = onCancel;
            cancelButton.gameObject.SetActive(true);
        }

        public void HideCancelButton()
        {
            onCancel = null;
            cancelButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// The reload button.
        /// </summary>
        public void ReloadLevel()
        {
            OnReloadLevel?.Invoke();
            UIController.Instance.RestartGame();
        }

        private void SwipeController_OnSwipe(SwipeDirection direction)
        {
            if (!isWaitSwipe)
                return;
            isWaitSwipe = false;
            swipeArrow.SetActive(false);
            // Any accepts every direction, and a wrong direction runs the cancel callback instead;
            // either way the wait ends.
            var callback = waitDirection == SwipeDirection.Any || direction == waitDirection ? onSwipe : onSwipeCancel;
            // Cleared before invoking, so a callback that calls ShowSwipeArrow again keeps the new
            // callbacks it sets.
            onSwipe = onSwipeCancel = null;
            callback?.Invoke();
        }

        private void CancelButton_OnClick()
        {
            // Copied first because HideCancelButton clears onCancel; hiding before invoking lets
            // the callback show the button again with a new handler.
            var callback = onCancel;
            HideCancelButton();
            callback?.Invoke();
        }

        private static float ArrowAngle(SwipeDirection direction)
        {
            switch (direction)
            {
                case SwipeDirection.Up: return 90;
                case SwipeDirection.Left: return 180;
                case SwipeDirection.Down: return 270;
                // Right, Any and every other value fall through to 0.
                default: return 0;
            }
        }
    }
}
