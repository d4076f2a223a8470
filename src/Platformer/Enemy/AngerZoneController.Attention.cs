/*
 * Shows or hides the warning label by enabling or disabling its sprite renderer, and changes
 * nothing else.
 */
namespace Platformer.Enemy
{
    public partial class AngerZoneController
    {
        /// <summary>
        /// Shows the warning label.
        /// </summary>
        public void ActivateAttention()
        {
            attentionLabelSpriteRenderer.enabled = true;
        }

        public void ResetAttention()
        {
            attentionLabelSpriteRenderer.enabled = false;
        }
    }
}
