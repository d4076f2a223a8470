using Platformer.Attack;
using Platformer.Stats;
using UnityEngine;

namespace Platformer.LevelLogic
{
    /// <summary>
    /// A turret the player takes by walking into its trigger: the player sits at the seat and
    /// loses the usual controls until the turret gives them back.
    /// </summary>
    public class TurretCore : MonoBehaviour
    {
        [SerializeField]
        private Transform gun;
        [SerializeField]
        private Transform seatPoint;
        [SerializeField]
        private ConstraintCoord angleRange = new ConstraintCoord(-60f, 60f);
        [SerializeField]
        private BulletsParticleControll bullets;

        private float defaultGunAngle;
        private bool isBusy;

        protected void Awake()
        {
            defaultGunAngle = gun.localEulerAngles.z;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // A destroyed turret (its IIsDied says so) can't be taken.
            IIsDied turretStats = GetComponent<IIsDied>();
            if (!isBusy && (turretStats == null || !turretStats.IsDied) && collision.CompareTag("Player"))
            {
                InitTurret();
            }
        }

        public virtual void InitTurret()
        {
            isBusy = true;
            PlayerController.CurrentPlayer.transform.position = seatPoint.position;
            PlatformerUI.Instance.HideControllUI(true);
        }

        /// <summary>
        /// Turns the gun to the joystick's angle (degrees) as CalculateAngle allows it.
        /// </summary>
        public void Aim(float inputAngle)
        {
            if (isBusy)
            {
                gun.localEulerAngles = new Vector3(0f, 0f, CalculateAngle(inputAngle));
            }
        }

        protected virtual float CalculateAngle(float inputAngle)
        {
            return angleRange.Clamp(inputAngle);
        }

        public void ActivateBullets()
        {
            bullets.Play();
        }

        /// <summary>
        /// Stops the bullets, turns the gun back, frees the turret and gives the controls back.
        /// </summary>
        public void SetDefaultParams()
        {
            bullets.Stop();
            gun.localEulerAngles = new Vector3(0f, 0f, defaultGunAngle);
            isBusy = false;
            PlatformerUI.Instance.HideControllUI(false);
        }
    }
}
