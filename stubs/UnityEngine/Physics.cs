// Stand-in for UnityEngine (engine not available here): colliders, rigidbodies and raycasts. There is no
// physics world here: bodies keep what is set on them and raycasts hit nothing.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public class Collider : Component
    {
        public Collider()
        {
            enabled = true;
        }

        public bool enabled { get; set; }

        /// <summary>A point at the object: colliders here have no shape of their own.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>No collider shapes exist here, so a ray hits nothing.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Physics.Raycast(ray, out hitInfo, distance);
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            Vector3 min = b.min, max = b.max;
            return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
        }
    }

    public class BoxCollider : Collider
    {
        public BoxCollider()
        {
            size = Vector3.one;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }

        /// <summary>The box moved and scaled by the object's transform (rotation ignored).</summary>
        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }

        /// <summary>Only an impulse or velocity change shows at once (in the velocity, for a mass of 1); nothing integrates forces here.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            if (mode == ForceMode.Impulse)
            {
                velocity += force;
            }
            else if (mode == ForceMode.VelocityChange)
            {
                velocity += force;
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, Mathf.Infinity);
        }

        /// <summary>No collider shapes exist here, so a ray hits nothing.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }
}
