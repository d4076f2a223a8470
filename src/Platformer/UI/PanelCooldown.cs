/*
 * Tracks a cooldown as an end time on Time.time and redraws the fill every frame as the share of
 * time left, so a single StartCooldown call is all it needs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Platformer.UI
{
    /// <summary>
    /// A cooldown timer; its fill image empties from 1 to 0 over the time.
    /// </summary>
    public class PanelCooldown : MonoBehaviour
    {
        [SerializeField]
        private Image fillImage;

        private float cooldownEnd;
        private float cooldownDuration;

        public bool IsCooldownNow => Time.time < cooldownEnd;

        public void StartCooldown(float seconds)
        {
            cooldownDuration = seconds;
            cooldownEnd = Time.time + seconds;
            UpdateFill();
        }

        private void Update()
        {
            UpdateFill();
        }

        private void UpdateFill()
        {
            // With 4 s started at time 10, at time 11 the fill is (14 − 11) / 4 = 0.75. Once the
            // time is over it is 0, and a zero-second cooldown never divides.
            fillImage.fillAmount = IsCooldownNow ? (cooldownEnd - Time.time) / cooldownDuration : 0;
        }
    }
}
