// Stand-in for the Unity engine (UnityEngine): Application, Debug and their enums. Nothing is written to the console.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine;

public enum LogType { Error, Assert, Warning, Log, Exception }
public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
// Unity's values; the scripts tell only Russian apart, so other languages give Unknown.
public enum SystemLanguage { Russian = 30, Unknown = 42 }

public static class Application
{
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static event LogCallback logMessageReceived;
    public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "UnityStandIn");
    /// <summary>
    /// Settable here and reachable by default; Unity's is read-only and reports the device's real
    /// connection.
    /// </summary>
    public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    public static SystemLanguage systemLanguage =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.Unknown;
    internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
}

public static class Debug
{
    public static void Log(object message, Object context = null) => Send(message, LogType.Log);
    public static void LogWarning(object message, Object context = null) => Send(message, LogType.Warning);
    public static void LogError(object message, Object context = null) => Send(message, LogType.Error);
    public static void LogException(Exception exception, Object context = null) =>
        Application.Raise(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
    static void Send(object message, LogType type) => Application.Raise(message?.ToString() ?? "Null", Environment.StackTrace, type);
}
