/*
 * Keeps a clock offset between the device and a remote time server, and uses it to answer time
 * requests and to schedule a chest notification on quit. Start downloads the server time once.
 * GetCurrentTime answers at once when the offset is known, or waits in a coroutine until the
 * download ends. Each new Awake overwrites Instance.
 */
using System;
using System.Collections;
using UnityEngine;

namespace SpaceMap
{
    public class WorldTime : MonoBehaviour
    {
        public static WorldTime Instance;
        const string TimeServer = "https://script.google.com/macros/s/YOUR_SCRIPT_ID/exec";
        TimeSpan timeOffset;
        bool timeIsUpdated;

        public DateTime ChestPushOpenTime { get; set; }

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            StartCoroutine(DownloadWorldTime());
            ChestPushOpenTime = DateTime.MinValue;
        }

        /// <summary>
        /// When the offset is ready, the callback is called directly; before that, a null callback
        /// is skipped.
        /// </summary>
        public void GetCurrentTime(Action<DateTime> calculateMethod)
        {
            if (timeIsUpdated)
                calculateMethod(SubtractOffset());
            else if (calculateMethod != null)
                StartCoroutine(WaitForDownloadWorldTime(calculateMethod));
        }

        DateTime SubtractOffset()
        {
            return DateTime.Now.Subtract(timeOffset);
        }

        IEnumerator WaitForDownloadWorldTime(Action<DateTime> calculateMethod)
        {
            yield return new WaitUntil(() => timeIsUpdated);
            calculateMethod(SubtractOffset());
        }

        IEnumerator DownloadWorldTime()
        {
            WWW www = new WWW(TimeServer);

            yield return www;

            // Any request error or parse failure falls through to a zero offset, so the time then
            // comes from the device clock.
            if (www.error == null) {
                try {
                    DateTime worldTime = DateTime.Parse(www.text).ToUniversalTime();
                    // Stored as local UTC minus server UTC, measured once at startup and reused
                    // for every later read, so SubtractOffset gives the server's clock in local time.
                    timeOffset = DateTime.UtcNow.Subtract(worldTime);
                    timeIsUpdated = true;
                    yield break;
                } catch {
                }
            }

            timeOffset = TimeSpan.Zero;
            // Either way timeIsUpdated becomes true, so waiting callers resume once the request
            // finishes.
            timeIsUpdated = true;
        }

        public void ShowPushChest()
        {
            var time = SubtractOffset();
            // Only future open times schedule a notification; for example, opening at 10:30 with
            // server time 10:00 schedules one 1800 seconds ahead.
            if (ChestPushOpenTime > time) {
                var useTime = ChestPushOpenTime.Subtract(time);
                ObtavelPushService.Instance.PSShowNotif((long)useTime.TotalSeconds, "Space dogs", LocalizationManager.GetString("push_openchest"), false, true, string.Empty, "icon_app");
            }
        }

        /// <summary>
        /// Quitting schedules the chest notification from the last set open time.
        /// </summary>
        private void OnApplicationQuit()
        {
            ShowPushChest();
        }
    }
}
