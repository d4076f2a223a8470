using UnityEngine;

namespace OBTAVEL_Prototype
{
    /// <summary>
    /// Pauses the game by stopping scaled time.
    /// </summary>
    public class PauseManager
    {
        public static PauseManager Instance { get; } = new PauseManager();

        public void SetPause(bool isPause)
        {
            Time.timeScale = isPause ? 0 : 1;
        }

        public bool IsPaused() => Time.timeScale == 0;
    }
}
