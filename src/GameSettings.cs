/*
 * Stores each setting under its own PlayerPrefs key: switches as ints 1 and 0, read with default 1
 * so a never-saved switch is on, and volumes as floats clamped to 0..1 on write, default 1. Only
 * the sound switch raises an event, which AudioPlatformer uses to update its sources.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs. Sounds, music, vibration and the damage display are
/// on by default, volumes at 1.
/// </summary>
public static class GameSettings
{
    private const string SoundsKey = "Settings.Sounds";
    private const string SoundsVolKey = "Settings.SoundsVol";
    private const string MusicKey = "Settings.Music";
    private const string MusicVolKey = "Settings.MusicVol";
    private const string VibroKey = "Settings.Vibro";
    private const string DmgKey = "Settings.DmgDisplay";

    /// <summary>
    /// Raised by EnableSounds only when the setting changes.
    /// </summary>
    public static event Action<bool> OnSoundsEnabled;

    public static bool IsSoundsEnabled() => GetBool(SoundsKey);

    public static void EnableSounds(bool isEnabled)
    {
        if (IsSoundsEnabled() == isEnabled)
            return;
        SetBool(SoundsKey, isEnabled);
        OnSoundsEnabled?.Invoke(isEnabled);
    }

    public static float GetSoundsVol() => PlayerPrefs.GetFloat(SoundsVolKey, 1);
    /// <summary>
    /// SetSoundsVol(1.5f) stores 1 and SetSoundsVol(-0.2f) stores 0.
    /// </summary>
    public static void SetSoundsVol(float volume) => PlayerPrefs.SetFloat(SoundsVolKey, Mathf.Clamp01(volume));

    public static bool IsMusicEnabled() => GetBool(MusicKey);
    public static float GetMusicVol() => PlayerPrefs.GetFloat(MusicVolKey, 1);
    public static void SetMusicVol(float volume) => PlayerPrefs.SetFloat(MusicVolKey, Mathf.Clamp01(volume));

    public static bool IsVibroEnabled() => GetBool(VibroKey);
    public static void EnableVibro(bool isEnabled) => SetBool(VibroKey, isEnabled);

    public static bool IsDmgEnabled() => GetBool(DmgKey);
    public static void SetDmgEnableDisplay(bool isEnabled) => SetBool(DmgKey, isEnabled);

    /// <summary>
    /// Any stored int other than 1 reads as false; a missing key reads as true.
    /// </summary>
    private static bool GetBool(string key) => PlayerPrefs.GetInt(key, 1) == 1;
    private static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
}
