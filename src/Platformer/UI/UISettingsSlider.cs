/*
 * Binds one slider to one game setting, chosen by currType. OnEnable reads the setting into
 * currValue and pushes it to the slider and label. While dragging, onValueChanged only updates
 * currValue and the label. The setting is written only in OnPointerUp, when the pointer is
 * released. UpdateVisualValue formats the label for each setting type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Platformer.UI
{

    [RequireComponent(typeof(Slider))]
    public class UISettingsSlider : MonoBehaviour, IPointerUpHandler
    {
        [SerializeField]
        private SettingSliderType currType;

        [SerializeField]
        private Text valueText;

        private Slider mainSlider;

        private float currValue;

        private void Awake()
        {
            mainSlider = GetComponent<Slider>();
            // Registered once in Awake, so it stays in place for the object's life across enable
            // and disable.
            mainSlider.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnEnable()
        {
            switch (currType)
            {
                case SettingSliderType.EffectVolume:
                    // A disabled sound setting reads as 0, whatever volume is stored.
                    currValue = GameSettings.IsSoundsEnabled() ? GameSettings.GetSoundsVol() : 0;
                    break;
                case SettingSliderType.VoiceVolume:
                    currValue = GameSettings.IsMusicEnabled() ? GameSettings.GetMusicVol() : 0;
                    break;
                case SettingSliderType.GraphicQuality:
                    // The quality level index is used directly as the slider value, so the
                    // slider's range must cover the project's quality levels.
                    currValue = QualitySettings.GetQualityLevel();
                    break;
                case SettingSliderType.Vibration:
                    currValue = GameSettings.IsVibroEnabled() ? 1.0f : 0.0f;
                    break;
                case SettingSliderType.DmgVisualization:
                    currValue = GameSettings.IsDmgEnabled() ? 1.0f : 0.0f;
                    break;
            }

            // Setting mainSlider.value fires onValueChanged when the value differs, which also
            // refreshes the label; the explicit refresh covers an unchanged value.
            UpdateSliderValue();
            UpdateVisualValue();
        }

        private void OnValueChanged(float currValue)
        {
            this.currValue = currValue;
            UpdateVisualValue();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            switch (currType)
            {
                case SettingSliderType.EffectVolume:
                    GameSettings.SetSoundsVol(currValue);
                    GameSettings.SetMusicVol(currValue);
                    // A volume of 0 turns sounds off; any positive volume turns them on.
                    GameSettings.EnableSounds(currValue > 0);
                    break;
                case SettingSliderType.VoiceVolume:
                    GameSettings.SetSoundsVol(currValue);
                    GameSettings.SetMusicVol(currValue);
                    GameSettings.EnableSounds(currValue > 0);
                    break;
                case SettingSliderType.GraphicQuality:
                    // The cast truncates, so 1.9 applies level 1; passing true also applies the
                    // expensive quality changes.
                    QualitySettings.SetQualityLevel((int)currValue, true);
                    break;
                case SettingSliderType.Vibration:
                    GameSettings.EnableVibro(currValue > 0);
                    break;
                case SettingSliderType.DmgVisualization:
                    GameSettings.SetDmgEnableDisplay(currValue > 0);
                    break;
            }
        }

        private void UpdateVisualValue()
        {
            switch (currType)
            {
                case SettingSliderType.GraphicQuality:
                    // Only levels 0 to 2 have labels; any other level leaves the text as it was.
                    switch ((int)currValue)
                    {
                        case 0:
                            if (Languages.GetOverrideLanguage() == Languages.Language.Russian) valueText.text = "Низ.";
                            else valueText.text = "Low";
                            break;
                        case 1:
                            if (Languages.GetOverrideLanguage() == Languages.Language.Russian) valueText.text = "Сред.";
                            else valueText.text = "Mid";
                            break;
                        case 2:
                            if (Languages.GetOverrideLanguage() == Languages.Language.Russian) valueText.text = "Выс.";
                            else valueText.text = "High";
                            break;
                    }
                    break;
                case SettingSliderType.Vibration:
                case SettingSliderType.DmgVisualization:
                        // Any positive value shows the on string; for example, 1.0 gives stg_on
                        // and 0.0 gives stg_off.
                        valueText.text = LocalizationManager.GetString(currValue > 0 ? "stg_on" : "stg_off");
                    break;
                default:
                    // Shows a percent with no decimals, using the current culture's format; for
                    // example, 0.75 shows as 75 percent.
                    valueText.text = currValue.ToString("P0");
                    break;
            }
        }

        private void UpdateSliderValue()
        {
            mainSlider.value = currValue;
        }

        /// <summary>
        /// Unity serializes currType by its integer value, so reordering these members changes
        /// which setting existing sliders control.
        /// </summary>
        public enum SettingSliderType
        {
            VoiceVolume,
            EffectVolume,
            GraphicQuality,
            Vibration,
            DmgVisualization
        }
    }
}
