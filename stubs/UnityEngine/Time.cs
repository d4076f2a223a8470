// Stand-in for the Unity engine (UnityEngine): Time, advanced by EngineHost.Frame.
using System;

namespace UnityEngine;

public static class Time
{
    static float scale = 1f;
    internal static double now, fixedNow, unscaledNow;
    internal static float frameDelta, unscaledDelta;
    internal static bool inFixed;

    // During fixed steps time and deltaTime are those of the step, as Unity.
    public static float time => (float)(inFixed ? fixedNow : now);
    public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
    public static float unscaledDeltaTime => unscaledDelta;
    public static float unscaledTime => (float)unscaledNow;
    public static int frameCount { get; internal set; }

    internal static void Reset()
    {
        scale = 1f;
        now = fixedNow = unscaledNow = 0;
        frameDelta = unscaledDelta = 0;
        fixedDeltaTime = 0.02f;
        frameCount = 0;
        inFixed = false;
    }
}
