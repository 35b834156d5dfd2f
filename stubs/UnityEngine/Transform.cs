// Stand-in for UnityEngine (engine not available here): Transform, a plain TRS hierarchy. Local values are stored; world
// values are computed through the parents. Find/FindChild follow "a/b" paths and, on scene content, create the missing
// blank children the real scene or prefab would have had.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            // Scales are multiplied component by component up the chain, with no regard for
            // rotation between levels. Under a rotated, non-uniformly scaled parent the result can
            // differ from Unity's lossyScale.
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (newParent == m_parent)
                return;
            for (Transform t = newParent; t != null; t = t.m_parent)
                if (t == this)
                    return;
            bool was = m_gameObject.activeInHierarchy;
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            if (m_parent != null)
                m_parent.m_children.Remove(this);
            m_parent = newParent;
            if (newParent != null)
                newParent.m_children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                if (newParent != null)
                {
                    Vector3 ps = newParent.lossyScale;
                    s = new Vector3(ps.x != 0f ? s.x / ps.x : s.x, ps.y != 0f ? s.y / ps.y : s.y, ps.z != 0f ? s.z / ps.z : s.z);
                }
                m_localScale = s;
            }
            HostRuntime.ActiveChanged(m_gameObject, was);
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return m_children.ToArray().GetEnumerator();
        }

        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = current.m_children.Find(c => !c.m_destroyed && c.name == part);
                if (next == null)
                {
                    // Unity's Find returns null for any missing child. This stub returns null only
                    // when the current object is not scene content, and otherwise creates the
                    // blank child and goes on down the path.
                    if (!current.m_gameObject.m_sceneContent)
                        return null;
                    GameObject child = new GameObject(part);
                    child.m_sceneContent = true;
                    child.m_depth = current.m_gameObject.m_depth;
                    next = child.m_transform;
                    next.m_parent = current;
                    current.m_children.Add(next);
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, point);
            return m_parent == null ? p : m_parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = m_parent == null ? point : m_parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
            Vector3 s = m_localScale;
            return new Vector3(s.x != 0f ? p.x / s.x : p.x, s.y != 0f ? p.y / s.y : p.y, s.z != 0f ? p.z / s.z : p.z);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public void Translate(Vector3 translation)
        {
            position = position + TransformDirection(translation);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
                rotation = Quaternion.LookRotation(direction, Vector3.up);
        }
    }
}
