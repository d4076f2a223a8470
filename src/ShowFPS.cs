/*
 * Shows a smoothed frame rate, refreshed about once per second.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ShowFPS : MonoBehaviour {
    float deltaTime = 0.0f;
    float oneSecond = 0;
    Text fpsText;

    void Awake() {
        fpsText = GetComponent<Text>();
    }

    void Update() {
        if (oneSecond > 0.99f) {
            // For example, a smoothed frame time of 0.02 at timeScale 1 shows "50fps".
            fpsText.text = string.Format("{0:0.}fps", 1 / deltaTime * Time.timeScale);
            oneSecond = 0;
        }
        oneSecond += Time.deltaTime;
        // Exponential average: each frame moves the value 10% toward the latest frame time.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
}
