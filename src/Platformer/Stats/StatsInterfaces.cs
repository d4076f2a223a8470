using Platformer.Attack;
using UnityEngine;

namespace Platformer.Stats
{
    public interface IIsDied
    {
        bool IsDied { get; }
    }

    public interface ITakeDamageHandler
    {
        /// <summary>
        /// Returns the damage really taken.
        /// </summary>
        float TakeDamage(float damageAmount, IUniqueAttack attackEffectComponent = null);
    }

    public interface IDiedHandler
    {
        void KillSelf();
    }

    public interface IStunningHandller
    {
        void SetStunned(float duration);
    }

    public interface INowAliveHandler
    {
        bool IsNowAlive();
    }

    /// <summary>
    /// An element that a PoolManager activates and takes back.
    /// </summary>
    public interface IElementInPool : INowAliveHandler
    {
        void Activate(Vector3 spawnPosition, bool isAgression = false);
    }
}
