// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes by name, loaded at the end of the frame.
using System;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode { Single }

public struct Scene
{
    public string name { get; internal set; }
}

public static class SceneManager
{
    static Scene active = new Scene { name = "" };
    static string pending;

    public static event Action<Scene, LoadSceneMode> sceneLoaded;
    public static Scene GetActiveScene() => active;

    public static void LoadScene(string sceneName)
    {
        pending = sceneName;
        if (!EngineHost.InFrame) LoadPending();
    }

    // Ends the old scene's objects but DontDestroyOnLoad ones and assets, builds the new one, raises sceneLoaded.
    internal static void LoadPending()
    {
        if (pending == null) return;
        active = new Scene { name = pending };
        pending = null;
        foreach (var go in GameObject.all.ToArray())
            if (!go.asset && !go.keep && go.transform.parent is null) go.DestroyNow();
        if (EngineHost.scenes.TryGetValue(active.name, out var build)) Guard(build);
        foreach (Action<Scene, LoadSceneMode> h in sceneLoaded?.GetInvocationList() ?? new Delegate[0]) Guard(() => h(active, LoadSceneMode.Single));
    }

    static void Guard(Action a)
    {
        try { a(); }
        catch (Exception e) { EngineHost.LogCaught(e); }
    }

    internal static void Reset()
    {
        active = new Scene { name = "" };
        pending = null;
    }
}
