// Stand-in for the Unity engine's colliders, Rigidbody, ray casts and contacts: boxes only, no dynamics (plain engine stand-in, not Unity's code).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        internal bool IsLive => this != null && gameObject.activeInHierarchy;

        // The object that takes this collider's messages: its Rigidbody's object (on it or an
        // ancestor), else its own object.
        internal GameObject Body
        {
            get
            {
                var body = GetComponentInParent<Rigidbody>();
                return body != null ? body.gameObject : gameObject;
            }
        }

        // World-space axis-aligned box around the collider.
        internal abstract void WorldBox(out Vector3 min, out Vector3 max);

        // Ray parameter t (point = origin + t * direction) where the ray enters the collider.
        internal abstract bool Intersect(Ray ray, out float t);
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; } = Vector3.zero;
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;

        internal override void WorldBox(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3(center.x + size.x * ((i & 1) == 0 ? -0.5f : 0.5f),
                    center.y + size.y * ((i & 2) == 0 ? -0.5f : 0.5f), center.z + size.z * ((i & 4) == 0 ? -0.5f : 0.5f));
                Vector3 p = transform.TransformPoint(corner);
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
        }

        // Slab test in the box's local space, so rotation and scale count. A ray starting inside
        // the box does not hit it (as in the engine).
        internal override bool Intersect(Ray ray, out float t)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float half = (axis == 0 ? size.x : axis == 1 ? size.y : size.z) * 0.5f;
                if (Mathf.Abs(da) < 1e-9f)
                {
                    if (oa < -half || oa > half)
                    {
                        t = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (-half - oa) / da, t2 = (half - oa) / da;
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            t = enter;
            return enter >= 0f && enter <= exit;
        }
    }

    // Stored settings only: nothing moves by physics here.
    public class Rigidbody : Component
    {
        [field: SerializeField] public float sleepThreshold { get; set; } = 0.005f;
    }

    public class Collision
    {
        internal Collision(GameObject gameObject, Collider collider)
        {
            this.gameObject = gameObject;
            this.collider = collider;
        }

        public GameObject gameObject { get; }
        public Collider collider { get; }
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        // The hit Rigidbody's transform, else the collider's (as in the engine).
        public Transform transform => collider != null ? collider.Body.transform : null;
    }

    public static class Physics
    {
        // Nearest hit among active colliders whose object's layer is in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            float length = ray.direction.magnitude;
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.IsLive || (layerMask & (1 << collider.gameObject.layer)) == 0)
                    continue;
                if (!collider.Intersect(ray, out float t) || t * length > maxDistance)
                    continue;
                if (found && t * length >= hitInfo.distance)
                    continue;
                hitInfo = new RaycastHit { collider = collider, point = ray.origin + ray.direction * t, distance = t * length };
                found = true;
            }
            return found;
        }

        // Pairs touching last frame (both orders); apart or destroyed pairs drop out on the next pass.
        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>(new PairComparer());

        // Overlapping world boxes where one side has a Rigidbody: OnCollisionEnter once per new
        // contact, to each side's body object, naming the other side's body object.
        internal static void UpdateContacts()
        {
            var colliders = new List<Collider>();
            var mins = new List<Vector3>();
            var maxs = new List<Vector3>();
            var hasBody = new List<bool>();
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.IsLive)
                    continue;
                collider.WorldBox(out var min, out var max);
                colliders.Add(collider);
                mins.Add(min);
                maxs.Add(max);
                hasBody.Add(collider.GetComponentInParent<Rigidbody>() != null);
            }

            var now = new HashSet<(Collider, Collider)>(new PairComparer());
            var fresh = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (!hasBody[i] && !hasBody[j])
                        continue;
                    if (mins[i].x > maxs[j].x || mins[j].x > maxs[i].x || mins[i].y > maxs[j].y || mins[j].y > maxs[i].y ||
                        mins[i].z > maxs[j].z || mins[j].z > maxs[i].z)
                        continue;
                    var pair = (colliders[i], colliders[j]);
                    if (ReferenceEquals(pair.Item1.Body, pair.Item2.Body))
                        continue;
                    now.Add(pair);
                    now.Add((pair.Item2, pair.Item1));
                    if (!_touching.Contains(pair))
                        fresh.Add(pair);
                }
            }
            _touching = now;

            foreach (var (a, b) in fresh)
            {
                GameObject bodyA = a.Body, bodyB = b.Body;
                EngineHost.SendMessageTo(bodyA.transform, "OnCollisionEnter", new Collision(bodyB, b));
                EngineHost.SendMessageTo(bodyB.transform, "OnCollisionEnter", new Collision(bodyA, a));
            }
        }

        internal static void ResetContacts() => _touching.Clear();

        private sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) p, (Collider, Collider) q) =>
                ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2);

            public int GetHashCode((Collider, Collider) p) =>
                RuntimeHelpers.GetHashCode(p.Item1) * 397 ^ RuntimeHelpers.GetHashCode(p.Item2);
        }
    }
}
