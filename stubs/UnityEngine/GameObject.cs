// Stand-in for UnityEngine (engine not available here): GameObject, Component, Behaviour, MonoBehaviour.
// Activation (SetActive/enabled firing OnEnable/OnDisable, Awake/Start run lazily), component lookups, coroutines.
// Messages are sent by HostRuntime (see HostRuntime.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_sceneContent;   // built by the host, a placeholder or a clone of those: GetComponent/Find fill in blanks
        internal bool m_asset;          // detached prefab asset: outside the scene, never active, survives scene loads
        internal bool m_kept;           // DontDestroyOnLoad (set on the root)
        internal int m_depth;           // placeholder depth (fields are filled down to HostRuntime.MaxDepth)

        /// <summary>
        /// Any string is accepted as a tag and any int as a layer; Unity throws when the tag is not
        /// defined and logs an error for a layer outside 0 to 31.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            HostRuntime.s_objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf || m_destroyed)
                    return false;
                Transform p = m_transform.m_parent;
                return p == null ? !m_asset : p.m_gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            HostRuntime.ActiveChanged(this, was);
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
                return m_transform;
            Component c = AddRaw(type);
            if (!HostRuntime.s_building && activeInHierarchy)
                HostRuntime.Activate(this);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddRaw(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                    return c;
            // On scene content, a missing concrete component is created blank and returned instead
            // of null, unlike Unity, which returns null when the object has no such component.
            if (m_sceneContent && !m_destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                return HostRuntime.AddBlank(this, type);
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component[] GetComponents(Type type)
        {
            return m_components.FindAll(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T[] GetComponents<T>()
        {
            return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }

        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                    found.Add(c);
            foreach (Transform child in go.m_transform.m_children)
                Collect(child.m_gameObject, type, includeInactive, found);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            Component[] all = GetComponentsInChildren(type, includeInactive);
            // When nothing matches in the hierarchy, this falls back to GetComponent, so scene
            // content gets a blank component here; Unity returns null.
            return all.Length > 0 ? all[0] : GetComponent(type);     // scene content: a blank one, as GetComponent
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.m_gameObject.activeInHierarchy)
                    continue;
                foreach (Component c in t.m_gameObject.m_components)
                    if (!c.m_destroyed && c is T)
                        return (T)(object)c;
            }
            return default(T);
        }

        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        // By name among active objects; "a/b" matches a path (a leading '/' anchors it at a root).
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject go in HostRuntime.s_objects)
            {
                if (go.m_destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1])
                    continue;
                Transform t = go.m_transform;
                int i = parts.Length - 2;
                for (; i >= 0 && parts[i] != ""; i--)
                {
                    t = t.m_parent;
                    if (t == null || t.name != parts[i])
                        break;
                }
                if (i < 0 || (parts[i] == "" && i == 0 && t.m_parent == null))
                    return go;
            }
            return null;
        }

        /// <summary>
        /// An undefined tag gives an empty array here; Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return HostRuntime.s_objects.FindAll(go => !go.m_destroyed && go.activeInHierarchy && go.tag == tag).ToArray();
        }

        /// <summary>
        /// Unity also gives a primitive its built-in mesh and a collider that fits the shape; here
        /// only an empty MeshFilter and a MeshRenderer are added, with no collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }

    public enum PrimitiveType
    {
        Sphere,
        Capsule,
        Cylinder,
        Cube,
        Plane,
        Quad
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject != null ? m_gameObject.m_transform : null; }
        }

        public override string name
        {
            get { return m_gameObject != null ? m_gameObject.name : base.name; }
            set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        // Per-frame work of engine components (Animation, AudioSource, ParticleSystem...): called each frame for enabled
        // components on active objects.
        internal virtual void EngineUpdate()
        {
        }

        // Called on a component made by Instantiate after its fields were copied from the original (engine components
        // holding state objects can make their own copies here).
        internal virtual void EngineCloned(Component original)
        {
        }

        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentInChildren(type, includeInactive); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && !HostRuntime.s_building && m_gameObject != null && m_gameObject.activeInHierarchy && mb.m_awoken)
                {
                    if (value)
                        HostRuntime.Activate(m_gameObject);
                    else if (mb.m_live)
                    {
                        mb.m_live = false;
                        HostRuntime.Send(mb, "OnDisable");
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started, m_live;   // m_live: OnEnable sent and OnDisable not yet

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return HostRuntime.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = HostRuntime.FindMethod(GetType(), methodName, 1) ?? HostRuntime.FindMethod(GetType(), methodName, 0);
            IEnumerator routine = null;
            try
            {
                if (m != null)
                    routine = m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null) as IEnumerator;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return HostRuntime.StartCoroutine(this, routine, methodName);
        }

        // By name Unity stops only the coroutines started by name.
        public void StopCoroutine(string methodName)
        {
            HostRuntime.StopCoroutines(c => c.m_owner == this && c.m_methodName == methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            HostRuntime.StopCoroutines(c => c.m_owner == this && c.m_routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            HostRuntime.StopCoroutines(c => c == routine);
        }

        public void StopAllCoroutines()
        {
            HostRuntime.StopCoroutines(c => c.m_owner == this);
        }
    }
}
