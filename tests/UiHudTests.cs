/*
 * Checks the HUD pieces one at a time: the platformer health bar, the ScreanSmoothUI screen frame,
 * the boss progress bar of the UI controller and ProgressAction's hold-to-fill bar. Each test
 * builds just those objects, steps frames or seconds, and reads fill, colour, alpha, slider value
 * and callback counts, so the asserted timings and values describe the components' behaviour.
 */
using System.Collections.Generic;
using System.Linq;
using Platformer;
using Platformer.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneBuilder;

public class UiHudTests : EngineTest
{
    [Fact]
    public void HealthBarFillsFlashesWhenCriticalAndBreathes()
    {
        var bar = SceneBuilder.PlatformerUI().healthBarPlatformer;
        var image = bar.healthBarImage;
        EngineHost.Run(0.5f);
        // The bar fills from empty over about a second: near half at 0.5 s, and full with 100%
        // text by 1.1 s.
        Assert.InRange(image.fillAmount, 0.45f, 0.55f);
        EngineHost.Run(0.6f);
        Assert.Equal((1f, "100%"), (image.fillAmount, bar.healthAmount.text));
        bar.SetHealth(0.34f);
        Assert.Equal("34%", bar.healthAmount.text);
        var alphas = new HashSet<float>();
        for (int i = 0; i < 20; i++)
        {
            EngineHost.Frame();
            alphas.Add(image.color.a);
        }
        // At 34% the bar flashes: over 20 frames the alpha takes more than ten values between 0.5
        // and just under 1.
        Assert.True(alphas.Count > 10 && alphas.Min() >= 0.5f && alphas.Max() < 1);
        bar.SetHealth(0.5f);
        EngineHost.Frame();
        float alpha = image.color.a;
        EngineHost.Run(0.3f);
        // At 50% the flashing has stopped and the alpha holds still.
        Assert.Equal(alpha, image.color.a);
        var breathing = bar.GetComponent<AudioSource>();
        bar.PlayPlayerBreathingSound();
        Assert.True(breathing.isPlaying && breathing.loop);
        bar.StopPlayerBreathingSound();
        Assert.False(breathing.isPlaying);
    }

    static ScreanSmoothUI ScreenFrame(out Image image, out CanvasGroup group)
    {
        var go = Make("ScreenFrame");
        image = Add<Image>(Make("Frame", go.transform));
        group = Add<CanvasGroup>(image.gameObject);
        group.alpha = 0;
        var frame = Activate(Add<ScreanSmoothUI>(go, "screanSmoothImage", image));
        EngineHost.Frame();
        return frame;
    }

    [Fact]
    public void DamageFramePulsesAndFadesAtHalfASecond()
    {
        var frame = ScreenFrame(out var image, out var group);
        // The alpha starts at half the given strength, 0.8 to 0.4. It is 0.3 after 0.2 s and zero
        // by 0.7 s, leaving the image scaled to 1.3.
        frame.ShowDamageFrame(0.8f);
        Assert.Equal(new Color32(184, 75, 43, 255), (Color32)image.color);
        Assert.Equal(0.4f, group.alpha, 3);
        EngineHost.Run(0.2f);
        Assert.Equal(0.3f, group.alpha, 3);
        EngineHost.Run(0.5f);
        Assert.Equal(0f, group.alpha);
        Assert.Equal(1.3f, image.rectTransform.localScale.x, 3);
    }

    [Fact]
    public void PermanentAndCriticalFramesStayUntilHiddenOrHealed()
    {
        var frame = ScreenFrame(out var image, out var group);
        // The stunned frame holds at 0.8 until HideFrame, and the critical frame holds at the
        // given 0.6.
        frame.ShowStunnedPermanent();
        Assert.Equal(new Color32(223, 211, 115, 255), (Color32)image.color);
        EngineHost.Run(2);
        Assert.Equal(0.8f, group.alpha, 3);
        frame.HideFrame();
        EngineHost.Run(2);
        Assert.Equal(0f, group.alpha);
        frame.SetCriticalFrameEnable(true);
        frame.UpdateCriticalHealthFrame(0.6f);
        EngineHost.Run(2);
        Assert.Equal(0.6f, group.alpha, 3);
        // A heal flashes full alpha in the heal colour, and with health at 0.7 the frame then
        // fades out completely.
        frame.ShowHeal();
        frame.UpdateCriticalHealthFrame(0.7f);
        Assert.Equal(new Color32(88, 255, 103, 140), (Color32)image.color);
        Assert.Equal(1f, group.alpha);
        EngineHost.Run(2);
        Assert.Equal(0f, group.alpha);
    }

    [Fact]
    public void BossBarServesOneCallerShowsPercentAndFollowsTheLastActiveBoss()
    {
        var ui = SceneBuilder.UIController();
        var update = ui.ShowHealthProgressBar(120);
        Assert.True(ui.progressBar.activeSelf);
        // Only one caller at a time gets an updater; a second request while the bar is shown
        // returns null.
        Assert.Null(ui.ShowHealthProgressBar(50));
        update(37);
        // 37 of 120 is 0.3083, shown as 30%, so the percent text drops the fraction; an update to
        // 0 hides the bar.
        Assert.Equal(0.308f, ui.progressBarSlide.value, 3);
        Assert.Equal("30%", ui.healthPercentText.text);
        update(0);
        Assert.False(ui.progressBar.activeSelf);
        var noMax = ui.ShowHealthProgressBar(0);
        // With a maximum of 0 the slider shows full and the text 0%.
        noMax(5);
        Assert.Equal((1f, "0%"), (ui.progressBarSlide.value, ui.healthPercentText.text));
        noMax(0);
        Assert.False(ui.progressBar.activeSelf);

        var first = Activate(Make("Boss1", null, new Vector3(1, 2)).transform);
        var second = Activate(Make("Boss2", null, new Vector3(5, 6)).transform);
        ui.objEnemyBosses.AddRange(new[] { first.gameObject, second.gameObject, Make("Boss3", null, new Vector3(9, 9)) });
        // The bar moves to the last active boss in the list and keeps its own z of 3. Boss3 was
        // never passed to Activate and is passed over, and once Boss2 is switched off the bar
        // falls back to Boss1.
        ui.progressBar.transform.position = new Vector3(0, 0, 3);
        EngineHost.Frame(0.02f);
        Assert.Equal(new Vector3(5, 6, 3), ui.progressBar.transform.position);
        second.gameObject.SetActive(false);
        EngineHost.Frame(0.02f);
        Assert.Equal(new Vector3(1, 2, 3), ui.progressBar.transform.position);
    }

    static ProgressAction HoldAction(out Slider bar, out int[] done)
    {
        SceneBuilder.Systems();
        SceneBuilder.Player(Vector3.zero);
        var go = Make("Progress");
        bar = Add<Slider>(go);
        var action = Activate(Add<ProgressAction>(go));
        // The counter lives in an array because a lambda cannot capture an out parameter.
        var count = done = new int[1];
        action.OnDone += () => count[0]++;
        EngineHost.Frame();
        action.DownButton();
        EngineHost.Run(0.3f);
        return action;
    }

    [Fact]
    public void HoldFillsReleaseDrainsAndAFullBarFiresOnDoneOnce()
    {
        var action = HoldAction(out var bar, out var done);
        float held = bar.value;
        // Holding for 0.3 s fills to just under half; releasing for 0.3 s drains 0.2.
        Assert.InRange(held, 0.45f, 0.49f);
        action.UpButton();
        EngineHost.Run(0.3f);
        Assert.Equal(held - 0.2f, bar.value, 2);
        action.DownButton();
        EngineHost.Run(1);
        Assert.Equal((1f, 1), (bar.value, done[0]));
        // A death after completion does not fire OnDone again.
        PlayerController.CurrentPlayer.statsPlayer.KillSelf();
        Assert.Equal(1, done[0]);
    }

    [Fact]
    public void PlayersDeathFiresOnDoneOnce()
    {
        var action = HoldAction(out var bar, out var done);
        // A bar shown once and hidden again hears nothing of the death.
        var hidden = Make("Hidden");
        Add<Slider>(hidden);
        int heard = 0;
        Activate(Add<ProgressAction>(hidden)).OnDone += () => heard++;
        hidden.SetActive(false);
        PlayerController.CurrentPlayer.statsPlayer.KillSelf();
        // Death while holding fires OnDone once; a second later the bar is full but the count
        // stays at one.
        Assert.Equal((1, 0), (done[0], heard));
        EngineHost.Run(1);
        Assert.Equal((1f, 1), (bar.value, done[0]));
    }
}
