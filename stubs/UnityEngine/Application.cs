// Stand-in for the Unity engine (UnityEngine): Application, Debug and their enums. Nothing is written to the console.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine;

public enum LogType { Error, Assert, Warning, Log, Exception }
public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
// Unity's values; languages the stand-in doesn't know give Unknown.
public enum SystemLanguage
{
    Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Polish = 27,
    Portuguese = 28, Russian = 30, Spanish = 34, Turkish = 37, Ukrainian = 38, Unknown = 42
}

public static class Application
{
    public delegate void LogCallback(string condition, string stackTrace, LogType type);
    static readonly string[] codes = "zh en fr de it ja ko pl pt ru es tr uk".Split(' ');

    public static event LogCallback logMessageReceived;
    public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "UnityStandIn");
    public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    public static SystemLanguage systemLanguage
    {
        get
        {
            int i = Array.IndexOf(codes, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            return i < 0 ? SystemLanguage.Unknown : Enum.GetValues<SystemLanguage>()[i];
        }
    }
    public static void Quit() => EngineHost.Quit();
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
