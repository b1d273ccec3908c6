// Stands in for Unity's 2D physics: Rigidbody2D, box/circle/capsule colliders (as boxes, a circle meeting a box as a circle), contacts, triggers and casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Bodies have a velocity but no rotation or angular velocity, so FreezeRotation has no effect,
    /// whereas Unity rotates bodies unless it is set. Each Simulate step adds gravity to dynamic
    /// velocities, moves non-static bodies by their velocity, and tests most collider pairs as
    /// axis-aligned world boxes. A solid contact only pushes dynamic bodies apart and removes the
    /// velocity into the contact, with no friction or bounce, unlike Unity's default physics
    /// material, which has friction. Enter, Stay and Exit messages come from comparing this step's
    /// touching pairs with the last step's.
    /// </summary>
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    // Positions are the transforms' world positions; velocities are world units per second.
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] internal RigidbodyType2D m_BodyType;
        [SerializeField] internal float m_Mass = 1, m_GravityScale = 1;
        [SerializeField] internal RigidbodyConstraints2D m_Constraints;
        [SerializeField] internal bool m_Simulated = true;
        public Vector2 velocity { get; set; }
        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; if (value == RigidbodyType2D.Static) velocity = Vector2.zero; } }
        public float mass { get { return m_Mass; } set { m_Mass = Math.Max(0.0001f, value); } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public RigidbodyConstraints2D constraints { get { return m_Constraints; } set { m_Constraints = value; } }
        public Vector2 position { get { return transform.position; } set { var p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); } }
        internal bool Active => !m_destroyed && m_Simulated && gameObject.activeInHierarchy;
        internal override void EngineActivate() => Physics2D.s_bodies.Add(this);
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] internal bool m_IsTrigger;
        [SerializeField] internal Vector2 m_Offset;
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.m_parent)
                    foreach (var c in t.m_gameObject.m_components) if (c is Rigidbody2D rb && !rb.m_destroyed) return rb;
                return null;
            }
        }
        internal abstract Vector2 LocalSize { get; }
        // World box: the local box's corners through the transform (so scale and rotation count).
        public Bounds bounds
        {
            get
            {
                var t = transform; var h = LocalSize / 2;
                Vector3 p = t.position, s = t.lossyScale; var r = t.rotation;
                Vector2 Corner(float x, float y) => p + r * new Vector3((m_Offset.x + x) * s.x, (m_Offset.y + y) * s.y, 0);
                Vector2 a = Corner(-h.x, -h.y), b = Corner(h.x, h.y), c = Corner(h.x, -h.y), d = Corner(-h.x, h.y);
                var mn = Vector2.Min(Vector2.Min(a, b), Vector2.Min(c, d));
                var mx = Vector2.Max(Vector2.Max(a, b), Vector2.Max(c, d));
                return new Bounds((mn + mx) / 2, mx - mn);
            }
        }
        internal override void EngineEnable() => Physics2D.s_colliders.Add(this);
        internal override void EngineDisable() => Physics2D.s_colliders.Remove(this);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] internal Vector2 m_Size = Vector2.one;
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        internal override Vector2 LocalSize => m_Size;
    }
    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] internal float m_Radius = 0.5f;
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        internal override Vector2 LocalSize => Vector2.one * (2 * m_Radius);
    }
    public sealed class CapsuleCollider2D : Collider2D
    {
        [SerializeField] internal Vector2 m_Size = new Vector2(0.5f, 1);
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        /// <summary>
        /// Unity gives a capsule rounded ends, but here it is only a box of this size. A circle is
        /// also treated as its box in every test except against a box.
        /// </summary>
        internal override Vector2 LocalSize => m_Size;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    // As seen from the receiving object: collider, gameObject and rigidbody are the other one's.
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        const float ContactOffset = 0.01f;
        internal static readonly HashSet<Collider2D> s_colliders = new HashSet<Collider2D>();
        internal static readonly HashSet<Rigidbody2D> s_bodies = new HashSet<Rigidbody2D>();
        static readonly int[] s_layerIgnore = new int[32];
        struct Contact { public Collider2D a, b; public bool trigger; public string message; public Vector2 point, normal; }
        static Dictionary<long, Contact> s_contacts = new Dictionary<long, Contact>();
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static bool autoSimulation { get; set; } = true;

        internal static void ResetAll()
        {
            s_colliders.Clear(); s_bodies.Clear(); s_contacts.Clear();
            Array.Clear(s_layerIgnore, 0, 32);
            gravity = new Vector2(0, -9.81f); autoSimulation = true;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { s_layerIgnore[layer1] |= 1 << layer2; s_layerIgnore[layer2] |= 1 << layer1; }
            else { s_layerIgnore[layer1] &= ~(1 << layer2); s_layerIgnore[layer2] &= ~(1 << layer1); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => (s_layerIgnore[layer1] & (1 << layer2)) != 0;

        class Shape { public Collider2D col; public Rigidbody2D body; public Vector2 min, max, prevMin, prevMax; public bool circle; }

        // One step: integrate bodies, push dynamic bodies out of solid colliders (zeroing velocity into the
        // contact), then send Enter/Stay/Exit messages for collisions and triggers.
        public static void Simulate(float dt)
        {
            if (dt <= 0) return;
            s_bodies.RemoveWhere(b => b.m_destroyed);
            var prev = new Dictionary<Rigidbody2D, Vector2>();
            foreach (var b in s_bodies.ToArray())
            {
                if (!b.Active || b.m_BodyType == RigidbodyType2D.Static) continue;
                var c = b.m_Constraints;
                if (b.m_BodyType == RigidbodyType2D.Dynamic)
                {
                    var v = b.velocity + gravity * b.m_GravityScale * dt;
                    if ((c & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                    if ((c & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                    b.velocity = v;
                }
                var d = b.velocity * dt;
                prev[b] = d;
                if (d != Vector2.zero) b.position += d;
            }

            var shapes = new List<Shape>();
            foreach (var col in s_colliders.ToArray())
            {
                if (!col || !col.m_active) continue;
                var body = col.attachedRigidbody;
                if (body != null && !body.m_Simulated) continue;
                var bd = col.bounds;
                var s = new Shape { col = col, body = body, min = bd.min, max = bd.max, circle = col is CircleCollider2D };
                var moved = body != null && prev.TryGetValue(body, out var d) ? d : Vector2.zero;
                s.prevMin = s.min - moved; s.prevMax = s.max - moved;
                shapes.Add(s);
            }
            shapes.Sort((a, b) => a.min.x.CompareTo(b.min.x));

            float tol = ContactOffset;
            var pairs = new List<(Shape, Shape)>();
            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count && shapes[j].min.x <= shapes[i].max.x + tol; j++)
                {
                    Shape A = shapes[i], B = shapes[j];
                    if (A.body == null && B.body == null || A.body == B.body) continue;
                    if (GetIgnoreLayerCollision(A.col.gameObject.layer, B.col.gameObject.layer)) continue;
                    pairs.Add((A, B));
                }
            // Body-against-body pairs first, so the last push on a body comes from what does not move.
            var now = new Dictionary<long, Contact>();
            var events = new List<Contact>();
            foreach (var (A, B) in pairs.Where(x => Fixed(x) == 0).Concat(pairs.Where(x => Fixed(x) == 1)))
            {
                bool trigger = A.col.m_IsTrigger || B.col.m_IsTrigger;
                float gx = Math.Max(A.min.x - B.max.x, B.min.x - A.max.x), gy = Math.Max(A.min.y - B.max.y, B.min.y - A.max.y);
                if (trigger ? gx > 0 || gy > 0 : gx > tol || gy > tol) continue;
                var e = new Contact { a = A.col, b = B.col, trigger = trigger };
                if (!trigger)
                {
                    bool dynA = A.body != null && A.body.m_BodyType == RigidbodyType2D.Dynamic, dynB = B.body != null && B.body.m_BodyType == RigidbodyType2D.Dynamic;
                    if (!dynA && !dynB) continue;
                    var n = Resolve(A, B, dynA, dynB, gx, gy);
                    if (n == null) continue;
                    e.normal = n.Value;
                    e.point = new Vector2((Math.Max(A.min.x, B.min.x) + Math.Min(A.max.x, B.max.x)) / 2, (Math.Max(A.min.y, B.min.y) + Math.Min(A.max.y, B.max.y)) / 2);
                }
                long key = A.col.m_id < B.col.m_id ? ((long)A.col.m_id << 32) | (uint)B.col.m_id : ((long)B.col.m_id << 32) | (uint)A.col.m_id;
                e.message = (trigger ? "OnTrigger" : "OnCollision") + (s_contacts.ContainsKey(key) ? "Stay2D" : "Enter2D");
                now[key] = e;
                events.Add(e);
            }
            foreach (var kv in s_contacts)
                if (!now.ContainsKey(kv.Key))
                {
                    var e = kv.Value;
                    e.message = e.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D";
                    e.normal = Vector2.zero;
                    events.Add(e);
                }
            s_contacts = now;
            foreach (var e in events)
            {
                if (e.trigger) { Deliver(e.a, e.b, e.message, () => e.b); Deliver(e.b, e.a, e.message, () => e.a); }
                else { Deliver(e.a, e.b, e.message, () => Make(e.a, e.b, e, 1)); Deliver(e.b, e.a, e.message, () => Make(e.b, e.a, e, -1)); }
            }
        }

        static int Fixed((Shape, Shape) p) =>
            p.Item1.body == null || p.Item2.body == null || p.Item1.body.m_BodyType != RigidbodyType2D.Dynamic || p.Item2.body.m_BodyType != RigidbodyType2D.Dynamic ? 1 : 0;

        // Push along the axis the bodies met on (from where they were before this step), else the shallower one; a
        // circle against a box meets it at the box's closest point (so it slides over corners). Returns the contact
        // normal pointing from B towards A, or null when a circle misses the box's corner.
        static Vector2? Resolve(Shape A, Shape B, bool dynA, bool dynB, float gx, float gy)
        {
            float tol = ContactOffset, depth;
            Vector2 n;
            if (A.circle != B.circle && Round(A.circle ? A : B, A.circle ? B : A, out n, out depth))
            {
                if (depth < -tol) return null;
                if (B.circle) n = -n;
            }
            else
            {
                if (A.prevMin.y >= B.prevMax.y - tol) n = Vector2.up;
                else if (A.prevMax.y <= B.prevMin.y + tol) n = Vector2.down;
                else if (A.prevMax.x <= B.prevMin.x + tol) n = Vector2.left;
                else if (A.prevMin.x >= B.prevMax.x - tol) n = Vector2.right;
                else if (gx > gy) n = (A.min.x + A.max.x) < (B.min.x + B.max.x) ? Vector2.left : Vector2.right;
                else n = (A.min.y + A.max.y) < (B.min.y + B.max.y) ? Vector2.down : Vector2.up;
                depth = -(n.x != 0 ? gx : gy);
            }
            if (depth > 0)
            {
                float shareA = dynA && dynB ? B.body.m_Mass / (A.body.m_Mass + B.body.m_Mass) : dynA ? 1 : 0;
                if (dynA) Move(A, n * (depth * shareA));
                if (dynB) Move(B, -n * (depth * (1 - shareA)));
            }
            if (dynA) A.body.velocity = Stop(A.body.velocity, n);
            if (dynB) B.body.velocity = Stop(B.body.velocity, -n);
            return n;
        }
        // False when the circle's centre is inside the box.
        static bool Round(Shape c, Shape box, out Vector2 n, out float depth)
        {
            Vector2 centre = (c.min + c.max) / 2, d = centre - Vector2.Max(box.min, Vector2.Min(box.max, centre));
            float dist = d.magnitude;
            n = dist > 1e-5f ? d / dist : Vector2.zero;
            depth = (c.max.x - c.min.x) / 2 - dist;
            return dist > 1e-5f;
        }
        static Vector2 Stop(Vector2 v, Vector2 n) { float into = Vector2.Dot(v, n); return into < 0 ? v - n * into : v; }
        static void Move(Shape s, Vector2 d)
        {
            var c = s.body.m_Constraints;
            if ((c & RigidbodyConstraints2D.FreezePositionX) != 0) d.x = 0;
            if ((c & RigidbodyConstraints2D.FreezePositionY) != 0) d.y = 0;
            if (d == Vector2.zero) return;
            s.body.position += d;
            s.min += d; s.max += d;
        }

        // Messages go to the collider's object and, if different, its rigidbody's object (an argument is made only if needed).
        static void Deliver(Collider2D self, Collider2D other, string message, Func<object> makeArg)
        {
            if (!self || !other || !self.gameObject.activeInHierarchy) return;
            object arg = null;
            void To(GameObject go)
            {
                var list = go.m_components;
                for (int i = 0; i < list.Count; i++)
                    if (list[i] is MonoBehaviour mb && !mb.m_destroyed && Messages.Find(mb.GetType(), message) != null)
                        Messages.Send(mb, message, arg ?? (arg = makeArg()));
            }
            To(self.gameObject);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) To(rb.gameObject);
        }
        static Collision2D Make(Collider2D self, Collider2D other, Contact e, float sign) => new Collision2D
        {
            collider = other, rigidbody = other.attachedRigidbody,
            contacts = e.normal == Vector2.zero ? new ContactPoint2D[0] : new[] { new ContactPoint2D { point = e.point, normal = e.normal * sign } }
        };

        static IEnumerable<Collider2D> Queryable(int layerMask) =>
            s_colliders.Where(c => c && c.m_active && (layerMask & (1 << c.gameObject.layer)) != 0);

        // Ray against boxes grown by half the cast box (so a zero box is a plain ray).
        static RaycastHit2D Cast(Vector2 origin, Vector2 half, Vector2 dir, float distance, int layerMask)
        {
            dir = dir.normalized;
            var best = new RaycastHit2D();
            float bestT = float.MaxValue;
            foreach (var c in Queryable(layerMask))
            {
                // Each collider is tested as its axis-aligned bounds box. A ray can therefore hit
                // the empty corner of a circle's box or of a rotated collider's box, where Unity's
                // real shape would be missed.
                var b = c.bounds;
                Vector2 mn = (Vector2)b.min - half, mx = (Vector2)b.max + half;
                float t0 = 0, t1 = distance; Vector2 n = Vector2.zero; bool ok = true;
                for (int a = 0; a < 2 && ok; a++)
                {
                    if (Math.Abs(dir[a]) < 1e-9f) { ok = origin[a] >= mn[a] && origin[a] <= mx[a]; continue; }
                    float ta = (mn[a] - origin[a]) / dir[a], tb = (mx[a] - origin[a]) / dir[a];
                    var na = Vector2.zero; na[a] = -Math.Sign(dir[a]);
                    if (ta > tb) { var x = ta; ta = tb; tb = x; }
                    if (ta > t0) { t0 = ta; n = na; }
                    t1 = Math.Min(t1, tb);
                    ok = t0 <= t1;
                }
                if (!ok || t0 >= bestT) continue;
                bestT = t0;
                var p = origin + dir * t0;
                best = new RaycastHit2D { collider = c, distance = t0, point = p - Vector2.Scale(n, half) };
            }
            return best;
        }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => Cast(origin, Vector2.zero, direction, distance, layerMask);
        /// <summary>
        /// The angle argument is ignored, so the cast box stays axis-aligned, whereas Unity rotates
        /// the box by angle degrees.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) => Cast(origin, size / 2, direction, distance, layerMask);
    }
}
