/*
 * Scene UI controller for pausing, muting sound, a boss health bar and scene switching. Awake sets
 * the static Instance and applies the saved sound setting. Enable and disable attach and detach
 * the Escape key and sound-setting listeners. Pause and resume switch the pause panels, the
 * results timer and the effects volume together. ShowHealthProgressBar hands out an updater
 * closure for the single boss bar.
 */
using SpaceFly.GameController;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using OBTAVEL_Prototype;

public class UIController : MonoBehaviour
{
    public static UIController Instance;

    [HideInInspector]
    public bool isGamePaused => PauseManager.Instance.IsPaused();

    [SerializeField]
    protected GameObject pauseButton;

    [SerializeField]
    private GameObject pausePanel;

    [SerializeField]
    private GameObject fadeObject;

    [SerializeField]
    private AudioMixer mainMixer;

    public UnityEngine.UI.Slider progressBarSlide;

    public GameObject progressBar;

    public List<GameObject> objEnemyBosses;

    public UnityEngine.UI.Text healthPercentText;

    private bool progressBarActivated;

    protected void Awake()
    {
        Instance = this;

        // Called here as well as from the OnSoundsEnabled event, so the mixer matches the saved
        // setting from the start.
        ToggleSounds(GameSettings.IsSoundsEnabled());
    }

    private void OnEnable()
    {
        // Escape toggling is wired only when a pause panel is assigned.
        if (pausePanel)
            KeyListener.OnKeyPressed += KeyListener_OnKeyPressed;

        GameSettings.OnSoundsEnabled += ToggleSounds;
    }

    private void OnDisable()
    {
        if (pausePanel)
            KeyListener.OnKeyPressed -= KeyListener_OnKeyPressed;

        GameSettings.OnSoundsEnabled -= ToggleSounds;
    }

    protected void OnDestroy()
    {
        Instance = null;
    }

    private void ToggleSounds(bool isEnabled)
    {
        // On a Unity AudioMixer, 0 dB is normal volume and -80 dB is effectively silent.
        if (isEnabled) mainMixer.SetFloat("EffectVolume", 0);
        else mainMixer.SetFloat("EffectVolume", -80);
    }

    public Action<int> ShowHealthProgressBar(int maxHealth)
    {
        // Only one bar can be active at a time; while one is active, callers get null and must
        // check for it.
        if (progressBarActivated)
            return null;

        SlideOutHealthProgressBar();

        // The closure captures maxHealth; for example, with 200 and healthRemain 50 it shows 0.25
        // and "25%".
        return healthRemain =>
        {
            // A zero maxHealth skips the ratio but still hides the bar at zero health.
            if (maxHealth != 0)
            {
                progressBarSlide.value = (float)healthRemain / maxHealth;
                healthPercentText.text = ((int)((float)healthRemain / maxHealth * 100f)).ToString() + "%";
            }
            // Hiding clears progressBarActivated, so the next ShowHealthProgressBar call succeeds.
            if (healthRemain <= 0)
                SlideAway();
        };
    }

    public void FixedUpdate()
    {
        // When several bosses are active, the last one in the list wins; the bar keeps its own z.
        for (int i = 0; i < objEnemyBosses.Count; i++)
        {
            if (objEnemyBosses[i].activeInHierarchy == true)
            {
                progressBar.transform.position = new Vector3(objEnemyBosses[i].transform.position.x, objEnemyBosses[i].transform.position.y, progressBar.transform.position.z);
            }
        }
    }

    private void SlideOutHealthProgressBar()
    {
        progressBarActivated = true;
        progressBar.SetActive(true);
        progressBarSlide.value = 1.0f;
    }

    private void SlideAway()
    {
        progressBar.SetActive(false);
        progressBarActivated = false;
    }

    public void PauseGame()
    {
        PauseManager.Instance.SetPause(true);
        pauseButton.SetActive(false);
        pausePanel.SetActive(true);
        fadeObject.SetActive(true);
        // The results table call is wrapped so that a failure there does not stop the pause.
        try
        {
            TableOfResults.Instance.PauseTimer();
        }catch
        {

        }
        // Muting only when sounds are enabled keeps resume from unmuting a disabled setting.
        if (GameSettings.IsSoundsEnabled())
        {
            mainMixer.SetFloat("EffectVolume", -80);
        }
    }

    public void ResumeGame()
    {
        PauseManager.Instance.SetPause(false);
        pauseButton.SetActive(true);
        pausePanel.SetActive(false);
        fadeObject.SetActive(false);
        try
        {
            TableOfResults.Instance.ResumeTimer();
        }catch
        {

        }
        if (GameSettings.IsSoundsEnabled())
        {
            mainMixer.SetFloat("EffectVolume", 0);
        }
    }

    public void RestartGame()
    {
        if (SpaceFlyController.instance)
            SpaceFlyController.instance._motionController.SetEnabled(false);

        // Restores the physics step to 0.02 seconds, Unity's default, and clears pause before the
        // scene switch; Time settings are global and survive scene loads.
        Time.fixedDeltaTime = 0.02f;
        PauseManager.Instance.SetPause(false);

        // Restarting also empties the results table and resets the chest type to basic.
        TableOfResults.Instance.ClearTable().SetChestType(SpaceMap.Chests.ChestType.Basic);
        SceneLoader.Instance.SwitchToScene(SceneLoader.Instance.GetCurrentScene());
    }

    public void ReturnToGalaxyMap()
    {
        if (SpaceFlyController.instance)
            SpaceFlyController.instance._motionController.SetEnabled(false);

        Time.fixedDeltaTime = 0.02f;
        PauseManager.Instance.SetPause(false);

        SceneLoader.Instance.SwitchToScene(Scenes.SpaceMapNew);
    }

    private void KeyListener_OnKeyPressed(KeyCode key)
    {
        // Escape switches between PauseGame and ResumeGame based on PauseManager's state.
        if (key == KeyCode.Escape)
        {
            if (!isGamePaused) {
                PauseGame();
            } else {
                ResumeGame();
            }
        }
    }
}
