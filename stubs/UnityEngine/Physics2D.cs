// Stands in for the Unity engine's 2D physics: colliders, rigidbodies (state only), raycasts and contact messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1f, mass = 1f, drag, angularDrag = 0.05f;
        public RigidbodyType2D bodyType;
        public bool simulated = true, freezeRotation;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 position => transform.position;
        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (bodyType == RigidbodyType2D.Dynamic) velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }
        public void MovePosition(Vector2 p) { var t = transform; t.position = new Vector3(p.x, p.y, t.position.z); }
    }

    struct Shape2D
    {
        public Vector2 c, h;
        public float r;
        public bool circle;
        public Vector2 Closest(Vector2 p)
        {
            if (!circle) return new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
            var d = p - c;
            return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
        }
        public bool Contains(Vector2 p) => circle ? (p - c).sqrMagnitude <= r * r : Mathf.Abs(p.x - c.x) <= h.x && Mathf.Abs(p.y - c.y) <= h.y;
        public static bool Overlap(Shape2D a, Shape2D b)
        {
            if (!a.circle && !b.circle) return Mathf.Abs(a.c.x - b.c.x) < a.h.x + b.h.x && Mathf.Abs(a.c.y - b.c.y) < a.h.y + b.h.y;
            if (a.circle && b.circle) return (a.c - b.c).sqrMagnitude < (a.r + b.r) * (a.r + b.r);
            var box = a.circle ? b : a;
            var cir = a.circle ? a : b;
            return (cir.c - box.Closest(cir.c)).sqrMagnitude < cir.r * cir.r;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Collider2D() { Physics2D._all.Add(this); }

        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();
        internal Vector2 worldCenter => transform.TransformPoint(offset);
        internal virtual Shape2D shape => new Shape2D { c = worldCenter };
        internal bool live => !_destroyed && enabled && !(gameObject is null) && gameObject.live;
        public Bounds bounds
        {
            get
            {
                var s = shape;
                var ext = s.circle ? new Vector2(s.r, s.r) : s.h;
                return new Bounds(new Vector3(s.c.x, s.c.y, transform.position.z), new Vector3(ext.x * 2f, ext.y * 2f, 0f));
            }
        }
        public bool OverlapPoint(Vector2 point) => shape.Contains(point);
        public bool IsTouching(Collider2D other) => Shape2D.Overlap(shape, other.shape);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Shape2D shape
        {
            get
            {
                var s = transform.lossyScale;
                return new Shape2D { c = worldCenter, h = new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) * 0.5f };
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Shape2D shape
        {
            get
            {
                var s = transform.lossyScale;
                return new Shape2D { c = worldCenter, r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)), circle = true };
            }
        }
    }

    public struct RaycastHit2D
    {
        internal Collider2D _collider;
        public Vector2 point, normal, centroid;
        public float distance, fraction;
        public Collider2D collider => _collider;
        public Transform transform => _collider is null ? null : _collider.transform;
        public Rigidbody2D rigidbody => _collider is null ? null : _collider.attachedRigidbody;
        public static implicit operator bool(RaycastHit2D hit) => !(hit._collider is null);
    }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
        public Collider2D collider, otherCollider;
        public Rigidbody2D rigidbody, otherRigidbody;
    }

    public class Collision2D
    {
        public Collider2D collider, otherCollider;
        public Rigidbody2D rigidbody, otherRigidbody;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts = new ContactPoint2D[0];
        public bool enabled = true;
        public GameObject gameObject => collider is null ? null : collider.gameObject;
        public Transform transform => collider is null ? null : collider.transform;
        public int contactCount => contacts.Length;
        public ContactPoint2D GetContact(int index) => contacts[index];
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers = true;

        internal static readonly List<Collider2D> _all = new List<Collider2D>();
        static Dictionary<long, Pair> _pairs = new Dictionary<long, Pair>();

        sealed class Pair
        {
            public Collider2D a, b;
            public bool trigger;
            public long key;
        }

        static List<Collider2D> Live()
        {
            _all.RemoveAll(c => c._destroyed);
            return _all.FindAll(c => c.live);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            var best = new RaycastHit2D();
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) continue;
                if (!RayShape(origin, dir, c.shape, out float t, out Vector2 n) || t > distance) continue;
                if (!(best._collider is null) && t >= best.distance) continue;
                best = new RaycastHit2D
                {
                    _collider = c, point = origin + dir * t, centroid = origin + dir * t, normal = n, distance = t,
                    fraction = float.IsInfinity(distance) || distance <= 0f ? 0f : t / distance,
                };
            }
            return best;
        }

        public static Collider2D OverlapPoint(Vector2 point) => OverlapPoint(point, DefaultRaycastLayers);
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) => OverlapCircle(point, 0f, layerMask);
        public static Collider2D OverlapCircle(Vector2 point, float radius) => OverlapCircle(point, radius, DefaultRaycastLayers);
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            var probe = new Shape2D { c = point, r = radius, circle = true };
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) continue;
                var s = c.shape;
                if (radius <= 0f ? s.Contains(point) : Shape2D.Overlap(s, probe)) return c;
            }
            return null;
        }

        static bool RayShape(Vector2 o, Vector2 d, Shape2D s, out float t, out Vector2 n)
        {
            t = 0f;
            n = -d;
            if (s.Contains(o)) return true;
            if (s.circle)
            {
                var m = o - s.c;
                float b = Vector2.Dot(m, d), disc = b * b - (m.sqrMagnitude - s.r * s.r);
                if (b > 0f || disc < 0f) return false;
                t = -b - Mathf.Sqrt(disc);
                n = (o + d * t - s.c).normalized;
                return true;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float lo = s.c[i] - s.h[i], hi = s.c[i] + s.h[i];
                if (Mathf.Abs(d[i]) < 1E-12f)
                {
                    if (o[i] < lo || o[i] > hi) return false;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                if (Mathf.Min(t1, t2) > tmin)
                {
                    tmin = Mathf.Min(t1, t2);
                    n = Vector2.zero;
                    n[i] = d[i] > 0f ? -1f : 1f;
                }
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
            }
            if (tmin > tmax || tmin < 0f) return false;
            t = tmin;
            return true;
        }

        // After FixedUpdate: Enter/Stay/Exit messages for overlapping pairs where a side has a Rigidbody2D.
        internal static void Step()
        {
            var live = Live();
            var bodies = live.ConvertAll(c => c.attachedRigidbody);
            var shapes = live.ConvertAll(c => c.shape);
            var now = new Dictionary<long, Pair>();
            var order = new List<Pair>();
            for (int i = 0; i < live.Count; i++)
            {
                var ra = bodies[i];
                if (ra is null || !ra.simulated) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    var rb = bodies[j];
                    if (j == i || ReferenceEquals(ra, rb) || (!(rb is null) && (j < i || !rb.simulated))) continue;
                    if (!Shape2D.Overlap(shapes[i], shapes[j])) continue;
                    Collider2D a = live[i], b = live[j];
                    if (a.GetInstanceID() > b.GetInstanceID()) { var x = a; a = b; b = x; }
                    long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
                    if (now.ContainsKey(key)) continue;
                    var p = _pairs.TryGetValue(key, out var old) ? old : new Pair { a = a, b = b, trigger = a.isTrigger || b.isTrigger, key = key };
                    now[key] = p;
                    order.Add(p);
                }
            }
            foreach (var kv in _pairs) if (!now.ContainsKey(kv.Key)) Dispatch(kv.Value, "Exit");
            var before = _pairs;
            _pairs = now;
            foreach (var p in order) Dispatch(p, before.ContainsKey(p.key) ? "Stay" : "Enter");
        }

        static void Dispatch(Pair p, string kind)
        {
            Send(p.a, p.b, kind, p.trigger);
            Send(p.b, p.a, kind, p.trigger);
        }

        static void Send(Collider2D self, Collider2D other, string kind, bool trigger)
        {
            if (self._destroyed || self.gameObject is null || !self.gameObject.live) return;
            object arg = other;
            if (!trigger)
            {
                Vector2 sc = self.shape.c, point = other.shape.Closest(sc), n = sc - point;
                if (n.sqrMagnitude < 1E-10f) n = sc - other.shape.c;
                n = n.sqrMagnitude < 1E-10f ? Vector2.up : n.normalized;
                Rigidbody2D mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
                var contact = new ContactPoint2D { point = point, normal = n, collider = other, otherCollider = self, rigidbody = theirs, otherRigidbody = mine };
                arg = new Collision2D
                {
                    collider = other, otherCollider = self, rigidbody = theirs, otherRigidbody = mine, contacts = new[] { contact },
                    relativeVelocity = (theirs is null ? Vector2.zero : theirs.velocity) - (mine is null ? Vector2.zero : mine.velocity),
                };
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + kind + "2D";
            var go = self.gameObject;
            foreach (var mb in go.GetComponents<MonoBehaviour>()) Messages.Send(mb, message, arg);
            var body = self.attachedRigidbody;
            if (!(body is null) && !ReferenceEquals(body.gameObject, go))
                foreach (var mb in body.gameObject.GetComponents<MonoBehaviour>()) Messages.Send(mb, message, arg);
        }
    }
}
