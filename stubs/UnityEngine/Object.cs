// Stand-in for the Unity engine (UnityEngine): Object (null rules, Destroy, Instantiate with serialized-field copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class Object
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static int lastId;
    static readonly Dictionary<Type, FieldInfo[]> fieldCache = new();
    int id = ++lastId;
    internal bool destroyed;

    public virtual string name { get; set; } = "";
    public int GetInstanceID() => id;
    public override string ToString() => name + " (" + GetType().FullName + ")";
    public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
    public override int GetHashCode() => id;

    // Unity's null rules: a destroyed object equals null and is false.
    public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
    public static bool operator ==(Object a, Object b) => a is null ? b is null || b.destroyed : b is null ? a.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    // Done at the end of the frame once t seconds of scaled time have passed.
    public static void Destroy(Object obj, float t = 0f)
    {
        if (!(obj is null)) EngineHost.destroyQueue.Add((obj, Time.time + Math.Max(0f, t)));
    }
    internal virtual void DestroyNow() => destroyed = true;

    public static void DontDestroyOnLoad(Object target)
    {
        var go = target as GameObject ?? (target as Component)?.gameObject;
        if (!(go is null)) go.transform.root.gameObject.keep = true;
    }

    public static T[] FindObjectsOfType<T>() => GameObject.all.ToArray().Where(g => g.activeInHierarchy)
        .SelectMany(g => g.components.Cast<object>().Prepend(g)).OfType<T>().ToArray();

    /// <summary>
    /// Only a GameObject or a Component can be cloned here; any other Object fails the cast in
    /// Clone, whereas Unity's Instantiate also copies assets such as ScriptableObjects.
    /// </summary>
    public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

    static Object Clone(Object original, Transform parent)
    {
        var src = original as GameObject ?? ((Component)original).gameObject;
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        var root = CloneTree(src, map, true);
        foreach (var pair in map.ToArray()) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
        root.name = src.name + "(Clone)";
        if (!(parent is null)) root.transform.SetParent(parent, false);
        root.SetActive(src.activeSelf);
        return map[original];
    }

    // Fresh components (constructors run), built inactive so that no message comes before the fields are copied.
    static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, bool isRoot)
    {
        var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer, self = !isRoot && src.self };
        map[src] = dst;
        map[src.transform] = dst.transform;
        foreach (var c in src.components.Where(c => !(c is Transform)))
        {
            var n = (Component)Activator.CreateInstance(c.GetType(), true);
            n.go = dst;
            dst.components.Add(n);
            map[c] = n;
        }
        foreach (var child in src.transform.children) CloneTree(child.gameObject, map, false).transform.SetParent(dst.transform, false);
        return dst;
    }

    // Fields Unity's serializer keeps: public or [SerializeField], not [NonSerialized], of a serializable type.
    internal static FieldInfo[] SerializedFields(Type type)
    {
        if (fieldCache.TryGetValue(type, out var cached)) return cached;
        var list = new List<FieldInfo>();
        for (var t = type; t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            list.AddRange(t.GetFields(All).Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType)));
        return fieldCache[type] = list.ToArray();
    }

    /// <summary>
    /// Broader than Unity in two cases: any value type passes, where Unity needs [Serializable] on
    /// a custom struct, and an array or List whose elements are themselves arrays or Lists passes,
    /// which Unity does not serialize.
    /// </summary>
    static bool Serializable(Type t) => t.IsArray ? t.GetArrayRank() == 1 && Serializable(t.GetElementType())
        : t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0])
        : t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);

    internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
    {
        foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
    }

    // References into the cloned tree point at the clones; arrays, lists and [Serializable] classes are copied.
    static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
    {
        switch (v)
        {
            case null: return null;
            case Object o: return map != null && map.TryGetValue(o, out var r) ? r : o;
            case string _: return v;
            case Array a:
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return na;
            case IList l:
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) nl.Add(CopyValue(x, map, depth));
                return nl;
        }
        var t = v.GetType();
        if (t.IsValueType || depth > 8) return t.IsValueType ? v : null;
        var n = t.GetConstructor(All & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        CopyFields(v, n, map, depth + 1);
        return n;
    }

    // As Unity's serializer leaves a new component: null arrays, lists and strings become empty.
    internal static void FillEmpty(object target)
    {
        foreach (var f in SerializedFields(target.GetType()))
        {
            var t = f.FieldType;
            if (f.GetValue(target) == null && (t == typeof(string) || t.IsArray || t.IsGenericType))
                f.SetValue(target, t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
        }
    }
}
