using UnityEngine;

namespace Platformer
{
    /// <summary>
    /// On a renderer's object: tells the IVisibleHandler above it when the renderer comes into or
    /// goes out of view.
    /// </summary>
    public class VisibleCallback : MonoBehaviour
    {
        private void OnBecameVisible()
        {
            IVisibleHandler handler = GetComponentInParent<IVisibleHandler>();
            if (handler != null)
            {
                handler.BecameVisible();
            }
        }

        private void OnBecameInvisible()
        {
            IVisibleHandler handler = GetComponentInParent<IVisibleHandler>();
            if (handler != null)
            {
                handler.BecameInvisible();
            }
        }
    }
}
