// Stand-in for UnityEngine (engine not available here): the player loop the engine would run, driven by a host.
// HostRuntime registers scene builders, runs frames (messages by reflection, coroutines, scene loads, end-of-frame
// destruction), makes blank placeholders for the scene/prefab content the builders do not write, and clones hierarchies.
//
// Frame order in Step(dt): Post()ed actions; input events; pending scene load (destroy what DontDestroyOnLoad does not keep,
// run the builder, OnLevelWasLoaded); time; Start; FixedUpdate (fixed steps on scaled time); Update; coroutines; LateUpdate;
// OnGUI; Component.EngineUpdate; WaitForEndOfFrame coroutines; Destroy(); OnApplicationQuit once after Application.Quit.
//
// Placeholders: after a builder returns, every serialized field (public or [SerializeField]) still null on the components of
// scene-content objects is filled: a concrete Component type gets a child object named exactly as the field (e.g. "m_label")
// carrying that component (its own fields filled the same way, down to depth MaxDepth); a GameObject field an empty child;
// another engine asset type (Texture2D, Material, AudioClip...) a blank instance; strings "", arrays empty, lists new. A field
// whose name contains "prefab" gets a detached prefab asset instead of a child (outside the scene, no messages, kept across
// loads; Instantiate makes active scene copies). Stand-in fields that must stay null can be marked [NonSerialized].
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

#pragma warning disable SYSLIB0050 // [Serializable] / [NonSerialized] tell Unity's serialized fields

namespace UnityEngine
{
    public static class HostRuntime
    {
        internal const int MaxDepth = 3;
        const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static readonly List<string> s_sceneNames = new List<string>();
        static readonly List<Action> s_posted = new List<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool s_building;        // Awake/OnEnable deferred (scene build, cloning, placeholders)
        static bool s_inEndOfFrame, s_quitSent;
        static string s_pendingScene;
        static AsyncOperation s_pendingOp;
        static double s_fixedTime;
        internal static bool s_quitRequested;
        internal static string s_loadedScene = "";
        internal static int s_loadedIndex = -1;
        static string s_resourcesRoot;

        #region Host API

        public static void RegisterScene(string name, Action build)
        {
            if (!s_builders.ContainsKey(name))
                s_sceneNames.Add(name);
            s_builders[name] = build;
        }

        public static bool HasScene(string name)
        {
            return s_builders.ContainsKey(name);
        }

        public static void Start(string firstScene)
        {
            RequestLoad(firstScene, null);
        }

        public static void Post(Action action)
        {
            lock (s_posted)
                s_posted.Add(action);
        }

        public static bool QuitRequested
        {
            get { return s_quitRequested; }
        }

        public static string LoadedScene
        {
            get { return s_loadedScene; }
        }

        public static string ResourcesRoot
        {
            get
            {
                if (s_resourcesRoot == null)
                {
                    foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                        for (DirectoryInfo d = new DirectoryInfo(start); d != null && s_resourcesRoot == null; d = d.Parent)
                            if (Directory.Exists(Path.Combine(d.FullName, "Resources")))
                                s_resourcesRoot = Path.Combine(d.FullName, "Resources");
                    if (s_resourcesRoot == null)
                        s_resourcesRoot = Path.GetFullPath("Resources");
                }
                return s_resourcesRoot;
            }
            set { s_resourcesRoot = value; }
        }

        // Active and inactive objects of the scene and of DontDestroyOnLoad (prefab assets left out).
        public static IEnumerable<GameObject> AllObjects
        {
            get { return s_objects.FindAll(go => !go.m_destroyed && !go.m_transform.root.m_gameObject.m_asset); }
        }

        public static void SetMouse(Vector3 screenPosition, bool? buttonDown)
        {
            Input.s_events.Enqueue(new Input.HostEvent { position = screenPosition, hasPosition = true, button = buttonDown });
        }

        public static void PressKey(KeyCode key)
        {
            Input.s_events.Enqueue(new Input.HostEvent { key = key });
        }

        // The text of a GUI button the host clicks (a line break in it as a space): GUI.Button answers true for it once,
        // in the next frame's OnGUI, and clears it.
        public static string GUIClick { get; set; }

        // Real time passing with no frame (code that reads the clock: Time.realtimeSinceStartup).
        public static void AdvanceRealTime(float seconds)
        {
            Time.s_realExtra += seconds;
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in Live(false))
                if (mb.m_live)
                    Send(mb, "OnApplicationPause", paused);
        }

        // Calls the method on every MonoBehaviour of the object that has it (any visibility, matching argument count).
        public static void SendMessage(GameObject target, string method, params object[] args)
        {
            if (target == null)
                return;
            foreach (Component c in target.m_components.ToArray())
                if (c is MonoBehaviour && !c.m_destroyed)
                    Send((MonoBehaviour)c, method, args ?? new object[0]);
        }

        // A root object of scene content (placeholders and blank components are filled in for it).
        public static GameObject CreateSceneObject(string name, params Type[] components)
        {
            return Create(name, false, components);
        }

        // A prefab asset (for fields the placeholders cannot stand for, e.g. arrays of different prefabs): outside the
        // scene, no messages, kept across loads; Instantiate makes active scene copies of it.
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            return Create(name, true, components);
        }

        static GameObject Create(string name, bool asset, Type[] components)
        {
            bool outer = s_building;
            int start = s_objects.Count;
            s_building = true;
            GameObject go;
            try
            {
                go = new GameObject(name);
                go.m_sceneContent = true;
                go.m_asset = asset;
                foreach (Type t in components)
                    go.AddComponent(t);
                if (!outer)
                    FillObject(go);
            }
            finally
            {
                s_building = outer;
            }
            if (!outer)
                ActivateSince(start);
            return go;
        }

        public static void Step(float deltaTime)
        {
            Time.s_frameCount++;
            Action[] posted;
            lock (s_posted)
            {
                posted = s_posted.ToArray();
                s_posted.Clear();
            }
            foreach (Action a in posted)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            Input.NextFrame();
            if (s_pendingScene != null)
                LoadPending();
            Time.Advance(deltaTime);

            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> pending = Live(false).FindAll(mb => !mb.m_started);
                if (pending.Count == 0)
                    break;
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.m_live && !mb.m_started)
                    {
                        mb.m_started = true;
                        Send(mb, "Start");
                    }
                }
            }

            float fixedDelta = Time.fixedDeltaTime, frameDelta = Time.deltaTime;
            s_fixedTime += frameDelta;
            // Unity limits catch-up through Time.maximumDeltaTime; here at most 20 fixed steps run
            // per frame, and the time still owed after the 20th step is dropped rather than
            // carried over.
            for (int n = 0; fixedDelta > 0f && s_fixedTime >= fixedDelta && n < 20; n++)
            {
                s_fixedTime -= fixedDelta;
                Time.s_deltaTime = fixedDelta;
                Phase("FixedUpdate");
            }
            if (s_fixedTime > fixedDelta)
                s_fixedTime = 0;
            Time.s_deltaTime = frameDelta;

            Phase("Update");
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.m_done && !co.m_stopped && Alive(co) && Ready(co))
                    Advance(co);
            Phase("LateUpdate");
            // Unity calls OnGUI several times per frame, once per GUI event (layout, repaint,
            // input); here it is called only once per frame.
            Phase("OnGUI");

            // Engine components advance here, after LateUpdate and OnGUI, unlike Unity, which
            // evaluates legacy Animation between Update and LateUpdate.
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c.m_destroyed || (c is Behaviour && !((Behaviour)c).m_enabled))
                        continue;
                    try
                    {
                        c.EngineUpdate();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            s_inEndOfFrame = true;
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.m_done && !co.m_stopped && Alive(co) && co.m_wait is WaitForEndOfFrame && co.m_resumeFrame <= Time.s_frameCount)
                    Advance(co);
            s_inEndOfFrame = false;
            s_coroutines.RemoveAll(co => co.m_done || co.m_stopped);

            while (s_pendingDestroy.Count > 0)
            {
                Object[] list = s_pendingDestroy.ToArray();
                s_pendingDestroy.Clear();
                foreach (Object o in list)
                    DestroyNow(o);
            }
            if (s_quitRequested && !s_quitSent)
            {
                s_quitSent = true;
                foreach (MonoBehaviour mb in Live(false))
                    if (mb.m_live)
                        Send(mb, "OnApplicationQuit");
            }
            s_objects.RemoveAll(go => go.m_destroyed);
        }

        #endregion

        #region Scenes

        internal static void RequestLoad(string name, AsyncOperation operation)
        {
            s_pendingScene = name;
            s_pendingOp = operation;
        }

        internal static string SceneName(int index)
        {
            return index >= 0 && index < s_sceneNames.Count ? s_sceneNames[index] : "#" + index;
        }

        static void LoadPending()
        {
            string name = s_pendingScene;
            AsyncOperation operation = s_pendingOp;
            s_pendingScene = null;
            s_pendingOp = null;
            Action build;
            if (!s_builders.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' has no builder (not built yet)");
                return;
            }
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.m_transform.m_parent == null && !go.m_asset && !go.m_kept)
                    DestroyTree(go);
            bool first = s_loadedIndex < 0;
            s_loadedScene = name;
            s_loadedIndex = s_sceneNames.IndexOf(name);

            int start = s_objects.Count;
            s_building = true;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            foreach (GameObject go in s_objects.GetRange(start, s_objects.Count - start))
                FillObject(go);
            s_building = false;
            ActivateSince(start);
            if (operation != null)
                operation.m_isDone = true;
            if (first)
                return;     // as in Unity, not for the first scene

            foreach (MonoBehaviour mb in Live(false))
            {
                if (!mb.m_live)
                    continue;
                if (FindMethod(mb.GetType(), "OnLevelWasLoaded", 1) != null)
                    Send(mb, "OnLevelWasLoaded", s_loadedIndex);
                else
                    Send(mb, "OnLevelWasLoaded");
            }
        }

        #endregion

        #region Messages and activation

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            MethodInfo found;
            if (s_methods.TryGetValue((type, name, argCount), out found))
                return found;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(AllInstance))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
            s_methods[(type, name, argCount)] = found;
            return found;
        }

        // Sends a message; exceptions are logged (as Unity does) and do not stop the caller. An IEnumerator result is
        // started as a coroutine (IEnumerator Start()).
        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null)
                return;
            try
            {
                IEnumerator routine = m.Invoke(mb, args) as IEnumerator;
                if (routine != null)
                    StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
        }

        static List<MonoBehaviour> Live(bool startedOnly)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            for (int i = 0; i < s_objects.Count; i++)
            {
                if (s_objects[i].m_destroyed)
                    continue;
                foreach (Component c in s_objects[i].m_components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.m_live && (!startedOnly || mb.m_started))
                        list.Add(mb);
                }
            }
            return list;
        }

        static void Phase(string message)
        {
            foreach (MonoBehaviour mb in Live(true))
                if (mb.m_live && !mb.m_destroyed)
                    Send(mb, message);
        }

        // Behaviours inside their Awake: a component added meanwhile (AddComponent, GetComponent's blank) activates the
        // object again, and their OnEnable must still wait for Awake to return.
        static readonly HashSet<MonoBehaviour> s_awaking = new HashSet<MonoBehaviour>();

        // Awake (once) then OnEnable for the behaviours of an active object.
        internal static void Activate(GameObject go)
        {
            if (s_building)
                return;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy)
                    return;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed)
                    continue;
                if (!mb.m_awoken)
                {
                    mb.m_awoken = true;
                    s_awaking.Add(mb);
                    Send(mb, "Awake");
                    s_awaking.Remove(mb);
                }
                if (mb.m_enabled && !mb.m_live && !mb.m_destroyed && go.activeInHierarchy && !s_awaking.Contains(mb))
                {
                    mb.m_live = true;
                    Send(mb, "OnEnable");
                }
            }
        }

        static void ActivateSince(int start)
        {
            int end = s_objects.Count;
            for (int i = start; i < end; i++)
                if (!s_objects[i].m_destroyed && s_objects[i].activeInHierarchy)
                    Activate(s_objects[i]);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (s_building || was == go.activeInHierarchy)
                return;
            if (!was)
                ActivateTree(go);
            else
                DeactivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            Activate(go);
            foreach (Transform child in go.m_transform.m_children.ToArray())
                if (child.m_gameObject.m_activeSelf)
                    ActivateTree(child.m_gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_live)
                {
                    mb.m_live = false;
                    Send(mb, "OnDisable");
                }
            }
            StopCoroutines(co => co.m_owner.m_gameObject == go);
            foreach (Transform child in go.m_transform.m_children.ToArray())
                if (child.m_gameObject.m_activeSelf)
                    DeactivateTree(child.m_gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject)
                DestroyTree((GameObject)obj);
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component)
            {
                Component c = (Component)obj;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    if (mb.m_live)
                    {
                        mb.m_live = false;
                        Send(mb, "OnDisable");
                    }
                    StopCoroutines(co => co.m_owner == mb);
                    if (mb.m_awoken)
                        Send(mb, "OnDestroy");
                }
                c.m_destroyed = true;
                c.m_gameObject.m_components.Remove(c);
            }
            else
                obj.m_destroyed = true;
        }

        static void Gather(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.m_transform.m_children)
                Gather(child.m_gameObject, all);
        }

        static void DestroyTree(GameObject go)
        {
            if (go.m_destroyed)
                return;
            List<GameObject> all = new List<GameObject>();
            Gather(go, all);
            foreach (GameObject g in all)
                foreach (Component c in g.m_components.ToArray())
                    if (c is MonoBehaviour && ((MonoBehaviour)c).m_live)
                    {
                        ((MonoBehaviour)c).m_live = false;
                        Send((MonoBehaviour)c, "OnDisable");
                    }
            StopCoroutines(co => all.Contains(co.m_owner.m_gameObject));
            foreach (GameObject g in all)
                foreach (Component c in g.m_components.ToArray())
                    if (c is MonoBehaviour && ((MonoBehaviour)c).m_awoken && !c.m_destroyed)
                        Send((MonoBehaviour)c, "OnDestroy");
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_components)
                    c.m_destroyed = true;
                g.m_destroyed = true;
            }
            Transform parent = go.m_transform.m_parent;
            if (parent != null)
                parent.m_children.Remove(go.m_transform);
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (owner.m_destroyed || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_coroutines)
                if (!co.m_done && match(co))
                    co.m_stopped = true;
        }

        static bool Alive(Coroutine co)
        {
            if (co.m_owner.m_destroyed || !co.m_owner.m_gameObject.activeInHierarchy)
                co.m_stopped = true;
            return !co.m_stopped;
        }

        static bool Ready(Coroutine co)
        {
            object wait = co.m_wait;
            if (wait is WaitForEndOfFrame || Time.s_frameCount < co.m_resumeFrame)
                return false;
            if (wait is WaitForSeconds)
                return Time.s_time >= co.m_resumeTime;
            if (wait is Coroutine)
                return ((Coroutine)wait).m_done;
            if (wait is WWW)
                return ((WWW)wait).isDone;
            if (wait is AsyncOperation)
                return ((AsyncOperation)wait).isDone;
            return true;
        }

        // One step of a coroutine; an exception kills it (logged).
        static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.m_stopped = true;
                return;
            }
            if (!more)
            {
                co.m_done = true;
                foreach (Coroutine parent in s_coroutines.ToArray())
                    if (ReferenceEquals(parent.m_wait, co) && !parent.m_done && !parent.m_stopped && Alive(parent))
                        Advance(parent);
                return;
            }
            object wait = co.m_routine.Current;
            if (wait is IEnumerator)
                wait = StartCoroutine(co.m_owner, (IEnumerator)wait, null);
            co.m_wait = wait;
            co.m_resumeFrame = Time.s_frameCount + 1;
            if (wait is WaitForSeconds)
                co.m_resumeTime = Time.s_time + ((WaitForSeconds)wait).m_seconds;
            else if (wait is WaitForEndOfFrame && !s_inEndOfFrame)
                co.m_resumeFrame = Time.s_frameCount;
        }

        #endregion

        #region Placeholders and cloning

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized)
                return false;
            if (f.IsPublic)
                return true;
            foreach (object a in f.GetCustomAttributes(false))
                if (a.GetType().Name == "SerializeField")
                    return true;
            return false;
        }

        static bool StopType(Type t)
        {
            return t == null || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
        }

        static void FillObject(GameObject go)
        {
            if (go.m_sceneContent && !go.m_destroyed)
                foreach (Component c in go.m_components.ToArray())
                    Fill(c, go, go.m_depth);
        }

        // GetComponent on scene content: the blank component the scene would have had.
        internal static Component AddBlank(GameObject go, Type type)
        {
            bool outer = s_building;
            int start = s_objects.Count;
            s_building = true;
            Component c;
            try
            {
                c = go.AddRaw(type);
                Fill(c, go, go.m_depth);
            }
            finally
            {
                s_building = outer;
            }
            if (!outer)
            {
                Activate(go);
                ActivateSince(start);
            }
            return c;
        }

        static void Fill(object target, GameObject holder, int depth)
        {
            for (Type t = target.GetType(); !StopType(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(AllInstance))
                {
                    if (!Serialized(f) || f.GetValue(target) != null)
                        continue;
                    object value = Placeholder(f.FieldType, f.Name, holder, depth);
                    if (value != null)
                        f.SetValue(target, value);
                }
            if (target is Component && ContentFilled != null)
                ContentFilled((Component)target);
        }

        // Raised for each component of scene content once its empty fields hold placeholders: the host completes there
        // what a blank placeholder cannot stand for (e.g. arrays of prefabs).
        public static event Action<Component> ContentFilled;

        static object Placeholder(Type type, string name, GameObject holder, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (type.IsAbstract)
                    return null;
                if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
                {
                    try
                    {
                        Object asset = (Object)Activator.CreateInstance(type, true);
                        asset.name = name;
                        return asset;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
                // Past the depth bound a reference points back to the nearest holder of that type, as a prefab's mutual
                // references (a picker and its "other" picker) do; else it gets a blank leaf whose own fields stay empty.
                bool leaf = depth >= MaxDepth;
                if (leaf)
                    for (Transform t = holder.m_transform; t != null; t = t.m_parent)
                        foreach (Component holderComponent in t.m_gameObject.m_components)
                            if (type.IsInstanceOfType(holderComponent))
                                return holderComponent;
                GameObject go = new GameObject(name);
                go.m_sceneContent = true;
                go.m_depth = depth + 1;
                if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
                    go.m_asset = true;
                else
                {
                    go.m_transform.m_parent = holder.m_transform;
                    holder.m_transform.m_children.Add(go.m_transform);
                }
                if (type == typeof(GameObject))
                    return go;
                if (type == typeof(Transform))
                    return go.m_transform;
                Component c = go.AddRaw(type);
                if (!leaf)
                    Fill(c, go, depth + 1);
                return c;
            }
            if (type == typeof(string))
                return "";
            if (type.IsArray)
                return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type);
            if (type.IsClass && !type.IsAbstract && (type.Attributes & TypeAttributes.Serializable) != 0
                && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type) && depth < MaxDepth)
            {
                try
                {
                    object value = Activator.CreateInstance(type, true);
                    Fill(value, holder, depth + 1);
                    return value;
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        // Instantiate: a GameObject (or a component's GameObject) is cloned with its hierarchy; fields pointing inside the
        // cloned hierarchy are remapped to the clones. Game components get their serialized fields copied (the others keep
        // the values their constructor gave, as in Unity); stand-in components get all their fields copied.
        internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null && original is Component)
                src = ((Component)original).m_gameObject;
            if (src == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool outer = s_building;
            int start = s_objects.Count;
            s_building = true;
            GameObject root;
            try
            {
                root = CloneTree(src, null, map);
                root.name = src.name + "(Clone)";
                root.m_transform.m_localPosition = placed ? position : src.m_transform.position;
                root.m_transform.m_localRotation = placed ? rotation : src.m_transform.rotation;
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            finally
            {
                s_building = outer;
            }
            if (!outer)
                ActivateSince(start);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            go.m_activeSelf = src.m_activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_sceneContent = src.m_sceneContent;
            go.m_depth = src.m_depth;
            Transform st = src.m_transform, t = go.m_transform;
            t.m_localPosition = st.m_localPosition;
            t.m_localRotation = st.m_localRotation;
            t.m_localScale = st.m_localScale;
            if (parent != null)
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
            }
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.m_components)
                if (!(c is Transform) && !c.m_destroyed)
                    map[c] = go.AddRaw(c.GetType());
            foreach (Transform child in st.m_children)
                if (!child.m_destroyed)
                    CloneTree(child.m_gameObject, t, map);
            return go;
        }

        static bool UnitySerializable(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && UnitySerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return UnitySerializable(t.GetGenericArguments()[0]);
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract)
                return false;
            return t.Assembly == typeof(Object).Assembly || ((t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly);
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour)
                ((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
            for (Type t = src.GetType(); !StopType(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(AllInstance))
                {
                    if (f.IsLiteral || (!engine && (!Serialized(f) || !UnitySerializable(f.FieldType))))
                        continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
            dst.EngineCloned(src);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            return !ReferenceEquals(o, null) && map.TryGetValue(o, out mapped) ? mapped : value;
        }

        /// <summary>
        /// Serializable class instances are returned as they are, and Array.Clone or the List copy
        /// keeps the element references, so the clone shares those objects with the original;
        /// Unity's Instantiate gives the clone its own copies of serialized class data.
        /// </summary>
        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is Object)
                return Remap(value, map);
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                if (array.Rank == 1 && !array.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++)
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    list.Add(Remap(item, map));
                return list;
            }
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Dictionary<,>) || type.GetGenericTypeDefinition() == typeof(HashSet<>)))
            {
                try
                {
                    return Activator.CreateInstance(type, value);
                }
                catch (Exception)
                {
                }
            }
            return value;
        }

        #endregion
    }
}
