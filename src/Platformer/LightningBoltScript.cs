using UnityEngine;

namespace Platformer
{
    /// <summary>
    /// Shows a lightning bolt object for a moment.
    /// </summary>
    public class LightningBoltScript : MonoBehaviour
    {
        // A child object, so this component keeps running while the bolt is hidden.
        [SerializeField]
        private GameObject bolt;
        [SerializeField]
        private float showTime = 0.3f;

        public void Activate(bool isActive)
        {
            CancelInvoke(nameof(Hide));
            bolt.SetActive(isActive);
            if (isActive)
            {
                Invoke(nameof(Hide), showTime);
            }
        }

        private void Hide()
        {
            bolt.SetActive(false);
        }
    }
}
