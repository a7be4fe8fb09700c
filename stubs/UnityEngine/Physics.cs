// Stand-in for the Unity engine's physics: colliders as axis-aligned boxes and spheres on layers, Raycast/OverlapBox,
// trigger messages, CharacterController.Move (out of overlaps, up steps) and gravity-driven Rigidbodies.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct LayerMask
    {
        /// <summary>Named layers: Unity's built-in ones and the game's "ObjectTriggers" (16, the objects' layer).</summary>
        private static readonly Dictionary<string, int> names = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "ObjectTriggers", 16 },
        };

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
                if (names.TryGetValue(n, out int layer)) mask |= 1 << layer;
            return mask;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        internal Collider hitCollider;
        internal Vector3 hitPoint;
        internal float hitDistance;

        public Collider collider { get { return hitCollider; } }
        public Vector3 point { get { return hitPoint; } }
        public float distance { get { return hitDistance; } }

        /// <summary>The transform of the collider's rigidbody if it has one, else the collider's.</summary>
        public Transform transform
        {
            get
            {
                if (hitCollider == null) return null;
                Rigidbody rb = hitCollider.attachedRigidbody;
                return rb != null ? rb.transform : hitCollider.transform;
            }
        }
    }

    /// <summary>World axis-aligned box.</summary>
    internal struct Box
    {
        public Vector3 min, max;

        public Box(Vector3 min, Vector3 max) { this.min = min; this.max = max; }

        public static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

        public static Vector3 With(Vector3 v, int axis, float f)
        {
            if (axis == 0) v.x = f; else if (axis == 1) v.y = f; else v.z = f;
            return v;
        }

        public Box Encapsulate(Box b)
        {
            return new Box(new Vector3(Math.Min(min.x, b.min.x), Math.Min(min.y, b.min.y), Math.Min(min.z, b.min.z)),
                           new Vector3(Math.Max(max.x, b.max.x), Math.Max(max.y, b.max.y), Math.Max(max.z, b.max.z)));
        }

        /// <summary>Overlap on one axis, by more than eps.</summary>
        public bool Overlaps(Box b, int axis, float eps)
        {
            return Get(min, axis) < Get(b.max, axis) - eps && Get(max, axis) > Get(b.min, axis) + eps;
        }

        public bool Overlaps(Box b) { return Overlaps(b, 0, 0) && Overlaps(b, 1, 0) && Overlaps(b, 2, 0); }

        public Box Shift(Vector3 v) { return new Box(min + v, max + v); }

        public Vector3 Closest(Vector3 p)
        {
            return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        }

        /// <summary>Entry distance of the ray (dir normalized), or -1 if missed or the origin is inside.</summary>
        public float Intersect(Vector3 o, Vector3 d)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int a = 0; a < 3; a++)
            {
                float oa = Get(o, a), da = Get(d, a), lo = Get(min, a), hi = Get(max, a);
                if (Math.Abs(da) < 1e-8f)
                {
                    if (oa < lo || oa > hi) return -1;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmin > tmax || tmin < 0 ? -1 : tmin;
        }

        /// <summary>The box of the given extents around center, turned by rotation.</summary>
        public static Box Around(Vector3 center, Vector3 half, Quaternion rotation)
        {
            Vector3 e = Vector3.zero;
            Vector3[] axes = { rotation * new Vector3(half.x, 0, 0), rotation * new Vector3(0, half.y, 0), rotation * new Vector3(0, 0, half.z) };
            foreach (Vector3 a in axes) e += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
            return new Box(center - e, center + e);
        }
    }

    /// <summary>Counts while enabled and its gameObject is active in the hierarchy.</summary>
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The Rigidbody on this object or the nearest parent with one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>What moves this collider: the nearest Rigidbody or CharacterController on it or a parent; null if static.</summary>
        internal Component Mover
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Component m = (Component)t.GetComponent<Rigidbody>() ?? t.GetComponent<CharacterController>();
                    if (m != null) return m;
                }
                return null;
            }
        }

        internal bool Live { get { return enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; } }

        internal abstract Box Bounds { get; }

        /// <summary>Whether this collider's shape overlaps the box.</summary>
        internal virtual bool Overlaps(Box b) { return Bounds.Overlaps(b); }

        /// <summary>Entry distance of the ray (dir normalized), or -1.</summary>
        internal virtual float Intersect(Vector3 o, Vector3 d) { return Bounds.Intersect(o, d); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The box's corners through the transform, boxed again on the world axes.</summary>
        internal override Box Bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
                return Box.Around(transform.TransformPoint(center), s, transform.rotation);
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }

        internal override Box Bounds
        {
            get { float r = WorldRadius; Vector3 c = WorldCenter; return new Box(c - Vector3.one * r, c + Vector3.one * r); }
        }

        internal override bool Overlaps(Box b) { float r = WorldRadius; return (b.Closest(WorldCenter) - WorldCenter).sqrMagnitude < r * r; }

        internal override float Intersect(Vector3 o, Vector3 d)
        {
            Vector3 oc = o - WorldCenter;
            float r = WorldRadius, bq = Vector3.Dot(oc, d), cq = oc.sqrMagnitude - r * r;
            if (cq <= 0) return -1;
            float disc = bq * bq - cq;
            if (disc < 0) return -1;
            float t = -bq - (float)Math.Sqrt(disc);
            return t < 0 ? -1 : t;
        }
    }

    /// <summary>
    /// The capsule is approximated by an upright box of width 2*radius and the given height around center. Move first lets the
    /// box out of solid colliders it starts inside (along the shortest way), then slides it axis by axis (y, x, z) against
    /// solid colliders; a grounded box stopped sideways climbs a step up to stepOffset high (up, across, down again). Other
    /// CharacterControllers do not block it.
    /// </summary>
    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public Vector3 center;
        public float stepOffset = 0.3f;
        [NonSerialized] private bool _grounded;

        /// <summary>Whether the last Move was stopped by a solid collider below.</summary>
        public bool isGrounded { get { return _grounded; } }

        internal override Box Bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z)), h = Math.Max(height * Math.Abs(s.y), 2 * r) * 0.5f;
                Vector3 c = transform.TransformPoint(center), half = new Vector3(r, h, r);
                return new Box(c - half, c + half);
            }
        }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!Live) return CollisionFlags.None;
            Transform root = transform;
            Func<Collider, bool> solid = c => !(c is CharacterController) && !IsUnder(c.transform, root);
            transform.position += Physics.Depenetrate(Bounds, solid);
            CollisionFlags flags;
            Box box = Bounds;
            Vector3 moved = Physics.Sweep(box, motion, solid, out flags);
            if ((flags & CollisionFlags.Sides) != 0 && _grounded)
            {
                CollisionFlags side, down;
                Vector3 up = Physics.Sweep(box, Vector3.up * stepOffset, solid, out side);
                Vector3 over = Physics.Sweep(box.Shift(up), new Vector3(motion.x, 0, motion.z), solid, out side);
                Vector3 drop = Physics.Sweep(box.Shift(up + over), Vector3.up * (Math.Min(motion.y, 0) - up.y), solid, out down);
                if ((down & CollisionFlags.Below) != 0 && over.sqrMagnitude > new Vector3(moved.x, 0, moved.z).sqrMagnitude + 1e-6f)
                {
                    moved = up + over + drop;
                    flags = down | side;
                }
            }
            transform.position += moved;
            _grounded = (flags & CollisionFlags.Below) != 0;
            return flags;
        }

        private static bool IsUnder(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }
    }

    /// <summary>A non-kinematic body falls under Physics.gravity until its colliders rest on a solid one.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
    }

    public static class Physics
    {
        private const float Eps = 1e-3f;

        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>Trigger pairs overlapping at the last Simulate (in either order).</summary>
        private static HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>(new PairComparer());

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>Nearest collider (triggers too) on the mask hit within maxDistance; colliders holding the origin are missed.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = c.Intersect(origin, d);
                if (t < 0 || t > maxDistance || t >= best) continue;
                best = t;
                hitInfo = new RaycastHit { hitCollider = c, hitPoint = origin + d * t, hitDistance = t };
            }
            return hitInfo.hitCollider != null;
        }

        /// <summary>Colliders (triggers too) on the mask overlapping the box (turned boxes are boxed on the world axes).</summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            Box box = Box.Around(center, halfExtents, orientation);
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(box)) found.Add(c);
            return found.ToArray();
        }

        internal static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Host.objects)
                foreach (Component c in go.components)
                    if (c is Collider && ((Collider)c).Live) list.Add((Collider)c);
            return list;
        }

        /// <summary>
        /// Moves box by delta one axis at a time (y, x, z), stopping at the faces of solid (non-trigger) colliders that solid
        /// accepts; colliders the box already sinks into are passed through.
        /// </summary>
        internal static Vector3 Sweep(Box box, Vector3 delta, Func<Collider, bool> solid, out CollisionFlags flags)
        {
            flags = CollisionFlags.None;
            List<Box> walls = new List<Box>();
            foreach (Collider c in LiveColliders())
                if (!c.isTrigger && solid(c)) walls.Add(c.Bounds);
            Vector3 moved = Vector3.zero;
            foreach (int a in new[] { 1, 0, 2 })
            {
                float d = Box.Get(delta, a), allowed = d;
                if (d == 0) continue;
                foreach (Box w in walls)
                {
                    if (!box.Overlaps(w, (a + 1) % 3, Eps) || !box.Overlaps(w, (a + 2) % 3, Eps)) continue;
                    if (d < 0 && Box.Get(w.max, a) <= Box.Get(box.min, a) + Eps)
                        allowed = Math.Max(allowed, Math.Min(0, Box.Get(w.max, a) - Box.Get(box.min, a)));
                    else if (d > 0 && Box.Get(w.min, a) >= Box.Get(box.max, a) - Eps)
                        allowed = Math.Min(allowed, Math.Max(0, Box.Get(w.min, a) - Box.Get(box.max, a)));
                }
                if (allowed != d) flags |= a != 1 ? CollisionFlags.Sides : d < 0 ? CollisionFlags.Below : CollisionFlags.Above;
                moved = Box.With(moved, a, allowed);
                box.min = Box.With(box.min, a, Box.Get(box.min, a) + allowed);
                box.max = Box.With(box.max, a, Box.Get(box.max, a) + allowed);
            }
            return moved;
        }

        /// <summary>How far to move box so that it leaves the solid colliders it sinks into, each along its shortest way out.</summary>
        internal static Vector3 Depenetrate(Box box, Func<Collider, bool> solid)
        {
            Vector3 push = Vector3.zero;
            foreach (Collider c in LiveColliders())
            {
                Box w = c.Bounds;
                if (c.isTrigger || !solid(c) || !box.Overlaps(w, 0, Eps) || !box.Overlaps(w, 1, Eps) || !box.Overlaps(w, 2, Eps)) continue;
                Vector3 least = Vector3.zero;
                for (int a = 0; a < 3; a++)
                {
                    float up = Box.Get(w.max, a) - Box.Get(box.min, a), down = Box.Get(w.min, a) - Box.Get(box.max, a);
                    Vector3 way = Box.With(Vector3.zero, a, up < -down ? up : down);
                    if (a == 0 || way.sqrMagnitude < least.sqrMagnitude) least = way;
                }
                box = box.Shift(least);
                push += least;
            }
            return push;
        }

        /// <summary>The host calls this once per fixed step, after every FixedUpdate.</summary>
        internal static void Simulate(float deltaTime)
        {
            List<Collider> live = LiveColliders();
            MoveBodies(live, deltaTime);
            DispatchTriggers(live);
        }

        /// <summary>Non-kinematic bodies gain gravity and slide their solid colliders' box against other solid colliders.</summary>
        private static void MoveBodies(List<Collider> live, float dt)
        {
            foreach (GameObject go in Host.objects.ToArray())
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb == null || rb.isKinematic || !go.activeInHierarchy) continue;
                rb.velocity += gravity * dt;
                Box? own = null;
                foreach (Collider c in live)
                    if (!c.isTrigger && c.attachedRigidbody == rb) own = own == null ? c.Bounds : own.Value.Encapsulate(c.Bounds);
                Vector3 delta = rb.velocity * dt;
                if (own == null) { rb.transform.position += delta; continue; }
                CollisionFlags flags;
                Vector3 moved = Sweep(own.Value, delta, c => c.attachedRigidbody != rb, out flags);
                rb.transform.position += moved;
                rb.velocity = new Vector3(moved.x != delta.x ? 0 : rb.velocity.x, moved.y != delta.y ? 0 : rb.velocity.y,
                                          moved.z != delta.z ? 0 : rb.velocity.z);
            }
        }

        /// <summary>
        /// Pairs of live colliders that overlap, at least one a trigger and at least one moved by a Rigidbody or CharacterController
        /// (on it or a parent; not both by the same one), are compared with the last step's: new ones get OnTriggerEnter, kept ones OnTriggerStay, ones that no
        /// longer overlap while both still count get OnTriggerExit (a disabled, deactivated or destroyed one drops silently).
        /// Each message goes to both objects' behaviours, disabled ones too (and to a rigidbody's object holding the collider).
        /// </summary>
        private static void DispatchTriggers(List<Collider> live)
        {
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>(new PairComparer());
            List<(string, Collider, Collider)> events = new List<(string, Collider, Collider)>();
            Component[] movers = live.ConvertAll(c => c.Mover).ToArray();
            Box[] bounds = live.ConvertAll(c => c.Bounds).ToArray();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Component ma = movers[i], mb = movers[j];
                    if (ma == null && mb == null || a.gameObject == b.gameObject || ma != null && ma == mb) continue;
                    if (!bounds[i].Overlaps(bounds[j]) || !a.Overlaps(bounds[j]) || !b.Overlaps(bounds[i])) continue;
                    now.Add((a, b));
                    events.Add((pairs.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter", a, b));
                }
            HashSet<Collider> liveSet = new HashSet<Collider>(live, new RefComparer());
            foreach ((Collider a, Collider b) in pairs)
                if (!now.Contains((a, b)) && liveSet.Contains(a) && liveSet.Contains(b)) events.Add(("OnTriggerExit", a, b));
            pairs = now;
            foreach ((string msg, Collider a, Collider b) in events)
            {
                Send(a, msg, b);
                Send(b, msg, a);
            }
        }

        private static void Send(Collider to, string msg, Collider other)
        {
            if (to.destroyed) return;
            to.gameObject.SendMessageToAll(msg, other);
            Rigidbody rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != to.gameObject) rb.gameObject.SendMessageToAll(msg, other);
        }

        private sealed class RefComparer : IEqualityComparer<Collider>
        {
            public bool Equals(Collider a, Collider b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Collider c) { return RuntimeHelpers.GetHashCode(c); }
        }

        private sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) a, (Collider, Collider) b)
            {
                return ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2) ||
                       ReferenceEquals(a.Item1, b.Item2) && ReferenceEquals(a.Item2, b.Item1);
            }

            public int GetHashCode((Collider, Collider) p) { return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2); }
        }
    }
}
