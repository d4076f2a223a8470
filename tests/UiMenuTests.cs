/*
 * Tests the pause menu, the restart and return flow, and the response dialog on an engine host
 * that steps frames and simulates key presses. The pause test checks time scale, panel visibility,
 * the results timer and the mixer volume together through one local check. The restart test counts
 * level builds through a registered scene callback. The dialog tests first register a prefab as a
 * resource, then find the single live dialog by type and read its private fields by reflection.
 */
using System.Linq;
using SpaceMap;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneBuilder;

public class UiMenuTests : EngineTest
{
    [Fact]
    public void PauseAndResumeByButtonsAndEscape()
    {
        SceneBuilder.Systems();
        var ui = SceneBuilder.UIController();
        var mixer = UiTestHelpers.Get<AudioMixer>(ui, "mainMixer");
        // The order matters: Check expects the first two objects active while paused and the third
        // active only while running.
        var panels = new[] { "pausePanel", "fadeObject", "pauseButton" }.Select(f => UiTestHelpers.Get<GameObject>(ui, f)).ToArray();
        void Check(bool paused)
        {
            // Paused maps to time scale 0 and running maps to 1, so both values are checked as one
            // tuple.
            Assert.Equal((paused ? 0 : 1, paused), (Time.timeScale, ui.isGamePaused));
            Assert.Equal(new[] { paused, paused, !paused }, panels.Select(p => p.activeSelf));
            Assert.Equal(paused, TableOfResults.Instance.IsTimerPaused);
            Assert.Equal(paused ? -80 : 0, UiTestHelpers.Db(mixer));
        }
        ui.PauseGame();
        Check(true);
        ui.ResumeGame();
        Check(false);
        EngineHost.PressKey(KeyCode.Escape);
        // A frame has to run before the simulated Escape press is handled, so the check comes
        // after it.
        EngineHost.Frame();
        Check(true);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        Check(false);
        // With sounds turned off, resuming leaves the effect volume at -80 dB instead of restoring
        // 0.
        GameSettings.EnableSounds(false);
        ui.PauseGame();
        ui.ResumeGame();
        Assert.Equal(-80, UiTestHelpers.Db(mixer));
    }

    [Fact]
    public void RestartClearsResultsAndReloadsTheLevelAndReturnLoadsTheMap()
    {
        int builds = 0;
        UIController ui = null;
        // The callback runs on every load of the scene, so builds counts loads and ui is rebound
        // to the newest controller.
        EngineHost.RegisterScene("LavaPlanet", () =>
        {
            builds++;
            ui = SceneBuilder.UIController();
        });
        SceneBuilder.Systems();
        SceneManager.LoadScene("LavaPlanet");
        EngineHost.Run(0.5f);
        var results = TableOfResults.Instance;
        results.AddUsedRocket(2);
        ui.PauseGame();
        // A non-default value here makes the restart's reset back to 0.02 visible.
        Time.fixedDeltaTime = 0.05f;
        ui.RestartGame();
        Assert.Equal((2, "LavaPlanet"), (builds, SceneManager.GetActiveScene().name));
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
        // The results object is the same instance after the reload, but its time, pause flag and
        // rocket count are reset.
        Assert.Same(results, TableOfResults.Instance);
        Assert.Equal((0f, false, 0), (results.LevelTime, results.IsTimerPaused, results.UsedRockets));
        ui.PauseGame();
        ui.ReturnToGalaxyMap();
        // Builds stays 2, which shows that returning to the map does not rebuild the level scene.
        Assert.Equal((2, "SpaceMapNew", 1f), (builds, SceneManager.GetActiveScene().name, Time.timeScale));
    }

    static void DialogPrefab()
    {
        // Builds the prefab with a cancel child and a text child wired into the dialog's private
        // fields, then registers it under the resource name used when showing a dialog.
        var prefab = EngineHost.CreatePrefab("ResponseMessage");
        Add<ResponseMessage>(prefab, "cancelButtonObj", Make("Cancel", prefab.transform),
            "messageText", Add<Text>(Make("Text", prefab.transform)));
        EngineHost.RegisterResource("ResponseMessageInstance", prefab);
    }

    static ResponseMessage Dialog(out string text, out bool hasCancel)
    {
        // Single throws when no dialog or more than one dialog exists, so this also checks that
        // exactly one is open.
        var dialog = Object.FindObjectsOfType<ResponseMessage>().Single();
        text = UiTestHelpers.Get<Text>(dialog, "messageText").text;
        hasCancel = UiTestHelpers.Get<GameObject>(dialog, "cancelButtonObj").activeSelf;
        return dialog;
    }

    [Fact]
    public void DialogShowsRussianTextRunsCallbacksAndCloses()
    {
        DialogPrefab();
        UiTestHelpers.Culture("ru-RU", () =>
        {
            int accepted = 0, cancelled = 0;
            ResponseMessage.Show(50, () => accepted++, () => cancelled++);
            var dialog = Dialog(out var text, out var hasCancel);
            Assert.Equal(("Использовать 50 кристаллов?", true), (text, hasCancel));
            dialog.OnAccept();
            // The closed dialog is only gone from the search after a frame has passed.
            EngineHost.Frame();
            Assert.Equal((1, 0), (accepted, cancelled));
            Assert.Empty(Object.FindObjectsOfType<ResponseMessage>());
            // Uses the string overload, and cancelling must run only the second callback.
            ResponseMessage.Show("?", () => accepted++, () => cancelled++);
            Dialog(out _, out _).OnCancel();
            EngineHost.Frame();
            Assert.Equal((1, 1), (accepted, cancelled));
            Assert.Empty(Object.FindObjectsOfType<ResponseMessage>());
        });
    }

    [Fact]
    public void NotEnoughCrystalsHasNoCancelButton()
    {
        DialogPrefab();
        UiTestHelpers.Culture("en-US", () =>
        {
            int accepted = 0;
            // The negative amount -30 is shown as 30 in the text, and this dialog hides the cancel
            // button.
            ResponseMessage.ShowNotEnoughCrystals(-30, () => accepted++);
            var dialog = Dialog(out var text, out var hasCancel);
            Assert.Equal(("Not enough crystals!\nGet even more 30", false), (text, hasCancel));
            dialog.OnAccept();
            EngineHost.Frame();
            Assert.Equal(1, accepted);
            Assert.Empty(Object.FindObjectsOfType<ResponseMessage>());
        });
    }
}
