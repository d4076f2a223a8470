// Stand-in for the analytics service: keeps each event in Events and logs it. Nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public enum AnalyticsEvents { Custom }

public static class AnalyticsManager
{
    static readonly List<(AnalyticsEvents type, string text)> events = new List<(AnalyticsEvents, string)>();

    static AnalyticsManager() => EngineHost.Cleared += events.Clear;

    public static IReadOnlyList<(AnalyticsEvents type, string text)> Events => events;

    public static void LogEvent(AnalyticsEvents type, string text)
    {
        events.Add((type, text));
        Debug.Log("Analytics " + type + ": " + text);
    }
}
