// Stands in for the Unity engine's 2D physics: colliders, rigidbodies (markers only), raycasts and trigger messages.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// This stub's Rigidbody2D is only a marker: it has no velocity, mass or gravity and moves
    /// nothing, unlike Unity's, which simulates the body. Here it only decides which colliders take
    /// part in trigger checks.
    /// </summary>
    public class Rigidbody2D : Component
    {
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
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// The box stays axis-aligned and ignores the transform's rotation, unlike Unity, whose
        /// BoxCollider2D turns with its object.
        /// </summary>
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
        public Vector2 point;
        public float distance;
        public Transform transform => _collider is null ? null : _collider.transform;
        public static implicit operator bool(RaycastHit2D hit) => !(hit._collider is null);
    }

    public static class Physics2D
    {
        internal static readonly List<Collider2D> _all = new List<Collider2D>();
        static HashSet<long> _pairs = new HashSet<long>();

        static List<Collider2D> Live()
        {
            _all.RemoveAll(c => c._destroyed);
            return _all.FindAll(c => c.live);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            var best = new RaycastHit2D();
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (!RayShape(origin, dir, c.shape, out float t) || t > distance) continue;
                if (!(best._collider is null) && t >= best.distance) continue;
                best = new RaycastHit2D { _collider = c, point = origin + dir * t, distance = t };
            }
            return best;
        }

        static bool RayShape(Vector2 o, Vector2 d, Shape2D s, out float t)
        {
            t = 0f;
            if (s.Contains(o)) return true;
            if (s.circle)
            {
                var m = o - s.c;
                float b = Vector2.Dot(m, d), disc = b * b - (m.sqrMagnitude - s.r * s.r);
                if (b > 0f || disc < 0f) return false;
                t = -b - Mathf.Sqrt(disc);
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
                tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
            }
            if (tmin > tmax || tmin < 0f) return false;
            t = tmin;
            return true;
        }

        // After FixedUpdate: OnTriggerEnter2D for the pairs that begin to overlap, where a side has a Rigidbody2D and a side is a trigger.
        internal static void Step()
        {
            var live = Live();
            var bodies = live.ConvertAll(c => c.attachedRigidbody);
            var shapes = live.ConvertAll(c => c.shape);
            var now = new HashSet<long>();
            var entered = new List<(Collider2D a, Collider2D b)>();
            for (int i = 0; i < live.Count; i++)
            {
                var ra = bodies[i];
                if (ra is null) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    var rb = bodies[j];
                    Collider2D a = live[i], b = live[j];
                    if (j == i || ReferenceEquals(ra, rb) || (!(rb is null) && j < i) || !(a.isTrigger || b.isTrigger)) continue;
                    if (!Shape2D.Overlap(shapes[i], shapes[j])) continue;
                    if (a.GetInstanceID() > b.GetInstanceID()) { var x = a; a = b; b = x; }
                    long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
                    if (now.Add(key) && !_pairs.Contains(key)) entered.Add((a, b));
                }
            }
            _pairs = now;
            // Only OnTriggerEnter2D is sent in this stub. Unity also sends OnTriggerStay2D and
            // OnTriggerExit2D, which never arrive here.
            foreach (var (a, b) in entered)
            {
                Send(a, b);
                Send(b, a);
            }
        }

        static void Send(Collider2D self, Collider2D other)
        {
            if (self._destroyed || self.gameObject is null || !self.gameObject.live) return;
            var go = self.gameObject;
            foreach (var mb in go.GetComponents<MonoBehaviour>()) Messages.Send(mb, "OnTriggerEnter2D", other);
            var body = self.attachedRigidbody;
            if (!(body is null) && !ReferenceEquals(body.gameObject, go))
                foreach (var mb in body.gameObject.GetComponents<MonoBehaviour>()) Messages.Send(mb, "OnTriggerEnter2D", other);
        }
    }
}
