// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour, ScriptableObject, messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Component : Object
{
    internal GameObject go;

    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public string tag => go.tag;
    public bool CompareTag(string tag) => go.tag == tag;
    public T GetComponent<T>() => go.GetComponent<T>();
    public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
    public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);

    internal override void DestroyNow()
    {
        if (destroyed || this is Transform) return;
        Kill();
        go.components.Remove(this);
    }
    // Ends the component (alone, or with its object).
    internal virtual void Kill() => destroyed = true;
}

public class Behaviour : Component
{
    [SerializeField] bool m_Enabled = true;

    public bool enabled
    {
        get => m_Enabled;
        set
        {
            if (m_Enabled == value) return;
            m_Enabled = value;
            OnEnabledChanged();
        }
    }
    internal virtual void OnEnabledChanged() { }
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started, notified;

    // OnEnable/OnDisable once per change of "awake, enabled and active".
    void Notify(bool on)
    {
        if (notified == on) return;
        notified = on;
        Msg.Send(this, on ? "OnEnable" : "OnDisable");
    }
    internal override void OnEnabledChanged() => Notify(enabled && awoken && go.activeInHierarchy);
    internal void Activate()
    {
        if (!awoken) { awoken = true; Msg.Send(this, "Awake"); }
        if (!destroyed) Notify(enabled && go.activeInHierarchy);
    }
    internal void Deactivate()
    {
        Notify(false);
        StopAllCoroutines();
    }
    internal override void Kill()
    {
        Notify(false);
        if (awoken) Msg.Send(this, "OnDestroy");
        StopAllCoroutines();
        CancelInvoke();
        base.Kill();
    }

    public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);
    public Coroutine StartCoroutine(string methodName, object value = null)
    {
        var m = Msg.Find(GetType(), methodName, value != null);
        if (m != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            return Coroutine.Start(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
        Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
        return null;
    }
    // By name: only the coroutines started by that name, as Unity.
    public void StopCoroutine(string methodName) => Coroutine.Stop(this, c => c.methodName == methodName);
    public void StopAllCoroutines() => Coroutine.Stop(this, c => true);

    // Invokes run on scaled time, also while disabled or inactive, until destroyed.
    public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
        Invoker.list.Add(new Invoker { owner = this, name = methodName, time = Time.time + time, repeat = repeatRate });
    public void CancelInvoke() => CancelInvoke(null);
    public void CancelInvoke(string methodName) => Invoker.list.RemoveAll(e => e.Is(this, methodName));
    public bool IsInvoking(string methodName) => Invoker.list.Exists(e => e.Is(this, methodName));
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    public static ScriptableObject CreateInstance(Type type)
    {
        var s = (ScriptableObject)Activator.CreateInstance(type, true);
        FillEmpty(s);
        Msg.Send(s, "Awake");
        Msg.Send(s, "OnEnable");
        return s;
    }
    internal override void DestroyNow()
    {
        if (destroyed) return;
        Msg.Send(this, "OnDisable");
        Msg.Send(this, "OnDestroy");
        destroyed = true;
    }
}

public class StateMachineBehaviour : ScriptableObject
{
    public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
}

// Messages by name through reflection (private too), looked up from the most derived class upwards.
internal static class Msg
{
    static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new();

    internal static MethodInfo Find(Type type, string name, bool withArg)
    {
        if (cache.TryGetValue((type, name, withArg), out var m)) return m;
        for (var t = type; m == null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != null; t = t.BaseType)
            m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1)
                .OrderBy(x => x.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
        return cache[(type, name, withArg)] = m;
    }

    internal static void Send(object target, string name, object arg = null, bool withArg = false)
    {
        var m = Find(target.GetType(), name, withArg);
        if (m != null) Call(target, m, arg);
    }

    // Script exceptions are caught and logged; a message returning IEnumerator runs as a coroutine.
    internal static void Call(object target, MethodInfo m, object arg)
    {
        try
        {
            if (m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null) is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
        }
        catch (TargetInvocationException ex) { EngineHost.LogCaught(ex.InnerException); }
        catch (ArgumentException ex) { EngineHost.LogCaught(ex); }
    }
}

internal class Invoker
{
    internal static readonly List<Invoker> list = new();
    internal MonoBehaviour owner;
    internal string name;
    internal float time, repeat;

    internal bool Is(MonoBehaviour o, string n) => ReferenceEquals(owner, o) && (n == null || name == n);

    internal static void Run()
    {
        foreach (var e in list.OrderBy(e => e.time).ToArray())
        {
            if (e.time > Time.time || !list.Contains(e)) continue;
            if (e.repeat > 0) e.time += e.repeat; else list.Remove(e);
            var m = Msg.Find(e.owner.GetType(), e.name, false);
            if (m != null) Msg.Call(e.owner, m, null);
            else Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
        }
    }
}
