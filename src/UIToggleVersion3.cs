/*
 * A toggle variant of the animated button. Start waits for the end of the first frame and lets
 * ReadValue load the saved state into the toggle. It then hooks value changes to play the press
 * animation and fade the light image.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

[RequireComponent(typeof(Toggle))]
public class UIToggleVersion3 : UIButtonVersion3 
{
    public Image lightImage;

    protected IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        var toggle = GetComponent<Toggle>();
        ReadValue(toggle);

        // Added after ReadValue, so setting isOn there does not trigger OnClick.
        toggle.onValueChanged.AddListener(OnClick);
    }
    
    protected virtual void OnClick(bool isEnable)
    {
        OnClick();
        EnableLight(isEnable);
    }

    protected void EnableLight(bool isEnable)
    {
        // The light fades out when the toggle is on and fades in when it is off; both fades run on
        // unscaled time.
        if (isEnable)
        {
            lightImage.DOFade(0, 0.5f).SetUpdate(true);
        } else
        {
            lightImage.DOFade(1, 0.5f).SetUpdate(true);
        }
    }

    protected virtual void ReadValue(Toggle toggle)
    {
        EnableLight(toggle.isOn);
    }
}
