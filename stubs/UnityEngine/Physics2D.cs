// Stand-in for the Unity engine's 2D physics (Rigidbody2D, the 2D colliders, joints, Collision2D,
// RaycastHit2D, Physics2D). Nothing is simulated: no body moves, falls or collides by itself, joints
// hold nothing, materials change nothing. Bodies and colliders only hold their values; AddForce
// changes the velocity as one physics step would. Queries test the world bounding boxes of the
// enabled colliders (not their exact shapes), and contacts happen only when the host reports one
// (Physics2D.ReportContact, the player's `contact` command).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum CollisionDetectionMode2D { Discrete, Continuous }
    public enum CapsuleDirection2D { Vertical, Horizontal }

    public class Rigidbody2D : Component
    {
        private Vector2 m_Velocity;
        private float m_GravityScale = 1;
        private bool m_Simulated = true;
        private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        private float m_Mass = 1;
        private bool m_UseAutoMass;
        private CollisionDetectionMode2D m_CollisionDetectionMode;

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; } }
        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; } }
        public bool useAutoMass { get { return m_UseAutoMass; } set { m_UseAutoMass = value; } }
        /// <summary>With useAutoMass, the sum of density x world area over the attached colliders
        /// (the set value while there are none).</summary>
        public float mass
        {
            get
            {
                if (!m_UseAutoMass) return m_Mass;
                float sum = 0;
                bool any = false;
                foreach (Collider2D c in AttachedColliders()) { sum += c.density * c.WorldArea(); any = true; }
                return any ? sum : m_Mass;
            }
            set { m_Mass = value; }
        }
        public CollisionDetectionMode2D collisionDetectionMode { get { return m_CollisionDetectionMode; } set { m_CollisionDetectionMode = value; } }

        /// <summary>The velocity change of one physics step: force / mass x fixedDeltaTime, for a
        /// dynamic simulated body only. Nothing moves.</summary>
        public void AddForce(Vector2 force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic || !m_Simulated) return;
            m_Velocity += force * (Time.fixedDeltaTime / Math.Max(mass, 1e-4f));
        }

        /// <summary>The enabled colliders on active objects whose attached body is this one.</summary>
        internal IEnumerable<Collider2D> AttachedColliders()
        {
            foreach (GameObject go in Engine.Subtree(gameObject))
                if (go.activeInHierarchy)
                    foreach (Collider2D c in go.GetComponents<Collider2D>())
                        if (c.enabled && c.attachedRigidbody == this) yield return c;
        }

        internal override string Describe()
        {
            return "Rigidbody2D " + m_BodyType + (m_Simulated ? " simulated" : " not simulated") + " v=" + m_Velocity
                + " gravity " + Physics2D.N(m_GravityScale) + (m_UseAutoMass ? " auto mass " : " mass ") + Physics2D.N(mass)
                + (m_CollisionDetectionMode == CollisionDetectionMode2D.Continuous ? " continuous" : "");
        }
    }

    public class Collider2D : Behaviour
    {
        private float m_Density = 1;
        private Vector2 m_Offset;
        private bool m_IsTrigger;
        private PhysicsMaterial2D m_SharedMaterial;

        public float density { get { return m_Density; } set { m_Density = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public PhysicsMaterial2D sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; } }
        /// <summary>The Rigidbody2D on this object or on the nearest ancestor, else null.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>The outline in the object's local space, offset not yet applied (one array per path).</summary>
        internal virtual Vector2[][] LocalPaths() { return new Vector2[0][]; }
        /// <summary>The area in the object's local space.</summary>
        internal virtual float LocalArea() { return 0; }

        /// <summary>Every outline point in world space (offset applied, through localToWorldMatrix).</summary>
        internal Vector2[] WorldPoints()
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            List<Vector2> list = new List<Vector2>();
            foreach (Vector2[] path in LocalPaths())
                foreach (Vector2 p in path) list.Add(m.MultiplyPoint(p + m_Offset));
            return list.ToArray();
        }
        /// <summary>The world-space axis-aligned box around the shape; null for a shape without points.</summary>
        internal Rect? bounds
        {
            get
            {
                Vector2[] pts = WorldPoints();
                if (pts.Length == 0) return null;
                float x0 = pts.Min(p => p.x), y0 = pts.Min(p => p.y), x1 = pts.Max(p => p.x), y1 = pts.Max(p => p.y);
                return new Rect(x0, y0, x1 - x0, y1 - y0);
            }
        }
        internal float WorldArea()
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            return LocalArea() * Math.Abs(m[0, 0] * m[1, 1] - m[0, 1] * m[1, 0]);
        }

        internal virtual string Shape() { return ""; }
        internal override string Describe()
        {
            string s = GetType().Name + " " + Shape();
            if (m_Offset != Vector2.zero) s += " offset " + m_Offset;
            if (m_IsTrigger) s += " trigger";
            if (m_Density != 1) s += " density " + Physics2D.N(m_Density);
            if (m_SharedMaterial != null) s += " material " + m_SharedMaterial.name;
            if (!enabled) s += " disabled";
            return s;
        }

        internal static Vector2[] Arc(Vector2 centre, float r, float fromDeg, float toDeg, int steps)
        {
            Vector2[] pts = new Vector2[steps + 1];
            for (int i = 0; i <= steps; i++)
            {
                double a = (fromDeg + (toDeg - fromDeg) * i / steps) * Math.PI / 180;
                pts[i] = centre + new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
            }
            return pts;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        private Vector2 m_Size = Vector2.one;
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        internal override Vector2[][] LocalPaths()
        {
            float x = m_Size.x / 2, y = m_Size.y / 2;
            return new[] { new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) } };
        }
        internal override float LocalArea() { return Math.Abs(m_Size.x * m_Size.y); }
        internal override string Shape() { return Physics2D.N(m_Size.x) + "x" + Physics2D.N(m_Size.y); }
    }

    public class CircleCollider2D : Collider2D
    {
        private float m_Radius = 0.5f;
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        internal override Vector2[][] LocalPaths() { return new[] { Arc(Vector2.zero, m_Radius, 0, 360, 32) }; }
        internal override float LocalArea() { return (float)Math.PI * m_Radius * m_Radius; }
        internal override string Shape() { return "r=" + Physics2D.N(m_Radius); }
    }

    /// <summary>A rectangle with round ends: the ends' diameter is the size across the direction.</summary>
    public class CapsuleCollider2D : Collider2D
    {
        private Vector2 m_Size = Vector2.one;
        private CapsuleDirection2D m_Direction;
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public CapsuleDirection2D direction { get { return m_Direction; } set { m_Direction = value; } }
        private bool Horizontal { get { return m_Direction == CapsuleDirection2D.Horizontal; } }
        internal override Vector2[][] LocalPaths()
        {
            float length = Math.Abs(Horizontal ? m_Size.x : m_Size.y), across = Math.Abs(Horizontal ? m_Size.y : m_Size.x);
            float r = across / 2, half = Math.Max(0, length - across) / 2;
            Vector2[] a, b;
            if (Horizontal) { a = Arc(new Vector2(half, 0), r, -90, 90, 16); b = Arc(new Vector2(-half, 0), r, 90, 270, 16); }
            else { a = Arc(new Vector2(0, half), r, 0, 180, 16); b = Arc(new Vector2(0, -half), r, 180, 360, 16); }
            return new[] { a.Concat(b).ToArray() };
        }
        internal override float LocalArea()
        {
            float length = Math.Abs(Horizontal ? m_Size.x : m_Size.y), across = Math.Abs(Horizontal ? m_Size.y : m_Size.x);
            return across * Math.Max(0, length - across) + (float)Math.PI * across * across / 4;
        }
        internal override string Shape()
        {
            return Physics2D.N(m_Size.x) + "x" + Physics2D.N(m_Size.y) + (Horizontal ? " horizontal" : " vertical");
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        // Paths are replaced, never changed in place, so copies may share them.
        private Vector2[][] m_Paths = { new Vector2[0] };

        /// <summary>Path 0.</summary>
        public Vector2[] points
        {
            get { return m_Paths.Length == 0 ? new Vector2[0] : (Vector2[])m_Paths[0].Clone(); }
            set
            {
                if (m_Paths.Length == 0) m_Paths = new Vector2[1][];
                m_Paths[0] = value == null ? new Vector2[0] : (Vector2[])value.Clone();
            }
        }
        /// <summary>Setting it keeps the first paths and adds empty ones.</summary>
        public int pathCount
        {
            get { return m_Paths.Length; }
            set
            {
                Vector2[][] paths = new Vector2[Math.Max(0, value)][];
                for (int i = 0; i < paths.Length; i++) paths[i] = i < m_Paths.Length ? m_Paths[i] : new Vector2[0];
                m_Paths = paths;
            }
        }
        public void SetPath(int index, Vector2[] path)
        {
            CheckIndex(index);
            m_Paths[index] = path == null ? new Vector2[0] : (Vector2[])path.Clone();
        }
        public Vector2[] GetPath(int index)
        {
            CheckIndex(index);
            return (Vector2[])m_Paths[index].Clone();
        }
        private void CheckIndex(int index)
        {
            if (index < 0 || index >= m_Paths.Length)
                throw new ArgumentOutOfRangeException(nameof(index), "Path " + index + " does not exist: the collider has " + m_Paths.Length + " path(s); set pathCount first.");
        }
        internal override Vector2[][] LocalPaths() { return m_Paths; }
        internal override float LocalArea()
        {
            float sum = 0;
            foreach (Vector2[] p in m_Paths)
            {
                float a = 0;
                for (int i = 0; i < p.Length; i++)
                {
                    Vector2 u = p[i], v = p[(i + 1) % p.Length];
                    a += u.x * v.y - v.x * u.y;
                }
                sum += Math.Abs(a) / 2;
            }
            return sum;
        }
        internal override string Shape()
        {
            int n = m_Paths.Sum(p => p.Length);
            return m_Paths.Length + (m_Paths.Length == 1 ? " path, " : " paths, ") + n + " points";
        }
    }

    public class Joint2D : Behaviour
    {
        private Rigidbody2D m_ConnectedBody;
        public Rigidbody2D connectedBody { get { return m_ConnectedBody; } set { m_ConnectedBody = value; } }
        internal override string Describe()
        {
            return GetType().Name + " connected to " + (m_ConnectedBody != null ? m_ConnectedBody.name : "nothing") + (enabled ? "" : " disabled");
        }
    }
    public class AnchoredJoint2D : Joint2D { }
    public class HingeJoint2D : AnchoredJoint2D { }

    /// <summary>A contact as seen by one side: the other side's collider, body and object.</summary>
    public class Collision2D
    {
        private readonly Collider2D m_Collider;
        internal Collision2D(Collider2D other) { m_Collider = other; }
        /// <summary>The other side's body object if it has a body, else the other collider's object.</summary>
        public GameObject gameObject
        {
            get { Rigidbody2D rb = m_Collider.attachedRigidbody; return rb != null ? rb.gameObject : m_Collider.gameObject; }
        }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct RaycastHit2D
    {
        private Collider2D m_Collider;
        private float m_Distance;
        internal RaycastHit2D(Collider2D collider, float distance) { m_Collider = collider; m_Distance = distance; }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        /// <summary>How far along the ray it enters the collider's world bounds (0 when it starts inside).</summary>
        public float distance { get { return m_Distance; } }
    }

    public static class Physics2D
    {
        /// <summary>The colliders queries see: enabled, on an active object, and not on a body whose
        /// simulation is off (such a body is out of the physics world).</summary>
        private static IEnumerable<Collider2D> Colliders()
        {
            foreach (GameObject go in Engine.AllObjects().ToList())
                if (go.activeInHierarchy)
                    foreach (Collider2D c in go.GetComponents<Collider2D>())
                    {
                        if (!c.enabled) continue;
                        Rigidbody2D rb = c.attachedRigidbody;
                        if (rb == null || rb.simulated) yield return c;
                    }
        }

        /// <summary>The first collider whose world bounds meet the circle, else null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius)
        {
            return Colliders().FirstOrDefault(c => Meets(c, point, radius));
        }
        /// <summary>Every collider whose world bounds meet the circle (an empty array when none).</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Colliders().Where(c => Meets(c, point, radius)).ToArray();
        }
        private static bool Meets(Collider2D c, Vector2 p, float radius)
        {
            Rect? b = c.bounds;
            if (b == null) return false;
            Rect r = b.Value;
            float dx = p.x - Mathf.Clamp(p.x, r.xMin, r.xMax), dy = p.y - Mathf.Clamp(p.y, r.yMin, r.yMax);
            return dx * dx + dy * dy <= radius * radius;
        }

        /// <summary>A hit for every collider whose world bounds the segment from origin along
        /// direction for distance crosses, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            float len = direction.magnitude;
            Vector2 d = len > 1e-12f ? direction / len : Vector2.zero;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders())
            {
                Rect? b = c.bounds;
                if (b == null) continue;
                float enter = 0, exit = Math.Max(0, distance);
                if (Slab(origin.x, d.x, b.Value.xMin, b.Value.xMax, ref enter, ref exit)
                    && Slab(origin.y, d.y, b.Value.yMin, b.Value.yMax, ref enter, ref exit))
                    hits.Add(new RaycastHit2D(c, enter));
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        private static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-12f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        /// <summary>For the host: sends the messages of a contact between the two objects' colliders
        /// (each object's first enabled collider on an active object, itself first, then its children).
        /// phase is "enter", "stay" or "exit". If either collider is a trigger, each side gets
        /// OnTrigger{Enter,Stay,Exit}2D(the other side's collider); otherwise each side gets
        /// OnCollision{Enter,Stay,Exit}2D(a Collision2D describing the other side). A side's message
        /// goes to every script on its collider's object and on its body's object when that differs.</summary>
        public static void ReportContact(GameObject a, GameObject b, string phase)
        {
            string suffix;
            switch ((phase ?? "").Trim().ToLowerInvariant())
            {
                case "enter": suffix = "Enter2D"; break;
                case "stay": suffix = "Stay2D"; break;
                case "exit": suffix = "Exit2D"; break;
                default: throw new InvalidOperationException("unknown contact phase '" + phase + "': use enter, stay or exit");
            }
            Collider2D ca = ContactCollider(a), cb = ContactCollider(b);
            if (ca == cb) throw new InvalidOperationException("both objects give the same collider (" + ca.gameObject.name + "): a collider cannot touch itself");
            if (ca.isTrigger || cb.isTrigger)
            {
                Send(ca, "OnTrigger" + suffix, cb);
                Send(cb, "OnTrigger" + suffix, ca);
            }
            else
            {
                Send(ca, "OnCollision" + suffix, new Collision2D(cb));
                Send(cb, "OnCollision" + suffix, new Collision2D(ca));
            }
        }
        private static Collider2D ContactCollider(GameObject go)
        {
            if ((object)go == null || go.m_Destroyed) throw new InvalidOperationException("no object to report a contact for");
            foreach (GameObject g in Engine.Subtree(go))
                if (g.activeInHierarchy)
                    foreach (Collider2D c in g.GetComponents<Collider2D>())
                        if (c.enabled) return c;
            throw new InvalidOperationException(go.name + " has no enabled Collider2D on an active object (itself or below), so it cannot touch anything");
        }
        private static void Send(Collider2D own, string message, object arg)
        {
            List<GameObject> targets = new List<GameObject> { own.gameObject };
            Rigidbody2D rb = own.attachedRigidbody;
            if (rb != null && rb.gameObject != own.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                    Engine.CallMessage(mb, message, arg);
        }

        internal static string N(float f) { return f.ToString("0.###", CultureInfo.InvariantCulture); }
    }
}
