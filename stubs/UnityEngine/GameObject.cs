// Stand-in for the Unity engine (UnityEngine): GameObject, activation and component lookup.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal static readonly List<GameObject> all = new();
    internal readonly List<Component> components = new();
    internal bool self = true, asset, keep;

    public string tag { get; set; } = "Untagged";
    public int layer { get; set; }
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = new RectTransform { go = this };
        components.Add(transform);
        all.Add(this);
    }

    public bool activeSelf => self;
    // Prefabs (assets) are never active in the hierarchy, so they get no messages.
    public bool activeInHierarchy => self && !destroyed && (transform.parent is null ? !asset : transform.parent.gameObject.activeInHierarchy);
    bool ActiveTree => self && (transform.parent is null || transform.parent.gameObject.ActiveTree);
    public bool CompareTag(string tag) => this.tag == tag;

    public void SetActive(bool value)
    {
        if (self == value) return;
        bool was = activeInHierarchy;
        self = value;
        if (was != activeInHierarchy) Propagate(!was);
    }

    // Awake/OnEnable or OnDisable through the subtree whose activeInHierarchy just changed.
    internal void Propagate(bool on)
    {
        foreach (var m in components.OfType<MonoBehaviour>().ToArray())
            if (!m.destroyed && activeInHierarchy == on) { if (on) m.Activate(); else m.Deactivate(); }
        foreach (var ch in transform.children.ToArray())
            if (ch.gameObject.self && ch.gameObject.activeInHierarchy == on) ch.gameObject.Propagate(on);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        if (typeof(Transform).IsAssignableFrom(type)) return transform;
        if (type.IsDefined(typeof(DisallowMultipleComponent), true) && !(GetComponent(type) is null)) return null;
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                if (t != null && !t.IsAbstract && GetComponent(t) is null) AddComponent(t);
        var c = (Component)Activator.CreateInstance(type, true);
        c.go = this;
        FillEmpty(c);
        components.Add(c);
        if (c is MonoBehaviour m && activeInHierarchy) m.Activate();
        return c;
    }

    public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
    IEnumerable<GameObject> Tree(bool includeInactive) => includeInactive || ActiveTree
        ? transform.children.SelectMany(c => c.gameObject.Tree(includeInactive)).Prepend(this) : Enumerable.Empty<GameObject>();
    public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
    public T[] GetComponentsInParent<T>(bool includeInactive = false)
    {
        var list = new List<T>();
        for (var t = transform; !(t is null); t = t.parent)
            if (includeInactive || t.gameObject.ActiveTree) list.AddRange(t.gameObject.GetComponents<T>());
        return list.ToArray();
    }

    // Calls the method on every MonoBehaviour (private too; with the value if it takes one parameter).
    public void SendMessage(string methodName, object value = null)
    {
        foreach (var m in components.OfType<MonoBehaviour>().ToArray()) if (!m.destroyed) Msg.Send(m, methodName, value, true);
    }

    internal override void DestroyNow()
    {
        if (destroyed) return;
        // OnDisable through the whole tree while all of it is still alive, as Unity.
        foreach (var m in GetComponentsInChildren<MonoBehaviour>()) m.Deactivate();
        transform.Detach();
        Kill();
    }
    void Kill()
    {
        foreach (var ch in transform.children.ToArray()) ch.gameObject.Kill();
        foreach (var c in components.ToArray()) c.Kill();
        destroyed = true;
        all.Remove(this);
    }
}
