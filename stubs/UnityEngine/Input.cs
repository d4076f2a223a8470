// Stand-in for the Unity engine (UnityEngine): Input and KeyCode, fed by EngineHost.PressKey and SetMouse.
using System.Collections.Generic;

namespace UnityEngine;

public static class Input
{
    static readonly HashSet<KeyCode> next = new(), down = new();
    static bool held, wasHeld, mouseDown, mouseUp;

    public static Vector3 mousePosition { get; private set; }
    public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 ? mouseDown : down.Contains(key);
    public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    public static bool GetMouseButton(int button) => button == 0 && held;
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
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2
}
