// Stand-in for the Unity engine (UnityEngine): plain 2D physics (axis-aligned shapes, no solver).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public enum ForceMode2D { Force = 0, Impulse = 1 }

[Serializable]
public struct LayerMask
{
    [SerializeField] private int m_Mask;

    public int value => m_Mask;
    public static implicit operator int(LayerMask mask) => mask.m_Mask;
    public static implicit operator LayerMask(int value) => new LayerMask { m_Mask = value };
}

// A collider's world shape: an axis-aligned box (centre, half size) or a circle.
internal struct Shape2D
{
    public Vector2 c, h;
    public float r;
    public bool circle;
    public static Shape2D Box(Vector2 c, Vector2 size) => new Shape2D { c = c, h = size * 0.5f };
    public static Shape2D Circle(Vector2 c, float r) => new Shape2D { c = c, r = r, circle = true };
}

public abstract class Collider2D : Behaviour
{
    [SerializeField] private bool m_IsTrigger;
    [SerializeField] private Vector2 m_Offset;

    public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
    public Vector2 offset { get => m_Offset; set => m_Offset = value; }
    public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

    internal abstract Shape2D Shape();
    internal Vector2 Centre => transform.TransformPoint(m_Offset);
    internal Vector2 AbsScale { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }
}

public class BoxCollider2D : Collider2D
{
    [SerializeField] private Vector2 m_Size = Vector2.one;
    public Vector2 size { get => m_Size; set => m_Size = value; }
    /// <summary>
    /// The box ignores the object's rotation, while a Unity BoxCollider2D turns with its transform.
    /// </summary>
    internal override Shape2D Shape() => Shape2D.Box(Centre, Vector2.Scale(m_Size, AbsScale));
}

public class CircleCollider2D : Collider2D
{
    [SerializeField] private float m_Radius = 0.5f;
    internal override Shape2D Shape() { Vector2 s = AbsScale; return Shape2D.Circle(Centre, m_Radius * Math.Max(s.x, s.y)); }
}

public class PolygonCollider2D : Collider2D
{
    [SerializeField] private Vector2[] m_Points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

    // The box around the points.
    internal override Shape2D Shape()
    {
        if (m_Points.Length == 0) return Shape2D.Box(Centre, Vector2.zero);
        Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = -min;
        foreach (var p in m_Points)
        {
            Vector2 w = transform.TransformPoint(p + offset);
            min = new Vector2(Math.Min(min.x, w.x), Math.Min(min.y, w.y));
            max = new Vector2(Math.Max(max.x, w.x), Math.Max(max.y, w.y));
        }
        return Shape2D.Box((min + max) * 0.5f, max - min);
    }
}

public class Rigidbody2D : Component
{
    [SerializeField] private float m_Mass = 1;
    [SerializeField] private bool m_IsKinematic;
    private Vector2? movePosition;
    private float? moveRotation;

    public Vector2 velocity { get; set; }
    public float mass => m_Mass;
    public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }

    public Vector2 position
    {
        get { return transform.position; }
        set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
    }

    public float rotation
    {
        get { return transform.eulerAngles.z; }
        set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
    }

    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
    {
        if (m_IsKinematic || m_Mass <= 0) return;
        velocity += force / m_Mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
    }

    public void MovePosition(Vector2 position) { movePosition = position; }
    public void MoveRotation(float angle) { moveRotation = angle; }

    /// <summary>
    /// Only moves the body: no gravity, drag or contact response ever changes velocity, unlike a
    /// dynamic Unity body, which falls under gravity and is pushed out of other colliders.
    /// </summary>
    internal void Step(float dt)
    {
        if (movePosition.HasValue) position = movePosition.Value;
        else if (velocity != Vector2.zero) position += velocity * dt;
        if (moveRotation.HasValue) rotation = moveRotation.Value;
        movePosition = null;
        moveRotation = null;
    }
}

public struct RaycastHit2D
{
    public Collider2D collider { get; internal set; }
    public Vector2 point { get; set; }
    public Transform transform => collider != null ? collider.transform : null;
    public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
}

public class Collision2D
{
    public Collision2D(Collider2D collider)
    {
        this.collider = collider;
        rigidbody = collider != null ? collider.attachedRigidbody : null;
    }

    // collider/rigidbody/gameObject: the other object.
    public Collider2D collider { get; }
    public Rigidbody2D rigidbody { get; }
    public GameObject gameObject => collider != null ? collider.gameObject : null;
}

public static class Physics2D
{
    sealed class PairComparer : IEqualityComparer<(Collider2D a, Collider2D b)>
    {
        public bool Equals((Collider2D a, Collider2D b) p, (Collider2D a, Collider2D b) q) =>
            ReferenceEquals(p.a, q.a) && ReferenceEquals(p.b, q.b) || ReferenceEquals(p.a, q.b) && ReferenceEquals(p.b, q.a);
        public int GetHashCode((Collider2D a, Collider2D b) p) => RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b);
    }

    static readonly PairComparer comparer = new PairComparer();
    static readonly HashSet<(Collider2D, Collider2D)> ignored = new(comparer);
    // Overlapping pairs of the last step; the value says whether it is a trigger contact.
    static Dictionary<(Collider2D, Collider2D), bool> contacts = new(comparer);

    internal static void ResetState()
    {
        ignored.Clear();
        contacts = new(comparer);
    }

    public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
    {
        if (ignore) ignored.Add((a, b));
        else ignored.Remove((a, b));
    }

    internal static void Simulate(float dt)
    {
        foreach (var body in Object.FindObjectsOfType<Rigidbody2D>()) body.Step(dt);

        // Every enabled collider is paired whatever its layer, so the layer collision matrix that
        // Unity's 2D physics applies has no effect here.
        var cols = Live(-1);
        var bodies = cols.ConvertAll(c => c.attachedRigidbody);
        var shapes = cols.ConvertAll(c => c.Shape());
        var now = new Dictionary<(Collider2D, Collider2D), bool>(comparer);
        for (int i = 0; i < cols.Count; i++)
        {
            for (int j = i + 1; j < cols.Count; j++)
            {
                // Two static colliders, or two of one body, never meet.
                if (ReferenceEquals(bodies[i], bodies[j]) || ignored.Contains((cols[i], cols[j]))) continue;
                // Any two colliders on different bodies are tested, so kinematic–static and
                // kinematic–kinematic pairs get collision messages, which Unity by default sends
                // for such pairs only when one collider is a trigger.
                if (Overlap(shapes[i], shapes[j])) now[(cols[i], cols[j])] = cols[i].isTrigger || cols[j].isTrigger;
            }
        }
        var old = contacts;
        contacts = now;
        foreach (var kv in old)
            if (!now.TryGetValue(kv.Key, out bool t) || t != kv.Value) Send(kv.Key.Item1, kv.Key.Item2, kv.Value, false);
        foreach (var kv in now)
            if (!old.TryGetValue(kv.Key, out bool t) || t != kv.Value) Send(kv.Key.Item1, kv.Key.Item2, kv.Value, true);
    }

    static void Send(Collider2D a, Collider2D b, bool trigger, bool enter)
    {
        string m = (trigger ? "OnTrigger" : "OnCollision") + (enter ? "Enter2D" : "Exit2D");
        Tell(a, m, trigger ? b : new Collision2D(b));
        Tell(b, m, trigger ? a : new Collision2D(a));
    }

    // To the collider's object and, when elsewhere, its body's object; only live, active ones.
    static void Tell(Collider2D self, string message, object arg)
    {
        if (self == null || !self.gameObject.activeInHierarchy) return;
        self.gameObject.SendMessage(message, arg);
        var body = self.attachedRigidbody;
        if (body != null && body.gameObject != self.gameObject && body.gameObject.activeInHierarchy)
            body.gameObject.SendMessage(message, arg);
    }

    static List<Collider2D> Live(int layerMask)
    {
        var list = new List<Collider2D>();
        foreach (var c in Object.FindObjectsOfType<Collider2D>())
            if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
        return list;
    }

    internal static bool Overlap(Shape2D a, Shape2D b)
    {
        if (a.circle && b.circle) return (a.c - b.c).sqrMagnitude <= (a.r + b.r) * (a.r + b.r);
        if (a.circle || b.circle)
        {
            Shape2D circle = a.circle ? a : b, box = a.circle ? b : a;
            Vector2 near = new Vector2(Mathf.Clamp(circle.c.x, box.c.x - box.h.x, box.c.x + box.h.x),
                Mathf.Clamp(circle.c.y, box.c.y - box.h.y, box.c.y + box.h.y));
            return (circle.c - near).sqrMagnitude <= circle.r * circle.r;
        }
        return Math.Abs(a.c.x - b.c.x) <= a.h.x + b.h.x && Math.Abs(a.c.y - b.c.y) <= a.h.y + b.h.y;
    }

    static List<Collider2D> Overlapping(Shape2D s, int layerMask) => Live(layerMask).FindAll(c => Overlap(s, c.Shape()));

    public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = -1)
    {
        var l = Overlapping(Shape2D.Circle(point, radius), layerMask);
        int n = Math.Min(l.Count, results.Length);
        l.CopyTo(0, results, 0, n);
        return n;
    }

    // The angle is ignored: boxes are axis-aligned.
    public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = -1) =>
        Overlapping(Shape2D.Box(point, size), layerMask).ToArray();

    /// <summary>
    /// The default mask of -1 includes every layer, whereas Unity's default,
    /// Physics2D.DefaultRaycastLayers, leaves out the Ignore Raycast layer.
    /// </summary>
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1)
    {
        var best = new RaycastHit2D();
        Vector2 d = direction.normalized;
        if (d == Vector2.zero) return best;
        float bestT = float.MaxValue;
        foreach (var c in Live(layerMask))
        {
            if (Ray(c.Shape(), origin, d, out float t) && t <= distance && t < bestT)
            {
                bestT = t;
                best = new RaycastHit2D { collider = c, point = origin + d * t };
            }
        }
        return best;
    }

    // Entry distance of a ray (unit direction) into a shape; 0 when it starts inside.
    static bool Ray(Shape2D s, Vector2 o, Vector2 d, out float t)
    {
        t = 0;
        if (s.circle)
        {
            Vector2 m = o - s.c;
            float b = Vector2.Dot(m, d), c = m.sqrMagnitude - s.r * s.r;
            if (c <= 0) return true;
            float disc = b * b - c;
            if (b > 0 || disc < 0) return false;
            t = -b - (float)Math.Sqrt(disc);
            return true;
        }
        if (Math.Abs(o.x - s.c.x) <= s.h.x && Math.Abs(o.y - s.c.y) <= s.h.y) return true;
        float tMin = 0, tMax = float.MaxValue;
        int axis = -1;
        for (int i = 0; i < 2; i++)
        {
            float lo = s.c[i] - s.h[i], hi = s.c[i] + s.h[i];
            if (Math.Abs(d[i]) < 1e-9f)
            {
                if (o[i] < lo || o[i] > hi) return false;
                continue;
            }
            float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
            if (Math.Min(t1, t2) > tMin) { tMin = Math.Min(t1, t2); axis = i; }
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            if (tMin > tMax) return false;
        }
        if (axis < 0) return false;
        t = tMin;
        return true;
    }
}
