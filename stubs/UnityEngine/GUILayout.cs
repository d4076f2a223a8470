// Stand-in for the Unity engine (UnityEngine): GUILayout.Label, kept in EngineHost.Labels for this frame.
namespace UnityEngine;

public static class GUILayout
{
    public static void Label(string text) => EngineHost.Labels.Add(text ?? "");
}
