// Stand-in for the Unity engine (UnityEngine): Input and KeyCode, fed by EngineHost.PressKey and SetMouse.
using System.Collections.Generic;

namespace UnityEngine;

public static class Input
{
    static readonly HashSet<KeyCode> next = new(), down = new();
    static bool held, wasHeld, mouseDown, mouseUp;

    public static Vector3 mousePosition { get; private set; }
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

    internal static void Press(KeyCode key) => next.Add(key);
    internal static void SetMouse(Vector2 position, bool isHeld)
    {
        mousePosition = position;
        held = isHeld;
    }
    // Edges of this frame: keys pressed since the last frame, mouse button changes.
    internal static void NewFrame()
    {
        down.Clear();
        down.UnionWith(next);
        next.Clear();
        mouseDown = held && !wasHeld;
        mouseUp = !held && wasHeld;
        wasHeld = held;
    }
    internal static void Reset()
    {
        next.Clear();
        down.Clear();
        held = wasHeld = mouseDown = mouseUp = false;
        mousePosition = default;
    }
}

public enum KeyCode
{
    Escape = 27
}
