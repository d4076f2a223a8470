/*
 * A door attached to a movable room and paired with up to two doors of other rooms. The room's
 * move event opens the door when a move ends and closes it when one starts. It opens only if the
 * room is active and in the position set by openOnFirstPosition (or openAlways), and the partner
 * door for that position is in its expected position. Lamps change one by one, 0.15 seconds apart,
 * in an order set by the swipe direction; an opening door shrinks away only after the last lamp.
 * Partners are opened or closed through their couple methods, which skip these checks and do not
 * cascade further.
 */
using DG.Tweening;
using System.Collections;
using Platformer.UI;
using UnityEngine;

namespace Platformer.LevelLogic
{
    /// <summary>
    /// Дверь, которая прикреплена к помещяющейся комнате;
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class WaterPlanetMoovableDoor : MonoBehaviour
    {
        /// <summary>
        /// Optional: without a room, OpenDoor always fails, so the door opens only through
        /// OpenDoorInAnyCase or a partner.
        /// </summary>
        public WaterPlanetMoovableRoom mainRoom;

        [SerializeField]
        private SpriteRenderer[] lamps;
        [SerializeField]
        private ParamsOnScene paramsOnScene;
        [SerializeField]
        private Transform doorTransform;
        /// <summary>
        /// coupleDoorFirst is used while the room is in its first position, coupleDoorSecond
        /// otherwise.
        /// </summary>
        [SerializeField]
        private WaterPlanetMoovableDoor coupleDoorFirst;
        [SerializeField]
        private WaterPlanetMoovableDoor coupleDoorSecond;

        /// <summary>
        /// openOnFirstPosition is the room position in which this door opens,
        /// openCoupleFirstPosition is the position the partner's room must be in, and openAlways
        /// skips the check on this door's own room position.
        /// </summary>
        public bool openOnFirstPosition;
        public bool openCoupleFirstPosition;
        public bool openAlways;

        private AudioSource doorSound;
        /// <summary>
        /// Set at the start of the lamp sequence, not when the door visually opens; it guards
        /// against repeated open and close calls.
        /// </summary>
        private bool isOpenDoor = false;

        private void Awake()
        {
            if(mainRoom)
            {
                mainRoom.OnMoveAction += MainRoom_OnMoveDone;
            }
            doorSound = GetComponent<AudioSource>();
        }

        /// <summary>
        /// The first argument from OnMoveAction is the end-of-move flag: true opens the door, false
        /// closes it.
        /// </summary>
        private void MainRoom_OnMoveDone(bool isOpenDoor, SwipeController.SwipeDirection direction)
        {
            if (isOpenDoor)
            {
                OpenDoor(direction);
            }
            else
            {
                CloseDoor(direction);
            }
        }

        /// <summary>
        /// Открываем дверь из-за открытия двери соседней
        /// </summary>
        public void OpenCoupleDoor(SwipeController.SwipeDirection direction)
        {
            // Skips a door that is already open or whose room is inactive; a door without a room
            // is opened with no further checks.
            if(isOpenDoor || (mainRoom && !mainRoom.isActive))
            {
                return;
            }
            isOpenDoor = true;
            // The door runs no coroutine but its lamp sequence, so this stops an earlier one.
            StopAllCoroutines();
            StartCoroutine(EnableLamps(paramsOnScene.sprites[0], OpenDoorAction, direction));
        }

        /// <summary>
        /// Bypasses every check and partner, and uses Down, so the lamps light from index 0 upward.
        /// </summary>
        public void OpenDoorInAnyCase()
        {
            isOpenDoor = true;
            StopAllCoroutines();
            StartCoroutine(EnableLamps(paramsOnScene.sprites[0], OpenDoorAction, SwipeController.SwipeDirection.Down));
        }

        public bool OpenDoor(SwipeController.SwipeDirection direction)
        {
            if (isOpenDoor)
            {
                return false;
            }
            if (mainRoom)
            {
                if (!mainRoom.isActive)
                {
                    return false;
                }
                // Example: with openOnFirstPosition true and openAlways false, the door opens only
                // while the room is in its first position; with openAlways true, it opens in
                // either position.
                if (mainRoom.isFirstPosition == openOnFirstPosition || openAlways)
                {
                    if (mainRoom.isFirstPosition)
                    {
                        if (coupleDoorFirst)
                        {
                            // The partner is checked before anything changes, so a partner in the
                            // wrong position leaves both doors closed.
                            if (!coupleDoorFirst.mainRoom.isActive || coupleDoorFirst.mainRoom.isFirstPosition != openCoupleFirstPosition)
                            {
                                return false;
                            }
                            // Reversing swaps Left and Right, so the partner's lamps run in the
                            // opposite order; Up, Down and Any pass through unchanged.
                            coupleDoorFirst.OpenCoupleDoor(GetReverseDirection(direction));
                        }
                    }
                    else
                    {
                        if (coupleDoorSecond)
                        {
                            if (!coupleDoorSecond.mainRoom.isActive || coupleDoorSecond.mainRoom.isFirstPosition != openCoupleFirstPosition)
                            {
                                return false;
                            }
                            coupleDoorSecond.OpenCoupleDoor(GetReverseDirection(direction));
                        }
                    }
                    // Set before the coroutine starts, so a second call during the lamp steps
                    // returns false.
                    isOpenDoor = true;
                    StopAllCoroutines();
                    StartCoroutine(EnableLamps(paramsOnScene.sprites[0], OpenDoorAction, direction));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Закрываем двери из-за закрытия соседних комнат
        /// </summary>
        public void CloseCoupleDoor(SwipeController.SwipeDirection direction)
        {
            // Closing does not check the room: the door is shown again and scaled back over 1
            // second at once, while the lamps switch to the closed sprite.
            if (isOpenDoor)
            {
                isOpenDoor = false;
                // Reactivated because OpenDoorAction hid the object after shrinking it.
                doorTransform.gameObject.SetActive(true);
                doorTransform.DOScaleX(1, 1);
                StopAllCoroutines();
                StartCoroutine(EnableLamps(paramsOnScene.sprites[1], null, direction));
            }
        }

        public void CloseDoor(SwipeController.SwipeDirection direction)
        {
            if (isOpenDoor)
            {
                isOpenDoor = false;
                // Partners are closed with the same direction, not the reversed one used when
                // opening.
                if (coupleDoorFirst)
                {
                    coupleDoorFirst.CloseCoupleDoor(direction);
                }
                if (coupleDoorSecond)
                {
                    coupleDoorSecond.CloseCoupleDoor(direction);
                }
                doorTransform.gameObject.SetActive(true);
                doorTransform.DOScaleX(1, 1);
                StopAllCoroutines();
                StartCoroutine(EnableLamps(paramsOnScene.sprites[1], null, direction));
            }
        }

        /// <summary>
        /// Включаем лампы в зависимости от наплвения перемещения перед входом в эту зону;
        /// </summary>
        public IEnumerator EnableLamps(Sprite lampSprite, System.Action calback, SwipeController.SwipeDirection direction)
        {
            // Right walks the lamps from last to first; every other direction walks from first to
            // last. With 4 lamps, the callback runs after 0.6 seconds.
            if(direction == SwipeController.SwipeDirection.Right)
            {
                int i = lamps.Length - 1;
                while( i >= 0)
                {
                    lamps[i].sprite = lampSprite;
                    yield return new WaitForSeconds(0.15f);
                    i--;
                }
            }
            else
            {
                for (int i = 0; i < lamps.Length; i++)
                {
                    lamps[i].sprite = lampSprite;
                    yield return new WaitForSeconds(0.15f);
                }
            }
            // The callback is null when closing; when opening it is OpenDoorAction, which runs
            // after the final lamp's wait.
            calback?.Invoke();
        }

        private void OpenDoorAction()
        {
            if (doorSound)
            {
                doorSound.Play();
            }
            // Kills any running scale tween, such as a close still scaling back to 1, so it does
            // not fight the shrink.
            doorTransform.DOKill();
            // Shrinks to 0.01 over 0.5 seconds, then hides the object; the close methods
            // reactivate it.
            doorTransform.DOScaleX(0.01f, 0.5f).OnComplete(() => doorTransform.gameObject.SetActive(false));
        }

        private SwipeController.SwipeDirection GetReverseDirection(SwipeController.SwipeDirection direction)
        {
            switch(direction)
            {
                case SwipeController.SwipeDirection.Left: return SwipeController.SwipeDirection.Right;
                case SwipeController.SwipeDirection.Right: return SwipeController.SwipeDirection.Left;
                default: return direction;
            }
        }
    }
}
