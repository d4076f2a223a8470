/*
 * Plays the generator activation cutscene, started from an event when the player reaches the zone.
 * While controls are hidden, the camera moves to a fixed point, the spawners switch on, and the
 * particles and the Activate trigger play. Three seconds later the elevator platform is enabled
 * and tweened 23.48 units left over 3 seconds. After it arrives, its doors open and its positions
 * are recalculated, then the camera and controls return to the player. Finally both flasks slide
 * down together until they are below −3.56.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Platformer.LevelLogic
{
    /// <summary>
    /// Управлением генератором на водной планете; 
    /// </summary>
    public class WaterPlanetGenerator : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private ParticleSystem activeParticle;
        [SerializeField]
        private Transform cameraPosition;
        [SerializeField]
        private WaterPlanetMoovableRoom elevatorPlatform;
        [SerializeField]
        private ParticleSystem cable1Particle;
        [SerializeField]
        private ParticleSystem cable2Particle;
        [SerializeField]
        private Transform colbe1Transform;
        [SerializeField]
        private Transform colbe2Transform;
        /// <summary>
        /// Objects that start inactive and are switched on when the generator activates.
        /// </summary>
        [SerializeField]
        private GameObject[] spawners;

        /// <summary>
        /// Event, который вызывают при входе в нужную зону игрока;
        /// Активирует генератор;
        /// </summary>
        public void PlayerActivateGenerator()
        {
            // The timed part of the sequence takes 8.5 seconds (3 + 4 + 0.5 + 1), followed by the
            // flask slide.
            StartCoroutine(ShowActivateGenerator());
        }

        IEnumerator ShowActivateGenerator()
        {
            CameraPlatformer cameraPlatformer = Camera.main.GetComponent<CameraPlatformer>();

            cameraPlatformer.SetTarget(cameraPosition);
            PlatformerUI.Instance.HideControllUI(true, 1);
            for (int i = 0; i < spawners.Length; i++)
            {
                spawners[i].SetActive(true);
            }
            activeParticle.Play();
            animator.SetTrigger("Activate");
            cable1Particle.Play();
            cable2Particle.Play();
            yield return new WaitForSeconds(3f);
            elevatorPlatform.SetEnabledLogic(true);
            // The tween lasts 3 seconds, and the 4-second wait below leaves a 1-second margin
            // before the doors open.
            elevatorPlatform.rigidbody2D.DOMoveX(elevatorPlatform.rigidbody2D.position.x - 23.48f, 3f);
            yield return new WaitForSeconds(4f);
            elevatorPlatform.OpenDoors();
            // This runs only after the tween has finished, so it sees the platform at its new
            // place.
            elevatorPlatform.CalculatePositions();
            yield return new WaitForSeconds(0.5f);
            cameraPlatformer.SetTargetPlayer();
            PlatformerUI.Instance.HideControllUI(false, 1);
            // Both flasks take colbe1's local position, so colbe2 is placed at the same local
            // coordinates.
            Vector3 localPosition = colbe1Transform.localPosition;
            yield return new WaitForSeconds(1f);
            while (localPosition.y > -3.56f)
            {
                // The flasks fall at 1.5 units per second; from y = 0 they reach −3.56 in about
                // 2.4 seconds, and the last step can overshoot slightly.
                localPosition.y -= Time.deltaTime * 1.5f;
                colbe1Transform.localPosition = localPosition;
                colbe2Transform.localPosition = localPosition;
                yield return null;
            }
        }
    }
}
