using UnityEngine;

namespace Platformer.Player
{
    /// <summary>
    /// Sits on the player's Animator object: a state tagged MeleeAttack plays the melee sound
    /// while it lasts.
    /// </summary>
    public class PlayerAnimatorStateHandler : MonoBehaviour, IAnimatorStateHanler
    {
        private const string MeleeAttackTag = "MeleeAttack";

        public void OnAnimatorStateEnter(AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (stateInfo.IsTag(MeleeAttackTag))
                PlayerController.CurrentPlayer.playerSounds.PlayMeleeAttack();
        }

        public void OnAnimatorStateExit(AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (stateInfo.IsTag(MeleeAttackTag))
                PlayerController.CurrentPlayer.playerSounds.StopPlayerSound(PlayerSounds.SoundPriority.MeleeAttack);
        }
    }
}
