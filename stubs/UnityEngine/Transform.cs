// Stand-in for the Unity engine (UnityEngine): Transform hierarchy and RectTransform.
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component
{
    [SerializeField] Vector3 m_LocalPosition;
    [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
    [SerializeField] Vector3 m_LocalScale = Vector3.one;
    Transform parentT;
    internal readonly List<Transform> children = new();

    public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
    public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
    public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
    public Vector3 position
    {
        get => parentT is null ? m_LocalPosition : parentT.TransformPoint(m_LocalPosition);
        set => m_LocalPosition = parentT is null ? value : parentT.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => parentT is null ? m_LocalRotation : parentT.rotation * m_LocalRotation;
        set => m_LocalRotation = parentT is null ? value : Inv(parentT.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => parentT is null ? m_LocalScale : Vector3.Scale(parentT.lossyScale, m_LocalScale);

    public Transform parent => parentT;
    public Transform root => parentT is null ? this : parentT.root;
    /// <summary>
    /// An index out of range throws the list's ArgumentOutOfRangeException here. Unity throws a
    /// UnityException instead.
    /// </summary>
    public Transform GetChild(int index) => children[index];

    public Vector3 TransformPoint(Vector3 p)
    {
        var w = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
        return parentT is null ? w : parentT.TransformPoint(w);
    }
    public Vector3 InverseTransformPoint(Vector3 p)
    {
        if (!(parentT is null)) p = parentT.InverseTransformPoint(p);
        return Div(Inv(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
    }
    static Quaternion Inv(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
    static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays)
    {
        for (var t = p; !(t is null); t = t.parentT) if (ReferenceEquals(t, this)) return;
        var go = gameObject;
        bool was = go.activeInHierarchy;
        Vector3 pos = position, scale = lossyScale;
        Quaternion rot = rotation;
        Detach();
        parentT = p;
        p?.children.Add(this);
        if (worldPositionStays)
        {
            position = pos;
            rotation = rot;
            localScale = p is null ? scale : Div(scale, p.lossyScale);
        }
        if (was != go.activeInHierarchy) go.Propagate(!was);
    }
    internal void Detach()
    {
        parentT?.children.Remove(this);
        parentT = null;
    }
}

// Every GameObject's transform is one, so UI objects just work.
public class RectTransform : Transform { }
