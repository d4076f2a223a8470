// Stand-in for the Unity engine (UnityEngine): cameras, renderers and materials (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine;

public class Camera : Behaviour
{
    [SerializeField] private float m_OrthographicSize = 5;
    [SerializeField] private bool m_Orthographic = true;
    [SerializeField] private float m_Aspect = 16f / 9f;

    public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
    public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
    public float aspect { get => m_Aspect; set => m_Aspect = value; }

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
    [SerializeField] private Material m_Material;
    [SerializeField] private string m_SortingLayerName = "Default";
    [SerializeField] private int m_SortingOrder;
    private Material instance;

    static HashSet<Renderer> shown = new(ReferenceEqualityComparer.Instance);

    public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
    public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }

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

    public Material sharedMaterial
    {
        get { return instance ?? m_Material; }
        set { m_Material = value; instance = null; }
    }

    // This renderer's own copy, made on first access.
    public Material material
    {
        get
        {
            if (instance == null)
            {
                instance = m_Material != null ? new Material(m_Material) : new Material();
                instance.name = (m_Material != null ? m_Material.name : "Default-Material") + " (Instance)";
            }
            return instance;
        }
        set { instance = value; }
    }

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
    [SerializeField] private bool m_FlipX;

    public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    public Color color { get => m_Color; set => m_Color = value; }
    public bool flipX { get => m_FlipX; set => m_FlipX = value; }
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

    public Shader shader { get; set; }

    public Material() { }
    public Material(Shader shader) { this.shader = shader; }
    public Material(Material source)
    {
        name = source.name;
        shader = source.shader;
        colors = new Dictionary<int, Color>(source.colors);
    }

    public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

    public void SetColor(string name, Color value) => colors[Shader.PropertyToID(name)] = value;
    public void SetColor(int nameID, Color value) => colors[nameID] = value;
    public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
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

    public static Shader Find(string name) => new Shader { name = name };
}
