/*
 * Drives a slider as a hold-to-fill meter. DownButton and UpButton switch filling on and off, and
 * Update fills or drains the bar. Reaching the maximum, or the current player's OnDied event,
 * fires OnDone once. The player's stats must exist when the component is enabled, because OnEnable
 * subscribes to them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Platformer.UI
{
    [RequireComponent(typeof(Slider))]
    public class ProgressAction : MonoBehaviour
    {
        private Slider progressBar;

        [HideInInspector]
        public bool increaseValue = false;

        void Awake()
        {
            progressBar = GetComponent<Slider>();
        }

        void OnEnable()
        {
            progressBar.value = 0;
            increaseValue = false;
            // Subscribed on every enable; removed when the handler below runs or on disable.
            PlayerController.CurrentPlayer.statsPlayer.OnDied += StatsPlayer_OnDied;
        }

        void OnDisable()
        {
            // A scene unload may destroy the player first.
            if (PlayerController.CurrentPlayer)
                PlayerController.CurrentPlayer.statsPlayer.OnDied -= StatsPlayer_OnDied;
        }

        /// <summary>
        /// Cleared after firing, so listeners run at most once until they subscribe again.
        /// </summary>
        public event TweenCallback OnDone;

        void StatsPlayer_OnDied(StatsSystem statsSystem)
        {
            PlayerController.CurrentPlayer.statsPlayer.OnDied -= StatsPlayer_OnDied;

            if (OnDone != null)
            {
                OnDone();
                OnDone = null;
            }
        }

        void Update()
        {
            // Drains at 1/1.5 per second; with maxValue 1, a full bar empties in 1.5 seconds.
            if (!increaseValue && progressBar.value > 0)
            {
                progressBar.value -= Time.deltaTime / 1.5f;
            }

            if (increaseValue)
            {
                // Fills at one unit per second while held.
                progressBar.value += Time.deltaTime;
            }

            // At the maximum this calls the handler every frame; after the first call OnDone is
            // null, so later calls only unsubscribe again.
            if (progressBar.value >= progressBar.maxValue)
            {
                StatsPlayer_OnDied(null);
            }
        }

        public void DownButton()
        {
            // Gives a small immediate bump on press, worth ten frames of deltaTime.
            progressBar.value += Time.deltaTime * 10;
            increaseValue = true;
        }

        public void UpButton()
        {
            increaseValue = false;
        }
    }
}
