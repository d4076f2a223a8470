// Stand-in for the Unity engine (UnityEngine): cameras, renderers and materials (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine;

public class Camera : Behaviour
{
    [SerializeField] private float m_OrthographicSize = 5;
    [SerializeField] private float m_Aspect = 16f / 9f;

    public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
    public float aspect => m_Aspect;

    // The enabled camera on an active object tagged MainCamera.
    public static Camera main
    {
        get
        {
            foreach (var c in Object.FindObjectsOfType<Camera>())
                if (c.enabled && c.CompareTag("MainCamera")) return c;
            return null;
        }
    }

    internal bool Sees(Vector3 p)
    {
        Vector3 c = transform.position;
        return System.Math.Abs(p.x - c.x) <= m_OrthographicSize * m_Aspect && System.Math.Abs(p.y - c.y) <= m_OrthographicSize;
    }
}

public class Renderer : Component
{
    [SerializeField] private bool m_Enabled = true;
    [SerializeField] private string m_SortingLayerName = "Default";
    private Material instance;

    static HashSet<Renderer> shown = new(ReferenceEqualityComparer.Instance);

    public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }

    // Enabled, on an active object, and its position inside the main camera's view.
    public bool isVisible
    {
        get
        {
            if (!m_Enabled || !gameObject.activeInHierarchy) return false;
            Camera cam = Camera.main;
            return cam != null && cam.Sees(transform.position);
        }
    }

    // This renderer's own material, made on first access.
    public Material material => instance ??= new Material();

    // Called by the host each frame: OnBecameVisible / OnBecameInvisible on a change.
    internal static void UpdateVisibility()
    {
        var now = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);
        foreach (var r in Object.FindObjectsOfType<Renderer>())
            if (r.isVisible) now.Add(r);
        var old = shown;
        shown = now;
        foreach (var r in old)
            if (!now.Contains(r)) Tell(r, "OnBecameInvisible");
        foreach (var r in now)
            if (!old.Contains(r)) Tell(r, "OnBecameVisible");
    }

    static void Tell(Renderer r, string message)
    {
        if (r != null && r.gameObject.activeInHierarchy) r.gameObject.SendMessage(message);
    }
}

public class SpriteRenderer : Renderer
{
    [SerializeField] private Sprite m_Sprite;
    [SerializeField] private Color m_Color = Color.white;

    public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    public Color color { get => m_Color; set => m_Color = value; }
}

public class MeshRenderer : Renderer
{
}

// A blank placeholder for art.
public class Sprite : Object
{
    public Sprite() { }
    public Sprite(string name) { this.name = name; }
}

public class Material : Object
{
    private readonly Dictionary<int, Color> colors = new();

    public void SetColor(int nameID, Color value) => colors[nameID] = value;
    public Color GetColor(int nameID) => colors.TryGetValue(nameID, out Color c) ? c : default;
}

public class Shader : Object
{
    static readonly Dictionary<string, int> ids = new();

    // A stable id per property name.
    public static int PropertyToID(string name)
    {
        if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
        return id;
    }
}
