/*
 * Shows one boss's health as the fill of an image. SetParams ties the bar to a StatsSystem's
 * OnTakeDamage and drops any earlier boss. Each later hit resets the fill to the health fraction,
 * and Show and Hide only switch the bar's object on or off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Platformer.UI
{
    /// <summary>
    /// The boss's health bar: a fill image in the boss's colour.
    /// </summary>
    public class BossUIBar : MonoBehaviour
    {
        [SerializeField]
        private Image fillImage;

        private StatsSystem bossStats;

        public void SetParams(Color color, StatsSystem stats)
        {
            // Unhooks the previous boss first, so a reused bar is never moved by two bosses and
            // the old boss holds no handler into it.
            if (bossStats)
                bossStats.OnTakeDamage -= BossStats_OnTakeDamage;
            bossStats = stats;
            fillImage.color = color;
            fillImage.fillAmount = stats.CurrentHealthPercent();
            stats.OnTakeDamage += BossStats_OnTakeDamage;
        }

        public void ShowBossUIBar() => gameObject.SetActive(true);

        public void HideBossUIBar() => gameObject.SetActive(false);

        private void OnDestroy()
        {
            if (bossStats)
                bossStats.OnTakeDamage -= BossStats_OnTakeDamage;
        }

        private void BossStats_OnTakeDamage(StatsSystem.DamageEventHandler damage)
        {
            // The fill is read from the stats rather than summed from damage.taken; a boss with a
            // maximum of 500 at 350 health gives 0.7.
            fillImage.fillAmount = bossStats.CurrentHealthPercent();
        }
    }
}
