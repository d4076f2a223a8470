/*
 * Shows player health as an image fill and a percent label. Start plays a fill-up intro, and
 * SetHealth updates both displays. Dropping below 35% sets IsCriticalIndicate, which starts a
 * coroutine that flashes the bar's alpha until the flag goes false.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PlayerHealthBar : MonoBehaviour {
    public Image healthBarImage;
    public Text healthAmount;

    bool isCriticalHealth;

    protected bool IsCriticalIndicate {
        get { return isCriticalHealth; }
        set {
            // Only a change from false to true starts a coroutine, so repeated low-health updates
            // never stack flashes.
            if (value) {
                if (isCriticalHealth == false) {
                    isCriticalHealth = true;
                    try {
                        // The lambda reads the field live, so setting the property to false ends
                        // the loop on its next frame.
                        StartCoroutine(FlashingIndicate(healthBarImage, () => isCriticalHealth));
                    } catch {
                        Debug.LogWarning("Catch: Cant Start coroutine!");
                    }
                }
            } else {
                isCriticalHealth = false;
            }

        }
    }

    protected void Start() {
        StartCoroutine(FillingBar());
    }

    public virtual void SetHealth(float percent)
    {
        healthBarImage.fillAmount = percent;
        // The cast truncates; for example, 0.347 shows "34%" and counts as critical.
        healthAmount.text = (int)(percent * 100) + "%";
        if (percent < 0.35f) {
            IsCriticalIndicate = true;
        } else {
            IsCriticalIndicate = false;
        }
    }

    protected IEnumerator FillingBar()
    {
        healthBarImage.fillAmount = 0f;
        // Fills at one unit per second, so the intro lasts about a second before SetHealth snaps
        // it to full.
        while (healthBarImage.fillAmount < 0.99f) {
            healthBarImage.fillAmount += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        SetHealth(1f);
    }
    protected IEnumerator FlashingIndicate(Image targetBar, System.Func<bool> isEnabled) {
        while (isEnabled()) {
            Color targetColor = targetBar.color;
            // PingPong over 0.5 keeps alpha between 0.5 and 1.
            targetColor.a = Mathf.PingPong(Time.time, 0.5f) + 0.5f;
            targetBar.color = targetColor;
            yield return null;
        }
        // Flashing ends at full opacity.
        Color restoredColor = targetBar.color;
        restoredColor.a = 1f;
        targetBar.color = restoredColor;
    }
}
