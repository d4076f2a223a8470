/*
 * Moves a Rigidbody2D room back and forth between two coordinates on one axis, x or y, when the
 * player confirms a swipe at a lever. PlayerOnLever asks PlatformerUI for a swipe arrow, and a
 * confirmed swipe calls MoveToNextPosition. That call flips isFirstPosition, raises
 * OnMoveAction(false, ...), turns the arrows off and starts the MoveToPoint coroutine. MoveToPoint
 * turns the camera and steps the body each physics frame, raising OnMoveAction(true, ...) through
 * OpenDoors as it nears the target. It then restores the camera and, after a pause, clears
 * isMoovingNow and refreshes or turns off the arrows; isMoovingNow blocks a second move while one
 * is under way.
 */
using UnityEngine;
using Platformer.UI;
using SwipeDirection = Platformer.UI.SwipeController.SwipeDirection;
using System.Collections;
using System;

namespace Platformer.LevelLogic
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class WaterPlanetMoovableRoom : MonoBehaviour, IMovableHandler
    {
        /// <summary>
        /// Offset of the alternate moovable position
        /// </summary>
        [SerializeField]
        private float secondPosition;

        /// <summary>
        /// Distance moved per second along the chosen axis; MoveRigidbody2D scales it by the fixed
        /// time step.
        /// </summary>
        [SerializeField]
        private float moveSpeed;

        /// <summary>
        /// Moovable room control arrows on each side
        /// </summary>
        [SerializeField]
        private WaterPlanetRoomControllArrow[] arrows;

        /// <summary>
        /// Signed value passed to CameraPlatformer.LockDirection during a move; its absolute value
        /// becomes the camera's LookedRange.
        /// </summary>
        [SerializeField]
        private float cameraOffset;

        /// <summary>
        /// Chooses the axis, x when true and y when false; it also picks the swipe directions
        /// GetDirection and GetNextDirection return, and makes GetSpeed report zero for vertical
        /// rooms.
        /// </summary>
        [SerializeField]
        private bool isMoovableHorizontal = true;

        /// <summary>
        /// When true, HideControllUI(false, 0.5f) is called at the end of a move instead of at its
        /// start; neither call happens when the camera is ignored.
        /// </summary>
        [SerializeField]
        private bool isDisableControllPlayerOnMove;

        /// <summary>
        /// When true, each finished move ends with SetEnabledLogic(false), so the lever stops
        /// responding after the first completed move.
        /// </summary>
        [SerializeField]
        private bool deactivatedAfterFirstMove;

        /// <summary>
        /// Optional; played when a move's stepping begins and stopped when the room reaches its
        /// target.
        /// </summary>
        [SerializeField]
        private AudioSource movableSound;

        // Healper fields
        private float firstPosition;

        /// <summary>
        /// Set by the parameterless MoveToNextPosition, that is by a confirmed swipe;
        /// PlayerOnLeverOnceActivate refuses to run once it is true.
        /// </summary>
        private bool isActivatedOnce;

        /// <summary>
        /// Current per-second displacement, set at the start of each move and read by
        /// MoveRigidbody2D and GetSpeed.
        /// </summary>
        private Vector2 velocity;

        /// <summary>
        /// The bool is false when a move starts and true once the room is within 4 units of its
        /// target, and also once in Start; the direction comes from GetDirection after the position
        /// flag has flipped.
        /// </summary>
        public event Action<bool, SwipeController.SwipeDirection> OnMoveAction;

        public Rigidbody2D rigidbody2D { get; private set; }    

        /// <summary>
        /// True from the start of a move until 2 seconds after the room arrives; PlayerOnLever,
        /// PlayerOnLeverOnceActivate and MoveToNextPosition do nothing while it is set.
        /// </summary>
        public bool isMoovingNow { get; private set; }

        /// <summary>
        /// Names which of the two stored coordinates the room is at, or is heading to once a move
        /// starts; its value when CalculatePositions runs decides which coordinate the current
        /// transform position becomes.
        /// </summary>
        public bool isFirstPosition = true;
    
        /// <summary>
        /// When false, PlayerOnLever ignores the lever and UpdateArrows turns every arrow red;
        /// change it through SetEnabledLogic so the arrows follow.
        /// </summary>
        public bool isActive = true;

        /// <summary>
        /// Camera size on move
        /// </summary>
        [SerializeField]
        private float cameraSize = 14;

        /// <summary>
        /// Game objects what will be disabled on move
        /// </summary>
        [SerializeField]
        private GameObject[] disableOnMoveObjects = new GameObject[0];

        // Если False, то стрелки применения не обновляются
        private bool isArrowEnabled = true;

        /// <summary>
        /// Reports the horizontal speed only while a horizontal room is moving; vertical rooms and
        /// rooms at rest report 0.
        /// </summary>
        public float GetSpeed()
        {
            return isMoovingNow && isMoovableHorizontal ? velocity.x : 0;
        }

        public float GetSpeedIncrease()
        {
            return 1.5f;
        }

        void Awake()
        {
            rigidbody2D = GetComponent<Rigidbody2D>();
        }

        /// <summary>
        /// An inactive room skips CalculatePositions here, so secondPosition keeps holding the raw
        /// offset until CalculatePositions is called later.
        /// </summary>
        void Start()
        {
            if (isActive)
                CalculatePositions();
            else
                DisableArrows();

            // Sends the initial arrived notification to listeners already subscribed; the
            // subscription below comes after it, so ToggleAdditionObjectsOnMove misses this call
            // and the extra objects keep their scene state.
            if (OnMoveAction != null)
                OnMoveAction(true, GetDirection());

            if(disableOnMoveObjects.Length > 0)
                OnMoveAction += ToggleAdditionObjectsOnMove;
        }

        /// <summary>
        /// One-shot lever entry: clearing isArrowEnabled makes UpdateArrows leave the arrows alone,
        /// and only OnSwipeCancel sets it back, so after a confirmed swipe the arrows stay as
        /// DisableArrows left them.
        /// </summary>
        public void PlayerOnLeverOnceActivate()
        {
            if (!isActivatedOnce && !isMoovingNow && isActive)
            {
                isArrowEnabled = false;
                PlayerOnLever();
            }
        }
    
        public void PlayerOnLever()
        {
            if (isMoovingNow || !isActive)
                return;

            // The prompt shows the direction for leaving the current position; a confirmed swipe
            // runs MoveToNextPosition and a cancelled one runs OnSwipeCancel.
            PlatformerUI.Instance.ShowSwipeArrow(GetNextDirection(), MoveToNextPosition, OnSwipeCancel, true);
        }

        /// <summary>
        /// Does nothing when the state is unchanged; otherwise UpdateArrows either turns every
        /// arrow red or, if isArrowEnabled is set, recolours them for the current position.
        /// </summary>
        public void SetEnabledLogic(bool isEnabled)
        {
            if (isActive == isEnabled)
                return;

            isActive = isEnabled;
            UpdateArrows();
        }

        /// <summary>
        /// Turns the serialized offset into two absolute coordinates, after which secondPosition no
        /// longer holds an offset. Example, horizontal room at x = 10 with offset 6: at the first
        /// position firstPosition = 10 and secondPosition = 16; otherwise firstPosition = 16 and
        /// secondPosition = 10, so the current coordinate is the one isFirstPosition names.
        /// </summary>
        public void CalculatePositions()
        {
            float firstCoord = isMoovableHorizontal ? transform.position.x : transform.position.y;

            if (isFirstPosition)
            {
                firstPosition = firstCoord;
                secondPosition = firstCoord + secondPosition;
            }
            else
            {
                firstPosition = firstCoord + secondPosition;
                secondPosition = firstCoord;
            }

            UpdateArrows();
        }

        /// <summary>
        /// Raises the arrived notification; MoveToPoint calls it once per move when the room comes
        /// within 4 units of the target.
        /// </summary>
        public void OpenDoors()
        {
            if (OnMoveAction != null)
                OnMoveAction(true, GetDirection());
        }

        /// <summary>
        /// Move to alternate position. Start coroutine on move
        /// </summary>
        public void MoveToNextPosition()
        {
            isActivatedOnce = true;
            MoveToNextPosition(false);
        }

        /// <summary>
        /// Unlike the parameterless overload, this one leaves isActivatedOnce as it is and doesn't
        /// check isActive; with ignoreCamera true it leaves the camera and control UI untouched.
        /// Calls made while a move is running are ignored.
        /// </summary>
        public void MoveToNextPosition(bool ignoreCamera)
        {
            if (!isMoovingNow)
            {
                isMoovingNow = true;
                // Flipped before the event so that GetDirection returns the direction
                // GetNextDirection just showed, e.g. Left for a horizontal room leaving the first
                // position.
                isFirstPosition = !isFirstPosition;

                if (OnMoveAction != null)
                    OnMoveAction(false, GetDirection());

                DisableArrows();
                StartCoroutine(MoveToPoint(isFirstPosition ? firstPosition : secondPosition, ignoreCamera));
            }
        }

        /// <summary>
        /// Restores the arrow updates that PlayerOnLeverOnceActivate switched off.
        /// </summary>
        void OnSwipeCancel()
        {
            isArrowEnabled = true;
            PlatformerUI.Instance.HideControllUI(false);
        }

        /// <summary>
        /// The objects follow the event's bool: deactivated when a move starts (false) and
        /// activated when OpenDoors fires (true).
        /// </summary>
        void ToggleAdditionObjectsOnMove(bool isMoveBegin, SwipeController.SwipeDirection directin)
        {
            for (int i = 0; i < disableOnMoveObjects.Length; i++)
                disableOnMoveObjects[i].SetActive(isMoveBegin);
        }

        /// <summary>
        /// Move Rigidbody2D to one of the positions
        /// </summary>
        private IEnumerator MoveToPoint(float nextPosition, bool ignoreCamera)
        {
            // Camera.main must exist and carry a CameraPlatformer for the camera steps below.
            var cameraPlatformer = Camera.main.GetComponent<CameraPlatformer>();

            if (!ignoreCamera)
            {
                if (!isDisableControllPlayerOnMove)
                    PlatformerUI.Instance.HideControllUI(false, 0.5f);

                cameraPlatformer.LookedRange = Mathf.Abs(cameraOffset);
                cameraPlatformer.LockDirection(cameraOffset);

                // The camera gets half a second to turn before it resizes and before the room
                // starts moving.
                yield return new WaitForSeconds(0.5f);

                if (cameraSize > 0)
                    cameraPlatformer.SetSize(cameraSize, 1.8f);
            }

            // Makes OpenDoors fire only once per move, on the first step within 4 units of the
            // target.
            var toggleDoors = true;

            if (movableSound != null)
                movableSound.Play();

            if (isMoovableHorizontal)
            {
                // The branch is chosen by which side of the target the room starts on; if the room
                // already sits on the target, no loop runs and OpenDoors is not raised for this
                // move.
                if (rigidbody2D.position.x < nextPosition)
                {
                    velocity = Vector2.right * moveSpeed;

                    while (rigidbody2D.position.x < nextPosition)
                    {
                        MoveRigidbody2D();

                        if (toggleDoors)
                        {
                            // Example: target 16 and body at 12.5 give 16 - 12.5 = 3.5 < 4, so the
                            // doors open while the room still has 3.5 units to go.
                            if (nextPosition - rigidbody2D.position.x < 4)
                            {
                                toggleDoors = false;
                                OpenDoors();
                            }
                        }

                        // Waiting for the fixed update means each MovePosition call lines up with
                        // one physics step.
                        yield return new WaitForFixedUpdate();
                    }
                }
                else
                {
                    velocity = Vector2.left * moveSpeed;

                    while (rigidbody2D.position.x > nextPosition)
                    {
                        MoveRigidbody2D();

                        if (toggleDoors)
                        {
                            if (rigidbody2D.position.x - nextPosition < 4)
                            {
                                toggleDoors = false;
                                OpenDoors();
                            }
                        }

                        yield return new WaitForFixedUpdate();
                    }
                }
            }
            else
            {
                if (rigidbody2D.position.y < nextPosition)
                {
                    velocity = Vector2.up * moveSpeed;

                    while (rigidbody2D.position.y < nextPosition)
                    {
                        MoveRigidbody2D();

                        if (toggleDoors)
                        {
                            if (nextPosition - rigidbody2D.position.y < 4)
                            {
                                toggleDoors = false;
                                OpenDoors();
                            }
                        }

                        yield return new WaitForFixedUpdate();
                    }
                }
                else
                {
                    velocity = Vector2.down * moveSpeed;

                    while (rigidbody2D.position.y > nextPosition)
                    {
                        MoveRigidbody2D();

                        if (toggleDoors)
                        {
                            if (rigidbody2D.position.y - nextPosition < 4)
                            {
                                toggleDoors = false;
                                OpenDoors();
                            }
                        }

                        yield return new WaitForFixedUpdate();
                    }
                }
            }

            if (movableSound != null)
                movableSound.Stop();

            if (!ignoreCamera)
            {
                cameraPlatformer.SetDefaultLookedRange();
                cameraPlatformer.UnlockDirection();

                if (cameraSize > 0)
                    cameraPlatformer.SetSizeDefault(1.8f);

                if (isDisableControllPlayerOnMove)
                    PlatformerUI.Instance.HideControllUI(false, 0.5f);
            }

            // Zeroes the speed that GetSpeed reports during the pause below, while isMoovingNow is
            // still true.
            velocity.x = 0;
            // isMoovingNow stays set for these 2 seconds, so the lever can't start another move
            // until the pause ends.
            yield return new WaitForSeconds(2f);

            isMoovingNow = false;

            if (deactivatedAfterFirstMove)
                SetEnabledLogic(false);
            else
                UpdateArrows();
        }

        /// <summary>
        /// Returns Right or Down at the first position and Left or Up at the second, the opposite
        /// of GetNextDirection for the same position.
        /// </summary>
        private SwipeDirection GetDirection()
        {
            if (isFirstPosition)
            {
                if (isMoovableHorizontal)
                    return SwipeDirection.Right;
                else
                    return SwipeDirection.Down;
            }
            else
            {
                if (isMoovableHorizontal)
                    return SwipeDirection.Left;
                else
                    return SwipeDirection.Up;
            }
        }

        private SwipeDirection GetNextDirection()
        {
            if (isFirstPosition)
            {
                if (isMoovableHorizontal)
                    return SwipeDirection.Left;
                else
                    return SwipeDirection.Up;
            }
            else
            {
                if (isMoovableHorizontal)
                    return SwipeDirection.Right;
                else
                    return SwipeDirection.Down;
            }
        }

        /// <summary>
        /// Advances by velocity times the fixed time step; e.g. moveSpeed 5 with a 0.02 s step
        /// gives 0.1 units per physics frame.
        /// </summary>
        private void MoveRigidbody2D()
        {
            rigidbody2D.MovePosition(rigidbody2D.position + velocity * Time.fixedDeltaTime);
        }
    
        /// <summary>
        /// Update arrow renderer: green arrow (enabled) | red arrow (disable) on next positon
        /// </summary>
        private void UpdateArrows()
        {
            if (!isActive)
            {
                foreach (WaterPlanetRoomControllArrow arrow in arrows)
                    arrow.DisableArrow();

                return;
            }

            if (!isArrowEnabled)
                return;

            // Passes !isFirstPosition as the wanted side: at the first position, arrows with
            // isRightArrow false turn green, matching the Left prompt GetNextDirection shows for
            // horizontal rooms.
            foreach (WaterPlanetRoomControllArrow arrow in arrows)
                arrow.SetEnableArrow(!isFirstPosition);
        }

        private void DisableArrows()
        {
            foreach (WaterPlanetRoomControllArrow arrow in arrows)
                arrow.DisableArrow();
        }
    }
}
