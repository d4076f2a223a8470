namespace Platformer.Enemy
{
    public partial class AngerZoneController
    {
        /// <summary>
        /// Shows the warning label.
        /// </summary>
        public void ActivateAttention()
        {
            if (attentionLabelSpriteRenderer)
                attentionLabelSpriteRenderer.enabled = true;
        }

        public void ResetAttention()
        {
            if (attentionLabelSpriteRenderer)
                attentionLabelSpriteRenderer.enabled = false;
        }
    }
}
