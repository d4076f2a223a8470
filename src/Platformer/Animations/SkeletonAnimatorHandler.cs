using UnityEngine;

namespace Platformer.Animations
{
    /// <summary>
    /// On a boss's Animator object: the Animator is updated by hand, only while its renderer is
    /// seen, and the renderer flashes on a hit.
    /// </summary>
    [RequireComponent(typeof(Animator), typeof(MeshRenderer))]
    public class SkeletonAnimatorHandler : MonoBehaviour, IRendererHandler, IUpdateLogicHandler
    {
        private Animator animator;
        private MeshRenderer meshRenderer;
        private int blackColorID;

        private void Awake()
        {
            animator = GetComponent<Animator>();
            meshRenderer = GetComponent<MeshRenderer>();
            // The boss's Update calls UpdateLogic instead.
            animator.enabled = false;
            blackColorID = Shader.PropertyToID("_Black");
        }

        public bool IsVisible => meshRenderer.isVisible;

        public bool IsRequiredUpdate() => meshRenderer.isVisible;

        public void UpdateLogic()
        {
            animator.Update(Time.deltaTime);
        }

        /// <summary>
        /// A gray flash for 0.2 s; hits during it don't extend it.
        /// </summary>
        public void ShowFlashHit()
        {
            if (IsInvoking(nameof(SetColorBlackDefault)))
            {
                return;
            }
            meshRenderer.material.SetColor(blackColorID, Color.gray);
            Invoke(nameof(SetColorBlackDefault), 0.2f);
        }

        private void SetColorBlackDefault()
        {
            meshRenderer.material.SetColor(blackColorID, Color.clear);
        }
    }
}
