// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in an XML file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine;

public static class PlayerPrefs
{
    static Dictionary<string, object> prefs;
    static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml");
    static Dictionary<string, object> P => prefs ??= Read();

    internal static void Reload() => prefs = null;

    static Dictionary<string, object> Read()
    {
        var d = new Dictionary<string, object>();
        if (!File.Exists(FilePath)) return d;
        foreach (var e in XElement.Load(FilePath).Elements())
        {
            string k = (string)e.Attribute("k"), v = (string)e.Attribute("v");
            d[k] = e.Name.LocalName == "i" ? (object)int.Parse(v, CultureInfo.InvariantCulture) : float.Parse(v, CultureInfo.InvariantCulture);
        }
        return d;
    }

    public static void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        new XElement("prefs", P.Select(p => new XElement(p.Value is int ? "i" : "f",
            new XAttribute("k", p.Key), new XAttribute("v", System.Convert.ToString(p.Value, CultureInfo.InvariantCulture))))).Save(FilePath);
    }

    /// <summary>
    /// Every set writes the file at once, whereas Unity keeps changes in memory until Save or a
    /// normal quit.
    /// </summary>
    static void Set(string key, object value)
    {
        P[key] = value;
        Save();
    }
    public static void SetInt(string key, int value) => Set(key, value);
    public static void SetFloat(string key, float value) => Set(key, value);
    public static int GetInt(string key, int defaultValue = 0) => P.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0f) => P.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
}
