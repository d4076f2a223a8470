/*
 * Publishes the live scene controller through a static instance that each Awake overwrites and
 * OnDestroy clears. It carries a serialized motion switch that starts enabled.
 */
using System;
using UnityEngine;

namespace SpaceFly.GameController
{
    /// <summary>
    /// The space-flight scene's controller.
    /// </summary>
    public class SpaceFlyController : MonoBehaviour
    {
        [Serializable]
        public class MotionController
        {
            public bool IsEnabled { get; private set; } = true;

            public void SetEnabled(bool isEnabled) => IsEnabled = isEnabled;
        }

        public static SpaceFlyController instance;

        public MotionController _motionController = new MotionController();

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            // The check keeps a newer controller's registration when an older one is destroyed
            // after it.
            if (instance == this)
                instance = null;
        }
    }
}
