using Platformer.Attack;
using Platformer.Stats;
using UnityEngine;

namespace Platformer
{
    public enum AttackType { None, MachineGun, Shotgun, Howitzer, Flamethrower, LaserGun, Accelerator }

    /// <summary>
    /// An enemy that the bombshell can aim at.
    /// </summary>
    public interface ITargetForBomb : IIsDied
    {
        bool IsPossibilityDamage(IUniqueAttack weaponName = null);
    }

    /// <summary>
    /// Gets the OnBecameVisible/OnBecameInvisible messages of a renderer below it.
    /// </summary>
    public interface IVisibleHandler
    {
        void BecameVisible();
        void BecameInvisible();
    }

    public interface IMovableHandler
    {
    }

    public interface IRendererHandler
    {
        bool IsVisible { get; }
        void ShowFlashHit();
    }

    public interface IUpdateLogicHandler
    {
        bool IsRequiredUpdate();
        void UpdateLogic();
    }

    public interface IAnimatorStateHanler
    {
        void OnAnimatorStateEnter(AnimatorStateInfo stateInfo, int layerIndex);
        void OnAnimatorStateExit(AnimatorStateInfo stateInfo, int layerIndex);
    }
}
