// Stand-in for Unity's physics (Unity engine, not available here): colliders, Rigidbody, CharacterController and the queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    // One shape test: distance along the ray, contact point, normal, mesh uv; inside = the ray starts in the shape.
    internal struct ShapeHit { public float t; public Vector3 point, normal; public Vector2 uv; public bool inside; }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        // The ray (unit direction) widened by radius against this shape.
        internal virtual bool Cast(Vector3 o, Vector3 d, float radius, out ShapeHit h) { h = default(ShapeHit); return false; }
        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }
        // The Rigidbody on this object or the nearest parent that has one.
        internal Rigidbody Body()
        {
            for (var t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody>(); if (rb != null) return rb; }
            return null;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Cast(Vector3 o, Vector3 d, float radius, out ShapeHit h)
        {
            h = default(ShapeHit);
            var tr = transform; var s = tr.lossyScale;
            var e = Physics.Abs(size) * 0.5f;
            var r = Physics.Abs(new Vector3(Physics.Div(radius, s.x), Physics.Div(radius, s.y), Physics.Div(radius, s.z)));
            var lo = tr.InverseTransformPoint(o);
            var ld = tr.InverseTransformPoint(o + d) - lo;
            lo -= center;
            int axis; float exit;
            // The box grows by the cast radius on every local axis, so its edges and corners stay
            // square. A sphere cast that passes close to an edge or corner can therefore hit here,
            // while Unity, which sweeps a true sphere with rounded expansion, would report a miss.
            if (!Physics.Slab(lo, ld, -(e + r), e + r, out h.t, out exit, out axis)) return false;
            if (h.t < 0) { h.t = 0; h.inside = true; return true; }
            var n = Vector3.zero;
            n[axis] = -Math.Sign(ld[axis]) / (s[axis] == 0 ? 1 : s[axis]);
            h.normal = (tr.rotation * n).normalized;
            h.point = tr.TransformPoint(Vector3.Min(Vector3.Max(lo + ld * h.t, -e), e) + center);
            return true;
        }

        internal override Bounds WorldBounds()
        {
            var tr = transform; var e = size * 0.5f;
            var b = new Bounds(tr.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(tr.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius { get { var s = transform.lossyScale; return Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        internal override bool Cast(Vector3 o, Vector3 d, float castRadius, out ShapeHit h)
        {
            h = default(ShapeHit);
            var c = transform.TransformPoint(center); float r = WorldRadius;
            if (!Physics.RaySphere(o, d, c, r + castRadius, out h.t, out h.inside)) return false;
            if (h.inside) return true;
            h.normal = (o + d * h.t - c).normalized;
            h.point = c + h.normal * r;
            return true;
        }

        internal override Bounds WorldBounds() { return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * WorldRadius)); }
    }

    // A vertical capsule.
    public class CharacterController : Collider
    {
        public float height = 2f, radius = 0.5f;
        public Vector3 center;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        // The lower end of the axis, the axis length and the radius, in world space.
        void Shape(out Vector3 a, out float len, out float r)
        {
            var s = transform.lossyScale;
            r = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
            float half = Math.Max(Math.Abs(height * s.y) / 2, r);
            len = 2 * (half - r);
            a = transform.TransformPoint(center) - Vector3.up * (half - r);
        }

        internal override bool Cast(Vector3 o, Vector3 d, float castRadius, out ShapeHit h)
        {
            h = default(ShapeHit);
            Vector3 a; float len, r;
            Shape(out a, out len, out r);
            float rr = r + castRadius, t;
            bool inside;
            if ((o - (a + Vector3.up * Mathf.Clamp(o.y - a.y, 0, len))).sqrMagnitude < rr * rr) { h.inside = true; return true; }
            float best = float.PositiveInfinity;
            float px = o.x - a.x, pz = o.z - a.z, A = d.x * d.x + d.z * d.z;
            if (A > 1e-12f)
            {
                float B = px * d.x + pz * d.z, C = px * px + pz * pz - rr * rr, disc = B * B - A * C;
                if (disc >= 0)
                {
                    t = (-B - (float)Math.Sqrt(disc)) / A;
                    float y = o.y + d.y * t - a.y;
                    if (t >= 0 && y >= 0 && y <= len) best = t;
                }
            }
            if (Physics.RaySphere(o, d, a, rr, out t, out inside) && t < best) best = t;
            if (Physics.RaySphere(o, d, a + Vector3.up * len, rr, out t, out inside) && t < best) best = t;
            if (float.IsPositiveInfinity(best)) return false;
            var p = o + d * best;
            var axisPoint = a + Vector3.up * Mathf.Clamp(p.y - a.y, 0, len);
            h.t = best;
            h.normal = (p - axisPoint).normalized;
            h.point = axisPoint + h.normal * r;
            return true;
        }

        internal override Bounds WorldBounds()
        {
            Vector3 a; float len, r;
            Shape(out a, out len, out r);
            return new Bounds(a + Vector3.up * (len / 2), new Vector3(2 * r, len + 2 * r, 2 * r));
        }

        // Horizontal part first (sliding along what it meets), then the vertical part; stops a skin short of colliders.
        public CollisionFlags Move(Vector3 motion)
        {
            var start = transform.position;
            var flags = CollisionFlags.None;
            Func<Collider, bool> own = c => c.transform.IsChildOf(transform);
            var unused = Vector3.zero;
            // No step offset or slope limit applies here, unlike Unity's CharacterController,
            // which climbs small steps and walkable slopes within its limits while moving.
            if (Physics.MoveBy(transform, WorldBounds, new Vector3(motion.x, 0, motion.z), own, true, ref unused)) flags |= CollisionFlags.Sides;
            if (Physics.MoveBy(transform, WorldBounds, new Vector3(0, motion.y, 0), own, false, ref unused))
                flags |= motion.y > 0 ? CollisionFlags.Above : CollisionFlags.Below;
            float gt; Vector3 gn;
            // Unlike Unity, where isGrounded is true only when the last Move touched something
            // below, a downward ground probe can also set it here whenever the motion was not
            // upward, even without contact.
            isGrounded = (flags & CollisionFlags.Below) != 0 || (motion.y <= 0 && Physics.Sweep(WorldBounds(), Vector3.down, Physics.GroundProbe, own, out gt, out gn));
            velocity = (transform.position - start) / Time.deltaTime;
            return flags;
        }
    }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            float m = mass > 0 ? mass : 1f, dt = Time.fixedDeltaTime;
            // Velocity changes as soon as AddForce runs, in every mode. Unity instead accumulates
            // forces and applies them at the next physics step, so in Unity the velocity read
            // right after the call is still the old value.
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (dt / m); break;
                case ForceMode.Acceleration: velocity += force * dt; break;
                case ForceMode.Impulse: velocity += force / m; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
        // No angular motion in the stand-in.
        public void AddTorque(Vector3 torque) { }

        internal Vector3 Constrained(Vector3 v)
        {
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            return v;
        }

        // The world bounds of the solid colliders that belong to this body.
        internal Bounds WorldBounds()
        {
            Bounds b = new Bounds(); bool any = false;
            foreach (var c in GetComponentsInChildren<Collider>())
            {
                if (!c.enabled || c.isTrigger || c.Body() != this) continue;
                if (any) b.Encapsulate(c.WorldBounds()); else { b = c.WorldBounds(); any = true; }
            }
            return any ? b : new Bounds(transform.position, Vector3.zero);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Vector2 textureCoord { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Nearest(ray, 0, out hitInfo, maxDistance, layerMask, true); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, maxDistance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance); }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance) { return SphereCast(ray, radius, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Nearest(ray, radius, out hitInfo, maxDistance, layerMask, true); }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance); }

        // Every collider the widened ray meets, each once; those the sphere overlaps at the start have distance 0, as in Unity.
        public static RaycastHit[] SphereCastAll(Ray ray, float radius)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction.sqrMagnitude < 1e-12f) return hits.ToArray();
            foreach (var c in Colliders(DefaultRaycastLayers))
            {
                ShapeHit h;
                if (!c.Cast(ray.origin, ray.direction, radius, out h)) continue;
                hits.Add(h.inside ? new RaycastHit { collider = c, normal = -ray.direction } : ToHit(c, h));
            }
            // The hits are sorted nearest first here, while Unity returns them in no particular
            // order.
            return hits.OrderBy(x => x.distance).ToArray();
        }

        // The ray against solid colliders only (as Unity's QueryTriggerInteraction.Ignore); the sculpting brush uses it.
        internal static bool RaycastSolid(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Nearest(ray, 0, out hitInfo, maxDistance, layerMask, false); }

        // A ray that starts inside a shape does not hit it, as in Unity.
        static bool Nearest(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, bool triggers)
        {
            hitInfo = new RaycastHit();
            if (ray.direction.sqrMagnitude < 1e-12f) return false;
            bool found = false;
            foreach (var c in Colliders(layerMask))
            {
                ShapeHit h;
                if ((c.isTrigger && !triggers) || !c.Cast(ray.origin, ray.direction, radius, out h) || h.inside || h.t > maxDistance) continue;
                if (found && h.t >= hitInfo.distance) continue;
                hitInfo = ToHit(c, h);
                found = true;
            }
            return found;
        }

        static RaycastHit ToHit(Collider c, ShapeHit h) { return new RaycastHit { collider = c, distance = h.t, point = h.point, normal = h.normal, textureCoord = h.uv }; }

        // The enabled colliders on active objects of the scene (not prefab assets) whose layer is in the mask.
        internal static IEnumerable<Collider> Colliders(int layerMask = ~0)
        {
            foreach (var go in Host.SceneObjects())
            {
                var list = go.components;
                for (int i = 0; i < list.Count; i++)
                    if (list[i] is Collider col && col.enabled && !col.destroyed && (layerMask & (1 << go.layer)) != 0 && go.activeInHierarchy) yield return col;
            }
        }

        // ---------- shape helpers ----------
        internal static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

        // Ray (any length direction) against an axis-aligned box: entry and exit distances (entry < 0: the origin is inside)
        // and the axis of the entry face.
        internal static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tmin, out float tmax, out int axis)
        {
            tmin = float.NegativeInfinity; tmax = float.PositiveInfinity; axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            return tmax >= 0;
        }

        // Ray (unit direction) against a sphere.
        internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t, out bool inside)
        {
            t = 0;
            var m = o - c;
            float b = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r;
            inside = cc < 0;
            if (inside) return true;
            float disc = b * b - cc;
            if (b > 0 || disc < 0) return false;
            t = -b - (float)Math.Sqrt(disc);
            return true;
        }
    }
}
