using Platformer.Stats;
using UnityEngine;

namespace Platformer.Attack
{
    /// <summary>
    /// Marks the attack that deals a hit.
    /// </summary>
    public interface IUniqueAttack
    {
    }

    public interface IBombAttack : INowAliveHandler
    {
        void Activate(Vector2 startPosition, bool isFirstBomb);
        void Apply(ITargetForBomb target, RaycastHit2D hit);
    }
}
