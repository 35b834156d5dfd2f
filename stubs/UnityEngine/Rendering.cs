// Stand-in for UnityEngine (engine not available here): cameras (a plain perspective or orthographic
// projection onto the Screen size), renderers, meshes, materials holding their properties, shaders,
// particle systems keeping their state, and the immediate-mode GUI. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_cameras = new List<Camera>();
        private Rect? m_pixelRect;

        public Camera()
        {
            fieldOfView = 60f;
            orthographicSize = 5f;
            nearClipPlane = 0.3f;
            cullingMask = -1;
            clearFlags = CameraClearFlags.Skybox;
            backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
            s_cameras.Add(this);
        }

        internal override void EngineCloned(Component original)
        {
            s_cameras.Add(this);
        }

        public float fieldOfView { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; }
        public float nearClipPlane { get; set; }
        public float depth { get; set; }
        public int cullingMask { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public Color backgroundColor { get; set; }

        /// <summary>The whole screen unless set.</summary>
        public Rect pixelRect
        {
            get { return m_pixelRect ?? new Rect(0f, 0f, Screen.width, Screen.height); }
            set { m_pixelRect = value; }
        }

        public float aspect { get { Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; } }

        private static List<Camera> Live()
        {
            s_cameras.RemoveAll(c => c == null);
            return s_cameras.FindAll(c => c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy);
        }

        /// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                List<Camera> live = Live();
                Camera tagged = live.Find(c => c.gameObject.tag == "MainCamera");
                // Unlike Unity, whose Camera.main is null when no enabled camera is tagged
                // MainCamera, this falls back to the first live camera in the order the cameras
                // were registered.
                return tagged != null ? tagged : live.Count > 0 ? live[0] : null;
            }
        }

        public static int allCamerasCount { get { return Live().Count; } }

        public static int GetAllCameras(Camera[] cameras)
        {
            List<Camera> live = Live();
            int n = Math.Min(cameras.Length, live.Count);
            for (int i = 0; i < n; i++)
            {
                cameras[i] = live[i];
            }
            return n;
        }

        // Half extents of the view at distance 1 (perspective) or in world units (orthographic).
        private Vector2 HalfView()
        {
            float halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfView();
            float scale = orthographic || local.z == 0f ? 1f : local.z;
            return new Vector3((local.x / (scale * half.x) + 1f) * 0.5f, (local.y / (scale * half.y) + 1f) * 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfView();
            float scale = orthographic ? 1f : position.z;
            Vector3 local = new Vector3((position.x * 2f - 1f) * half.x * scale, (position.y * 2f - 1f) * half.y * scale, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ScreenPointToRay(Vector3 screenPosition)
        {
            Vector3 position = ScreenToViewportPoint(screenPosition);
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
    }

    public class Renderer : Component
    {
        private Material m_material;
        private bool m_instanced;

        public bool enabled { get; set; }

        public Renderer()
        {
            enabled = true;
        }

        /// <summary>This renderer's own copy of the shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!m_instanced)
                {
                    // Unity names this copy after the shared material with " (Instance)" appended;
                    // here the copy keeps the shared material's name unchanged.
                    m_material = m_material != null ? new Material(m_material) : new Material();
                    m_instanced = true;
                }
                return m_material;
            }
            set
            {
                m_material = value;
                m_instanced = true;
            }
        }

        public Material sharedMaterial
        {
            // With no material assigned, this makes and keeps a blank one, whereas Unity's
            // sharedMaterial gives null.
            get { return m_material ?? (m_material = new Material()); }
            set { m_material = value; m_instanced = false; }
        }

        public Material[] materials
        {
            // Only one material slot exists. Reading gives a one-element array, and writing keeps
            // just the first element, whereas Unity keeps a material for each slot.
            get { return new Material[] { material }; }
            set { material = value != null && value.Length > 0 ? value[0] : null; }
        }

        /// <summary>World box around the mesh of a MeshFilter beside it, else a point at the object.</summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = gameObject.GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                if (mesh == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = mesh.bounds;
                Bounds result = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = local.min;
                    if ((i & 1) != 0) corner.x = local.max.x;
                    if ((i & 2) != 0) corner.y = local.max.y;
                    if ((i & 4) != 0) corner.z = local.max.z;
                    result.Encapsulate(transform.TransformPoint(corner));
                }
                return result;
            }
        }

        /// <summary>A clone shares the material and makes its own copy on first use, as the engine does.</summary>
        internal override void EngineCloned(Component original)
        {
            m_instanced = false;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        private Mesh m_mesh;
        private bool m_meshSet;

        /// <summary>On scene content a filter never given a mesh has a blank one, as the scene's would have had.</summary>
        public Mesh sharedMesh
        {
            get
            {
                if (!m_meshSet && gameObject != null && gameObject.m_sceneContent)
                {
                    m_mesh = new Mesh();
                    m_meshSet = true;
                }
                return m_mesh;
            }
            set
            {
                m_mesh = value;
                m_meshSet = true;
            }
        }

        public Mesh mesh
        {
            // Gives the shared mesh itself, making one if it is missing, whereas Unity's mesh
            // duplicates the shared mesh on first access. Edits made here therefore reach every
            // filter sharing the mesh.
            get { return sharedMesh ?? (sharedMesh = new Mesh()); }
            set { sharedMesh = value; }
        }
    }

    public class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];

        public Mesh() { }

        /// <summary>Setting the vertices recomputes the bounds.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set { m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); }
        }

        /// <summary>
        /// Unity copies these arrays in and out; here triangles, uv and normals keep and return the
        /// very array given.
        /// </summary>
        public int[] triangles { get; set; }
        public Vector2[] uv { get; set; }
        public Vector3[] normals { get; set; }
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        internal Shader() { }

        /// <summary>Every shader name is known: the shader is a blank one of that name.</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            // Unity's Shader.Find returns null for an unknown name. Here the first request makes
            // and caches the shader, so one name always gives the same object.
            if (!s_shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                s_shaders[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_ids.TryGetValue(name, out id))
            {
                id = s_ids.Count + 1;
                s_ids[name] = id;
            }
            return id;
        }
    }

    /// <summary>Keeps the properties set on it by name; one never set reads as zero, clear or null.</summary>
    public class Material : Object
    {
        private readonly Dictionary<int, object> m_properties = new Dictionary<int, object>();

        internal Material() { }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_properties = new Dictionary<int, object>(source.m_properties);
        }

        public Shader shader { get; set; }

        private T Get<T>(int id, T fallback)
        {
            object value;
            return m_properties.TryGetValue(id, out value) && value is T ? (T)value : fallback;
        }

        public float GetFloat(int nameID) { return Get(nameID, 0f); }
        public float GetFloat(string propertyName) { return GetFloat(Shader.PropertyToID(propertyName)); }
        public void SetFloat(int nameID, float value) { m_properties[nameID] = value; }
        public void SetFloat(string propertyName, float value) { SetFloat(Shader.PropertyToID(propertyName), value); }

        public Color GetColor(int nameID) { return Get(nameID, Color.clear); }
        public Color GetColor(string propertyName) { return GetColor(Shader.PropertyToID(propertyName)); }
        public void SetColor(int nameID, Color color) { m_properties[nameID] = color; }
        public void SetColor(string propertyName, Color color) { SetColor(Shader.PropertyToID(propertyName), color); }

        public Texture GetTexture(int nameID) { return Get<Texture>(nameID, null); }
        public Texture GetTexture(string propertyName) { return GetTexture(Shader.PropertyToID(propertyName)); }
        public void SetTexture(int nameID, Texture texture) { m_properties[nameID] = texture; }
        public void SetTexture(string propertyName, Texture texture) { SetTexture(Shader.PropertyToID(propertyName), texture); }

        public Vector2 GetTextureOffset(string propertyName) { return Get(Shader.PropertyToID(propertyName + "_ST.offset"), Vector2.zero); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_properties[Shader.PropertyToID(propertyName + "_ST.offset")] = offset; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
    }

    public static class Graphics
    {
        /// <summary>
        /// Does nothing here, so dest keeps its contents, whereas Unity draws source into dest
        /// through mat.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }

    /// <summary>Emits nothing visible; keeps its settings, whether it plays and how many particles it holds.</summary>
    public class ParticleSystem : Component
    {
        public ParticleSystem()
        {
            startSpeed = 5f;
            startSize = 1f;
            startLifetime = 5f;
        }

        public float startSpeed { get; set; }
        public float startSize { get; set; }
        public float startLifetime { get; set; }
        public int particleCount { get; private set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        public void Clear() { particleCount = 0; }

        /// <summary>
        /// The count only grows here: particles never expire and no limit applies. In Unity,
        /// particles die after their lifetime and maxParticles caps the count.
        /// </summary>
        public void Emit(int count) { particleCount += count; }
    }

    public static class GUI
    {
        /// <summary>Pressed once when the host clicks a button of this text (HostRuntime.GUIClick).</summary>
        public static bool Button(Rect position, string text)
        {
            // Matching is by text alone, with line breaks read as spaces and the rect ignored,
            // unlike Unity. A match clears the click, so of two buttons with the same text only
            // the first one drawn sees it.
            if (HostRuntime.GUIClick != text.Replace('\n', ' '))
                return false;
            HostRuntime.GUIClick = null;
            return true;
        }

        public static void Label(Rect position, string text) { }
    }

    public class GUIElement : Behaviour
    {
    }

    public class GUIText : GUIElement
    {
        public string text { get; set; }
    }

    public class GUITexture : GUIElement
    {
        public Texture texture { get; set; }
        public Color color { get; set; }
        public Rect pixelInset { get; set; }

        /// <summary>The object's position (0..1 of the screen) scaled to pixels, grown by its scale and the pixel inset.</summary>
        public Rect GetScreenRect()
        {
            Vector3 p = transform.position, s = transform.localScale;
            float w = s.x * Screen.width, h = s.y * Screen.height;
            return new Rect(p.x * Screen.width - w * 0.5f + pixelInset.x, p.y * Screen.height - h * 0.5f + pixelInset.y,
                w + pixelInset.width, h + pixelInset.height);
        }
    }
}
