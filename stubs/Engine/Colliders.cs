// Stand-in for the engine's colliders (not the engine): each is a world axis-aligned box.
using System.Collections.Generic;
namespace UnityEngine
{
    public class Collider : Component
    {
        internal static readonly List<Collider> All = new List<Collider>();
        public Collider() { All.Add(this); }
        public bool enabled = true, isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual Bounds Local => new Bounds(Vector3.zero, Vector3.zero);

        static Vector3 Abs(Vector3 v) => new Vector3(System.Math.Abs(v.x), System.Math.Abs(v.y), System.Math.Abs(v.z));

        // The local box scaled by lossyScale, placed and rotated by the transform, then enclosed in a world-axis box.
        public Bounds bounds
        {
            get
            {
                Bounds l = Local; Transform t = transform; Vector3 s = t.lossyScale; Quaternion r = t.rotation;
                Vector3 e = Vector3.Scale(l.extents, s);
                Vector3 we = Abs(r * new Vector3(e.x, 0, 0)) + Abs(r * new Vector3(0, e.y, 0)) + Abs(r * new Vector3(0, 0, e.z));
                return new Bounds(t.position + r * Vector3.Scale(l.center, s), we * 2);
            }
        }
        public Vector3 ClosestPointOnBounds(Vector3 position) { Bounds b = bounds; return Vector3.Max(b.min, Vector3.Min(b.max, position)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Bounds Local => new Bounds(center, size);
    }

    public class MeshCollider : Collider
    {
        public Bounds LocalBounds = new Bounds(Vector3.zero, Vector3.one); // stand-in only: the mesh's local bounds, set by the scene
        internal override Bounds Local => LocalBounds;
    }

    public class BoxCollider2D : Behaviour { }

    public class PhysicMaterial : Object { public float dynamicFriction = 0.6f; }
}
