/*
 * A settings toggle whose state is the inverse of the damage display setting: on means damage
 * display is off.
 */
using UnityEngine.UI;

namespace Platformer.UI
{
    public class UISettingsDmgDisplay : UIToggleVersion3
    {
        protected override void OnClick(bool isEnable)
        {
            base.OnClick(isEnable);
            // Turning the toggle on writes false.
            GameSettings.SetDmgEnableDisplay(!isEnable);
        }

        protected override void ReadValue(Toggle toggle)
        {
            toggle.isOn = !GameSettings.IsDmgEnabled();
            EnableLight(toggle.isOn);
        }
    }
}
