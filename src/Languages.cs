using UnityEngine;

/// <summary>
/// The game speaks Russian under a Russian system language, English otherwise.
/// </summary>
public static class Languages
{
    public enum Language { English, Russian }

    public static Language GetLanguage() =>
        Application.systemLanguage == SystemLanguage.Russian ? Language.Russian : Language.English;

    /// <summary>
    /// No language can be chosen in the game, so this is the system's.
    /// </summary>
    public static Language GetOverrideLanguage() => GetLanguage();
}
