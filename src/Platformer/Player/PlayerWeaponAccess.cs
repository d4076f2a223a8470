/*
 * Holds a weapon's BulletsParticleControll and its AttackType as fields set from outside.
 */
using UnityEngine;
using Platformer.Attack;
namespace Platformer.Player
{
    public class PlayerWeaponAccess : MonoBehaviour
    {
        public BulletsParticleControll controller;

        public AttackType weaponType;
    }
}
