// Stand-in for UnityEngine (engine not available here): Object, the base of every engine object. Identity and name,
// destroyed objects comparing equal to null (and false), Instantiate as a deep clone of a GameObject hierarchy with the
// references inside the clone remapped, Destroy at the end of the frame, DontDestroyOnLoad, FindObjectOfType(s).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Runs engine object identity off a static id counter and hands cloning, deferred destruction
    /// and searches to HostRuntime's object list and pending-destroy list.
    /// </summary>
    public class Object
    {
        static int s_nextId;
        internal int m_instanceId = ++s_nextId;
        internal bool m_destroyed;
        string m_name = "";

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public int GetInstanceID()
        {
            return m_instanceId;
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && ReferenceEquals(o, null))
                return false;
            return this == o;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_instanceId = ++s_nextId;
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            return HostRuntime.Clone(original, false, default(Vector3), default(Quaternion));
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return HostRuntime.Clone(original, true, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj) && !HostRuntime.s_pendingDestroy.Contains(obj))
                HostRuntime.s_pendingDestroy.Add(obj);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            HostRuntime.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
                go = ((Component)target).gameObject;
            // This stub marks the root of the target's hierarchy as kept even when the target is a
            // child, unlike Unity, whose DontDestroyOnLoad works only on root objects and
            // components on them.
            if (go != null)
                go.transform.root.gameObject.m_kept = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in HostRuntime.s_objects)
            {
                if (go.m_destroyed || !go.activeInHierarchy)
                    continue;
                if (type == typeof(GameObject) || type == typeof(Object))
                    found.Add(go);
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c))
                        found.Add(c);
            }
            return found.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
        }
    }
}
