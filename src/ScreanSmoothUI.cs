/*
 * Controls a full-screen overlay image through the CanvasGroup on that image, which is fetched in
 * Start. The show methods set color and alpha, and isHiding decides whether Update fades the
 * overlay out. ShowFrame flashes therefore fade, while ShowFramePermanent and an enabled critical
 * frame stay until hidden. ShowDamageFrame leaves isHiding as it is.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[DisallowMultipleComponent]
public class ScreanSmoothUI : MonoBehaviour
{
    private bool isCriticalHealthValue;
    private Color damageColor = new Color32(184, 75, 43, 255);
    [SerializeField] private Image screanSmoothImage;
    private CanvasGroup frameGroup;
    bool isHiding = true;

    void Start()
    {
        frameGroup = screanSmoothImage.GetComponent<CanvasGroup>();
    }

    public void SetCriticalFrameEnable(bool enabled)
    {
        // Acts only on a change. Enabling stops the fade so UpdateCriticalHealthFrame can drive
        // alpha; disabling lets the overlay fade out.
        if (isCriticalHealthValue != enabled)
        {
            isCriticalHealthValue = enabled;
            isHiding = !enabled;
        }
    }

    public void ShowDamageFrame(float healthPercent)
    {
        screanSmoothImage.color = damageColor;
        // Higher health gives a larger scale and a weaker alpha: 0.8 tweens to scale 1.3 with
        // alpha 0.4, while 0.3 skips the scale tween and sets alpha 0.9.
        float scalePercent = healthPercent + 0.5f;
        if (scalePercent > 1)
        {
            // Kills any running scale tween so the new one starts from the current scale.
            screanSmoothImage.rectTransform.DOKill();
            screanSmoothImage.rectTransform.DOScale(scalePercent, 0.5f);
        }
        frameGroup.alpha = 1.2f - healthPercent;
    }

    public void HideFrame()
    {
        isHiding = true;
        screanSmoothImage.rectTransform.DOKill();
    }

    public void UpdateCriticalHealthFrame(float value)
    {
        // Ignored unless the critical frame is enabled.
        if (!isCriticalHealthValue)
        {
            return;
        }

        frameGroup.alpha = value;
    }

    public void SetFrameAlpha(float alpha)
    {
        frameGroup.alpha = alpha;
    }
    public void ShowFrame(Color frameColor, float alpha = 1.0f)
    {
        screanSmoothImage.color = frameColor;
        frameGroup.alpha = alpha;
        isHiding = true;
    }
    public void ShowFramePermanent(Color frameColor, float alpha = 1.0f)
    {
        screanSmoothImage.color = frameColor;
        frameGroup.alpha = alpha;
        isHiding = false;
    }

    public void ShowHeal()
    {
        ShowFrame(new Color32(88, 255, 103, 140));
        // Healing clears the critical flag; isHiding is already true from ShowFrame, so the
        // overlay fades.
        if (isCriticalHealthValue)
        {
            isCriticalHealthValue = false;
        }
    }

    public void ShowStunnedPermanent()
    {
        ShowFramePermanent(new Color32(223, 211, 115, 255), 0.8f);
    }

    void Update()
    {
        if (isHiding && frameGroup.alpha > 0)
        {
            // Fades at 0.5 per second and snaps to 0 below 0.1; starting from 1, this takes about
            // 1.8 seconds.
            float alpha = frameGroup.alpha - 0.5f * Time.deltaTime;
            if (alpha < 0.1f) {
                alpha = 0;
            }
            frameGroup.alpha = alpha;
        }
    }
}
