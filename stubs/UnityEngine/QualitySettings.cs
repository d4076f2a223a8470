// Stand-in for the Unity engine (UnityEngine): QualitySettings with the levels Low, Medium, High.
using System;

namespace UnityEngine;

public static class QualitySettings
{
    static int level = 2;
    public static int GetQualityLevel() => level;
    public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Math.Clamp(index, 0, 2);
    internal static void Reset() => level = 2;
}
