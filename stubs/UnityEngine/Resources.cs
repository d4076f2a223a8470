// Stand-in for the Unity engine (UnityEngine): Resources, answering what EngineHost.RegisterResource registered.
using System.Collections.Generic;

namespace UnityEngine;

public static class Resources
{
    internal static readonly Dictionary<string, Object> map = new();

    public static Object Load(string path) => map.TryGetValue(path, out var o) && o ? o : null;
    public static T Load<T>(string path) where T : Object
    {
        var o = Load(path);
        if (o is T t) return t;
        if (o is GameObject g && typeof(Component).IsAssignableFrom(typeof(T))) return (T)(object)g.GetComponent(typeof(T));
        return null;
    }
}
