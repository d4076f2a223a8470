using System;
using UnityEngine;

namespace OBTAVEL_Prototype
{
    /// <summary>
    /// Tells who listens that Escape (the Android back button) was pressed.
    /// </summary>
    public class KeyListener : MonoBehaviour
    {
        public static event Action<KeyCode> OnKeyPressed;

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                OnKeyPressed?.Invoke(KeyCode.Escape);
        }
    }
}
