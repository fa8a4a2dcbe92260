// Stand-in for the engine's physics queries, step and layer table (not the engine).
// Colliders are world axis-aligned boxes (see Collider.bounds); a moving body overlapping a static solid box
// is pushed out along the axis of least overlap; overlaps send OnTrigger*/OnCollision* messages as the engine does.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    public enum ConfigurableJointMotion { Locked, Limited, Free }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public struct RaycastHit
    {
        public Vector3 point, normal; public float distance; public Collider collider;
        /// <summary>
        /// Always the collider's own transform here. The engine gives the transform of the attached
        /// Rigidbody when there is one, so a hit on a child collider reports the body's object
        /// instead.
        /// </summary>
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
    }

    public struct ContactPoint { public Vector3 point; public Collider thisCollider, otherCollider; }

    public class Collision
    {
        public Collider collider; public ContactPoint[] contacts; public Vector3 impulse, relativeVelocity;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => rigidbody ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask() { names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI"; }
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static void SetLayerName(int layer, string name) => names[layer] = name; // stand-in only (project settings)
        public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(names, name);
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static float defaultContactOffset = 0.01f;
        static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>(); // pair -> is trigger

        static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        // Enabled colliders on active scene objects (registry kept by the Collider constructor).
        static List<Collider> Live()
        {
            Collider.All.RemoveAll(c => c.destroyed);
            return Collider.All.FindAll(c => c.enabled && c.go != null && c.go.Live);
        }
        static IEnumerable<Collider> Live(int mask, QueryTriggerInteraction q)
        {
            // UseGlobal counts as Collide here, because there is no global setting. The engine
            // follows Physics.queriesHitTriggers, which is true unless changed.
            foreach (var c in Live())
                if ((mask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore)) yield return c;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Raycast(origin, direction, out RaycastHit _, maxDistance, layerMask, q);

        // Slab test against each box; a ray starting inside a box does not hit it (as the engine).
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            hit = default;
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return false;
            float best = maxDistance;
            foreach (var c in Live(layerMask, q))
            {
                Bounds b = c.bounds;
                float tin = float.NegativeInfinity, tout = float.PositiveInfinity; int axis = -1; bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = At(origin, i), di = At(d, i), lo = At(b.min, i), hi = At(b.max, i);
                    if (di == 0) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / di, t2 = (hi - o) / di;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tin) { tin = t1; axis = i; }
                    if (t2 < tout) tout = t2;
                }
                if (miss || tin > tout || tin < 0 || tin > best) continue;
                best = tin;
                float s = -Math.Sign(At(d, axis));
                hit = new RaycastHit { point = origin + d * tin, distance = tin, collider = c, normal = new Vector3(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0) };
            }
            return hit.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Raycast(start, end - start, out hit, (end - start).magnitude, layerMask, q);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            foreach (var c in Live(layerMask, q))
                if ((c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius) return true;
            return false;
        }

        // One physics step; the frame driver calls it after each FixedUpdate.
        public static void Simulate(float step)
        {
            Rigidbody.All.RemoveAll(b => b.destroyed);
            foreach (var body in Rigidbody.All.ToArray()) if (body.go != null && body.go.Live) body.Step(step);

            var cs = Live();
            int n = cs.Count;
            var rbs = new Rigidbody[n]; var mn = new Vector3[n]; var mx = new Vector3[n]; var movers = new List<int>();
            for (int i = 0; i < n; i++)
            {
                if ((rbs[i] = cs[i].attachedRigidbody) != null) movers.Add(i);
                Bounds b = cs[i].bounds; mn[i] = b.min; mx[i] = b.max;
            }

            float e = defaultContactOffset;
            var now = new Dictionary<(Collider, Collider), bool>();
            var hits = new List<(Collider a, Collider b, bool trig, Vector3 point, Vector3 impulse, Vector3 rel)>();
            foreach (int i in movers)
                for (int j = 0; j < n; j++)
                {
                    Rigidbody ra = rbs[i], rb = rbs[j];
                    if (rb != null && j <= i || ReferenceEquals(ra, rb)) continue; // pair seen from the other body, or parts of one body
                    bool trig = cs[i].isTrigger || cs[j].isTrigger;
                    bool dynA = ra != null && !ra.isKinematic, dynB = rb != null && !rb.isKinematic;
                    if (!trig && !dynA && !dynB) continue;
                    if (mn[i].x > mx[j].x + e || mn[j].x > mx[i].x + e || mn[i].y > mx[j].y + e || mn[j].y > mx[i].y + e || mn[i].z > mx[j].z + e || mn[j].z > mx[i].z + e) continue;
                    Vector3 rel = (ra ? ra.velocity : Vector3.zero) - (rb ? rb.velocity : Vector3.zero);
                    Vector3 impulse = Vector3.zero;
                    // Only a pair with exactly one dynamic body is separated. Two non-kinematic
                    // bodies that overlap stay inside each other, though they still get
                    // OnCollision messages with a zero impulse; the engine pushes both apart.
                    if (!trig && dynA != dynB)
                    {
                        // The moving body loses its speed into the box once touching, and is pushed out along the axis of least overlap
                        int m = dynA ? i : j, s = dynA ? j : i; Rigidbody body = dynA ? ra : rb;
                        float depth = float.MaxValue; Vector3 normal = Vector3.zero;
                        for (int a = 0; a < 3; a++)
                        {
                            Vector3 axis = new Vector3(a == 0 ? 1 : 0, a == 1 ? 1 : 0, a == 2 ? 1 : 0);
                            float up = At(mx[s], a) - At(mn[m], a), down = At(mx[m], a) - At(mn[s], a);
                            if (up < depth) { depth = up; normal = axis; }
                            if (down < depth) { depth = down; normal = -axis; }
                        }
                        float into = -Vector3.Dot(body.velocity, normal);
                        // Only the speed along the normal is removed, so the body keeps all its
                        // sliding speed and never bounces. The engine applies the default
                        // material's friction, which slows that sliding.
                        if (into > 0) { body.velocity += normal * into; impulse = normal * (into * body.mass); }
                        if (depth > 0)
                        {
                            body.transform.position += normal * depth;
                            for (int k = 0; k < n; k++) if (rbs[k] == body) { mn[k] += normal * depth; mx[k] += normal * depth; }
                        }
                    }
                    now[(cs[i], cs[j])] = trig;
                    // Each collision reports one contact point: the centre of the overlap of the
                    // two bounds boxes, taken after the push-out has moved the body. The engine
                    // gives points on the touching surfaces, often several.
                    hits.Add((cs[i], cs[j], trig, (Vector3.Max(mn[i], mn[j]) + Vector3.Min(mx[i], mx[j])) * 0.5f, impulse, rel));
                }

            var old = contacts; contacts = now;
            // A pair that ends because a collider was disabled, deactivated or destroyed sends no Exit (as the engine).
            foreach (var p in old)
                if (!now.ContainsKey(p.Key) && !now.ContainsKey((p.Key.Item2, p.Key.Item1)) && Alive(p.Key.Item1) && Alive(p.Key.Item2))
                    Deliver(p.Key.Item1, p.Key.Item2, p.Value, "Exit", Vector3.zero, Vector3.zero, Vector3.zero);
            foreach (var h in hits)
            {
                bool was = old.ContainsKey((h.a, h.b)) || old.ContainsKey((h.b, h.a));
                Deliver(h.a, h.b, h.trig, was ? "Stay" : "Enter", h.point, h.impulse, h.rel);
            }
        }

        static bool Alive(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        static void Deliver(Collider a, Collider b, bool trig, string phase, Vector3 point, Vector3 impulse, Vector3 rel)
        {
            Send(a, b, trig, phase, point, impulse, rel);
            Send(b, a, trig, phase, point, impulse, -rel);
        }

        // To the collider's object and, if different, its Rigidbody's object.
        static void Send(Collider self, Collider other, bool trig, string phase, Vector3 point, Vector3 impulse, Vector3 rel)
        {
            if (!Alive(self)) return;
            object arg = trig ? (object)other : new Collision { collider = other, impulse = impulse, relativeVelocity = rel,
                contacts = new[] { new ContactPoint { point = point, thisCollider = self, otherCollider = other } } };
            string method = (trig ? "OnTrigger" : "OnCollision") + phase;
            GameObject go = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != go) body.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
