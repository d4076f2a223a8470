/*
 * Tests the log overlay, the FPS label, the button and toggle animations, the setting sliders and
 * the help message. Each test builds objects with SceneBuilder, steps the engine host and checks
 * labels, transforms, colours and stored settings. UiTestHelpers is also used by the menu tests
 * for reflection-based field reads, culture scoping and mixer reads. Stored settings and the
 * quality level persist between culture blocks within a test, and the later assertions depend on
 * that.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Platformer.UI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;
using static SceneBuilder;
using SliderType = Platformer.UI.UISettingsSlider.SettingSliderType;

// Reads a private field, runs code under a culture and reads the mixer's effect volume.
static class UiTestHelpers
{
    /// <summary>
    /// Throws a NullReferenceException when the field does not exist, because GetField then returns
    /// null, and throws an InvalidCastException when the field's type does not match T.
    /// </summary>
    public static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    public static void Culture(string name, Action body)
    {
        // Both cultures are saved so that the finally block restores them even when the body
        // throws.
        var (culture, uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(name);
        try
        {
            body();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = uiCulture;
        }
    }

    public static float Db(AudioMixer mixer)
    {
        // Reads the exposed EffectVolume parameter in decibels; the tests compare it with 0 for
        // full volume and -80 for muted.
        mixer.GetFloat("EffectVolume", out float value);
        return value;
    }
}

public class UiWidgetsTests : EngineTest
{
    [Fact]
    public void LogListsMessagesAndFirstStackLineOfAnException()
    {
        // Turning ignoreLog off lets warnings through, so all three kinds of entry appear.
        Activate(Add<MyLog>(Make("Log"), "ignoreLog", false));
        Debug.Log("hello");
        Debug.LogWarning("careful");
        try
        {
            throw new InvalidOperationException("boom");
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        EngineHost.Frame();
        var lines = EngineHost.Labels.Single().Split('\n');
        // The first element is empty because each entry starts with a newline; an exception entry
        // shows its type name and message.
        Assert.Equal(new[] { "", " [Log] : hello", " [Warning] : careful", " [Exception] : InvalidOperationException: boom" }, lines.Take(4));
        // Only the first stack-trace line is kept, so the label splits into exactly five lines.
        Assert.StartsWith("   at UiWidgetsTests.", lines[4]);
        Assert.Equal(5, lines.Length);
    }

    [Fact]
    public void LogDropsWarningsWhileIgnoringAndClearsOnThe22ndMessage()
    {
        // With default settings the warning is dropped and only the plain messages are listed.
        Activate(Add<MyLog>(Make("Log")));
        Debug.LogWarning("dropped");
        for (int i = 1; i <= 21; i++)
            Debug.Log("m" + i);
        EngineHost.Frame();
        // All 21 messages are still kept in order.
        Assert.Equal(string.Concat(Enumerable.Range(1, 21).Select(i => "\n [Log] : m" + i)), EngineHost.Labels.Single());
        Debug.Log("m22");
        EngineHost.Frame();
        // The 22nd message clears the earlier entries and becomes the only one.
        Assert.Equal("\n [Log] : m22", EngineHost.Labels.Single());
    }

    [Fact]
    public void FpsCounterShowsFramesPerSecondAfterASecond()
    {
        var text = Activate(Add<ShowFPS>(Make("Fps"))).GetComponent<Text>();
        EngineHost.Run(0.9f);
        // After 0.9 seconds the label is still empty because less than a second has passed.
        Assert.Equal("", text.text);
        EngineHost.Run(0.3f);
        Assert.Equal("60fps", text.text);
    }

    [Fact]
    public void ButtonAnimatesChildWithinASecondWhilePausedAndIgnoresClicksMeanwhile()
    {
        var go = Make("Button");
        var child = Make("Label", go.transform, new Vector3(4, 2)).transform;
        var button = Add<Button>(go);
        Add<UIButtonVersion3>(go);
        go.SetActive(true);
        EngineHost.Frame();
        // Game time is stopped, so the button animation has to run on unscaled time.
        Time.timeScale = 0;
        button.OnPointerClick(null);
        EngineHost.Run(0.25f, 0.125f);
        // This click comes while the first animation is still running and is ignored. Halfway
        // through, the child sits at zero with scale 1.2.
        button.OnPointerClick(null);
        EngineHost.Run(0.25f, 0.125f);
        Assert.Equal(Vector3.zero, child.localPosition);
        Assert.Equal(1.2f, child.localScale.x, 4);
        EngineHost.Run(0.5f, 0.125f);
        // After one second the child is back at (4, 2) with scale 1.
        Assert.Equal(new Vector3(4, 2), child.localPosition);
        Assert.Equal(1f, child.localScale.x, 4);
        EngineHost.Run(0.5f, 0.125f);
        Assert.Equal(new Vector3(4, 2), child.localPosition);
        // Once the animation has finished, a new click starts the animation again.
        button.OnPointerClick(null);
        EngineHost.Run(0.5f, 0.125f);
        Assert.Equal(Vector3.zero, child.localPosition);
    }

    static (Toggle, Image) ToggleWith<T>(bool isOn) where T : UIToggleVersion3
    {
        var go = Make("Toggle");
        Make("Knob", go.transform);
        // Sets the toggle's initial state directly through its serialized field before the
        // component is activated.
        var toggle = Add<Toggle>(go, "m_IsOn", isOn);
        var light = Add<Image>(Make("Light", go.transform));
        Add<T>(go, "lightImage", light);
        go.SetActive(true);
        return (toggle, light);
    }

    [Fact]
    public void ToggleLightFadesOutWhenOnAndInWhenOff()
    {
        var (toggle, light) = ToggleWith<UIToggleVersion3>(true);
        EngineHost.Run(0.6f);
        // A toggle that is on fades its light out to alpha 0, and a toggle that is off fades it
        // back in to alpha 1.
        Assert.Equal(0f, light.color.a, 3);
        toggle.OnPointerClick(null);
        EngineHost.Run(0.6f);
        Assert.Equal(1f, light.color.a, 3);
        toggle.OnPointerClick(null);
        EngineHost.Run(0.6f);
        Assert.Equal(0f, light.color.a, 3);
    }

    [Fact]
    public void DamageToggleShowsTheInverseAndStoresAClickInverted()
    {
        // The damage toggle shows the inverse of the stored setting: a stored false displays as
        // on, and a click stores true.
        GameSettings.SetDmgEnableDisplay(false);
        var (toggle, light) = ToggleWith<UISettingsDmgDisplay>(false);
        EngineHost.Run(0.6f);
        Assert.True(toggle.isOn);
        Assert.False(GameSettings.IsDmgEnabled());
        Assert.Equal(0f, light.color.a, 3);
        toggle.OnPointerClick(null);
        Assert.True(GameSettings.IsDmgEnabled());
    }

    static UISettingsSlider SettingSlider(SliderType type, out Text label, float max = 1)
    {
        var go = Make(type.ToString());
        // Whole-number steps are used only when max is above 1, as for the three-level quality
        // slider.
        Add<Slider>(go, "m_MaxValue", max, "m_WholeNumbers", max > 1);
        label = Add<Text>(Make("Value", go.transform));
        return Activate(Add<UISettingsSlider>(go, "currType", type, "valueText", label));
    }

    [Fact]
    public void VolumeSliderShowsPercentSavesOnReleaseAndZeroMutes()
    {
        // The empty name selects the invariant culture, so the percent labels do not depend on the
        // machine's culture.
        UiTestHelpers.Culture("", () =>
        {
            GameSettings.SetSoundsVol(0.75f);
            GameSettings.SetMusicVol(0.25f);
            var mixer = UiTestHelpers.Get<AudioMixer>(SceneBuilder.UIController(), "mainMixer");
            // The voice slider shows the stored music volume: 0.25 is shown as "25 %".
            SettingSlider(SliderType.VoiceVolume, out var voice);
            Assert.Equal("25 %", voice.text);
            var effect = SettingSlider(SliderType.EffectVolume, out var label);
            var slider = effect.GetComponent<Slider>();
            Assert.Equal("75 %", label.text);
            slider.value = 0.5f;
            Assert.Equal("50 %", label.text);
            // Moving the slider only updates the label; the volume is saved when the pointer is
            // released.
            Assert.Equal(0.75f, GameSettings.GetSoundsVol());
            effect.OnPointerUp(null);
            // Releasing the effect slider writes 0.5 to both the sound and the music volume.
            Assert.Equal((0.5f, 0.5f), (GameSettings.GetSoundsVol(), GameSettings.GetMusicVol()));
            Assert.Equal(0, UiTestHelpers.Db(mixer));
            // A value of zero disables sounds and mutes the mixer at -80 dB.
            slider.value = 0;
            effect.OnPointerUp(null);
            Assert.False(GameSettings.IsSoundsEnabled());
            Assert.Equal(-80, UiTestHelpers.Db(mixer));
            GameSettings.SetSoundsVol(0.9f);
            effect.gameObject.SetActive(false);
            effect.gameObject.SetActive(true);
            // After reactivation the label reads 0 % even though the stored volume is 0.9, because
            // sounds are still disabled.
            Assert.Equal("0 %", label.text);
        });
    }

    [Fact]
    public void QualityAndSwitchSlidersLabelInBothLanguagesAndSaveOnRelease()
    {
        UiTestHelpers.Culture("en-US", () =>
        {
            var quality = SettingSlider(SliderType.GraphicQuality, out var label, 2);
            Assert.Equal("High", label.text);
            quality.GetComponent<Slider>().value = 0;
            Assert.Equal("Low", label.text);
            // The quality level changes only on pointer release, not while the value moves.
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            quality.OnPointerUp(null);
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            var vibration = SettingSlider(SliderType.Vibration, out var onOff);
            Assert.Equal("On", onOff.text);
            vibration.GetComponent<Slider>().value = 0;
            vibration.OnPointerUp(null);
            Assert.Equal("Off", onOff.text);
            Assert.False(GameSettings.IsVibroEnabled());
            var damage = SettingSlider(SliderType.DmgVisualization, out _);
            damage.GetComponent<Slider>().value = 0;
            damage.OnPointerUp(null);
            Assert.False(GameSettings.IsDmgEnabled());
        });
        UiTestHelpers.Culture("ru-RU", () =>
        {
            var quality = SettingSlider(SliderType.GraphicQuality, out var label, 2);
            // The quality level set to 0 in the English block carries over, so the new slider
            // starts at the lowest label.
            Assert.Equal("Низ.", label.text);
            quality.GetComponent<Slider>().value = 1;
            Assert.Equal("Сред.", label.text);
            quality.GetComponent<Slider>().value = 2;
            Assert.Equal("Выс.", label.text);
            SettingSlider(SliderType.Vibration, out var onOff);
            // Vibration was disabled in the English block, so it shows off until it is re-enabled
            // below.
            Assert.Equal("Выкл.", onOff.text);
            GameSettings.EnableVibro(true);
            SettingSlider(SliderType.Vibration, out onOff);
            Assert.Equal("Вкл.", onOff.text);
        });
    }

    [Fact]
    public void HelpMessageHidesAtOnceWithTweensStoppedAndDefaultsBack()
    {
        var go = Make("Help");
        var form = Add<Image>(Make("Form", go.transform, new Vector3(0, -3)));
        var help = Activate(Add<UIHelpMessage>(go, "formImage", form, "messageImage", Add<Image>(Make("Message", form.transform))));
        // Three tweens start here. If they kept running, they would leave the form at (0, 5) with
        // scale 2 and alpha 0, so the default values checked afterwards show the tweens were
        // stopped.
        form.rectTransform.DOLocalMove(new Vector3(0, 5), 1);
        form.rectTransform.DOScale(2, 1);
        form.DOFade(0, 1);
        EngineHost.Run(0.3f);
        help.InstantlyHideMessage();
        EngineHost.Run(1);
        Assert.False(form.gameObject.activeSelf);
        // The form returns to zero rather than to its starting position (0, -3).
        Assert.Equal(Vector3.zero, form.rectTransform.localPosition);
        Assert.Equal(Vector3.one, form.rectTransform.localScale);
        Assert.Equal(Color.white, form.color);
    }
}
