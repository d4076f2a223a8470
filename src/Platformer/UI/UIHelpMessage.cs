/*
 * Hides a help form image at once. InstantlyHideMessage stops any tweens on the image and on its
 * transform. CompliteFade then restores the default position, color and scale and deactivates the
 * image's object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace Platformer.UI {

    public class UIHelpMessage : MonoBehaviour {
        [SerializeField]
        private Image formImage;

        [SerializeField]
        private Image messageImage;

        private RectTransform selfTransform;

        void Awake()
        {
            selfTransform = GetComponent<RectTransform>();
        }

        public void InstantlyHideMessage()
        {
            // Both the transform tweens and the image's color tweens are killed, so none can
            // overwrite the reset below.
            formImage.rectTransform.DOKill();
            formImage.DOKill();
            CompliteFade();
        }
        
        private void CompliteFade()
        {
            SetDefaultParams();
            formImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// The next show starts from the centre, opaque white, at unit scale.
        /// </summary>
        private void SetDefaultParams()
        {
            formImage.rectTransform.localPosition = Vector3.zero;
            formImage.color = Color.white;
            formImage.rectTransform.localScale = Vector3.one;
        }
    }
}
