/*
 * Runs a one-time cutscene when the player first enters the trigger. Controls are hidden and the
 * camera moves to the final door, which opens; then the camera moves to the room, which shifts to
 * its next position; then it returns to the player. Fixed waits between steps give the camera time
 * to arrive before each action. At the end, controls come back and the ship's elevator logic is
 * enabled.
 */
using System.Collections;
using UnityEngine;

namespace Platformer.LevelLogic
{
    /// <summary>
    /// Пульт управления кораблем, запускает проигрывание роликов, как погасить пожар и последующее спасение на шатле
    /// </summary>
    public class ShipPulte : MonoBehaviour
    {
        public WaterPlanetMoovableDoor finalDoor;
        public WaterPlanetMoovableRoom movableRoom;
        public Transform cameraTargetRoom;
        public WaterPlanetMoovableRoom elevatorInShip;

        private bool isWaitPlayer = true;

        // Вход в триггер игрока
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (isWaitPlayer)
            {
                if (collision.CompareTag("Player"))
                {
                    // The flag is cleared before the coroutine starts, so any later entry, even
                    // during the cutscene, cannot start a second one.
                    isWaitPlayer = false;
                    StartCoroutine(ShowAction());
                }
            }
        }

        // Проигрываем действие с падемом кабельной
        IEnumerator ShowAction()
        {
            // The whole sequence lasts about 7.5 seconds: waits of 1 + 1.5 + 1.5 + 1.5 + 2.
            PlatformerUI.Instance.HideControllUI(true, 1);

            // Requires the main camera to carry a CameraPlatformer.
            CameraPlatformer cameraPlatformer = Camera.main.GetComponent<CameraPlatformer>();

            cameraPlatformer.SetTarget(finalDoor.transform);
            yield return new WaitForSeconds(1);
            finalDoor.OpenDoorInAnyCase();
            yield return new WaitForSeconds(1.5f);
            cameraPlatformer.SetTarget(cameraTargetRoom);
            yield return new WaitForSeconds(1.5f);
            movableRoom.MoveToNextPosition(true);
            yield return new WaitForSeconds(1.5f);
            cameraPlatformer.SetTargetPlayer();
            yield return new WaitForSeconds(2f);
            PlatformerUI.Instance.HideControllUI(false, 1);
            elevatorInShip.SetEnabledLogic(true);
        }
    }
}
