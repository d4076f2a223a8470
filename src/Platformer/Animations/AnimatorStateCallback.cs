/*
 * Forwards Animator state enter and exit events to an IAnimatorStateHanler found with
 * GetComponentInParent from the animator. The handler is looked up on the first event and cached
 * for later ones. If none is found, this behaviour instance removes itself.
 */
using UnityEngine;
namespace Platformer.Animations
{
    public class AnimatorStateCallback : StateMachineBehaviour
    {
        /// <summary>
        /// Null until the first state event resolves it, then reused for every later enter and
        /// exit.
        /// </summary>
        IAnimatorStateHanler stateHandler;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (IsHandlerExist(animator))
                stateHandler.OnAnimatorStateEnter(stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (IsHandlerExist(animator))
                stateHandler.OnAnimatorStateExit(stateInfo, layerIndex);
        }

        /// <summary>
        /// Returns true once a handler is cached. On a failed lookup it logs, destroys only this
        /// behaviour, and returns false, so the calling event skips the handler call.
        /// </summary>
        bool IsHandlerExist(Animator animator)
        {
            if (stateHandler == null)
            {
                stateHandler = animator.GetComponentInParent<IAnimatorStateHanler>();
                if (stateHandler == null)
                {
                    Debug.LogError("AnimatorStateCallback - " + name + " did not find the handler. Instance destroed.");
                    Destroy(this);
                    return false;
                }
            }
            return true;
        }
    }
}
