using UnityEngine;

namespace Platformer.UI
{
    /// <summary>
    /// The attack stick; keeps the half angle (degrees) of the sector the player may aim in.
    /// </summary>
    public class AttackJoystick : MonoBehaviour
    {
        [SerializeField]
        private float defaultHalfAngle = 180;

        private float halfAngleAttack;

        public float HalfAngleAttack => halfAngleAttack;

        private void Awake()
        {
            halfAngleAttack = defaultHalfAngle;
        }

        public void SetHalfAngleAttack(float halfAngle) => halfAngleAttack = halfAngle;

        public void SetDefaultAngleAttack() => halfAngleAttack = defaultHalfAngle;
    }
}
