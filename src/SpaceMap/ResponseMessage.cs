/*
 * Shows a modal message with an accept button and an optional cancel button. The static Show
 * overloads load a prefab from Resources on first use and instantiate a fresh copy per call. The
 * buttons call OnAccept or OnCancel, which run the stored callback and then destroy that copy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using OBTAVEL_Prototype;

namespace SpaceMap
{
    public class ResponseMessage : MonoBehaviour
    {
        [SerializeField]
        private GameObject cancelButtonObj = null;

        [SerializeField]
        private Text messageText = null;

        public Action acceptCallback = null;

        public Action cancelCallback = null;

        private static ResponseMessage prefabInstance;

        public static void Show(string message, Action acceptCallback = null, Action cancelCallback = null, bool isShowCancel = true)
        {
            // Loaded on first use and kept in a static field for later calls.
            if (!prefabInstance)
                prefabInstance = Resources.Load<ResponseMessage>("ResponseMessageInstance");

            var newInstance = Instantiate(prefabInstance);
            newInstance.SetMessage(message);
            if (acceptCallback != null)
                newInstance.acceptCallback += acceptCallback;

            // When the cancel button is hidden, any cancel callback is dropped.
            if (isShowCancel && cancelCallback != null)
                newInstance.cancelCallback += cancelCallback;

            newInstance.SetActiveCancel(isShowCancel);
        }

        public static void Show(int spendCrystalsAmount, Action acceptCallback, Action cancelCallback = null, bool isShowCancel = true)
        {
            // Picks Russian or English text from the current language.
            string currMessage = Languages.GetLanguage() == Languages.Language.Russian
                ? "Использовать " + spendCrystalsAmount + " кристаллов?"
                : "Spend " + spendCrystalsAmount + " crystals?";

            Show(currMessage, acceptCallback, cancelCallback, isShowCancel);
        }

        public static void ShowNotEnoughCrystals(int notEnough, Action acceptCallback = null)
        {
            // Accepts a negative deficit; for example, -15 shows as 15.
            notEnough = Mathf.Abs(notEnough);
            string message = Languages.GetLanguage() == Languages.Language.Russian
                ? "Недостаточно кристалов!\nДобудьте еще " + notEnough
                : "Not enough crystals!\nGet even more " + notEnough;

            // Shown without a cancel button, so only accept closes it.
            Show(message, acceptCallback, null, false);
        }

        public void SetMessage(string message)
        {
            messageText.text = message;
        }

        public void SetActiveCancel(bool isActive)
        {
            cancelButtonObj.SetActive(isActive);
        }

        public void OnAccept()
        {
            if (acceptCallback != null)
                acceptCallback();

            // The instance is destroyed after the callback runs, even when no callback was set.
            DestroyInstance();
        }

        public void OnCancel()
        {
            if (cancelCallback != null)
                cancelCallback();

            DestroyInstance();
        }

        public void DestroyInstance()
        {
            Destroy(gameObject);
        }
    }
}
