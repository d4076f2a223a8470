using System.Collections.Generic;

/// <summary>
/// English and Russian texts of the keys the game uses; an unknown key comes back as it is.
/// </summary>
public static class LocalizationManager
{
    private static readonly Dictionary<string, string[]> texts = new Dictionary<string, string[]>
    {
        { "push_openchest", new[] { "Your chest can be opened now!", "Сундук можно открыть!" } },
        { "stg_on", new[] { "On", "Вкл." } },
        { "stg_off", new[] { "Off", "Выкл." } },
    };

    public static string GetString(string key)
    {
        return texts.TryGetValue(key, out var text) ? text[(int)Languages.GetOverrideLanguage()] : key;
    }
}
