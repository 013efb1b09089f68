// Stand-in for Unity's physics step (Unity engine, not available here): moving bodies, trigger and collision messages, mouse messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Physics
    {
        internal const float Skin = 0.005f, Touch = 0.01f, GroundProbe = 0.05f;

        // Pairs in contact after the last step (ordered by instance id) and whether each is a trigger pair.
        static List<KeyValuePair<Collider, Collider>> contacts = new List<KeyValuePair<Collider, Collider>>();
        static Dictionary<KeyValuePair<Collider, Collider>, bool> contactKinds = new Dictionary<KeyValuePair<Collider, Collider>, bool>();
        static GameObject mouseOver;

        static Physics()
        {
            Host.ResetHooks += () =>
            {
                contacts.Clear(); contactKinds.Clear(); mouseOver = null;
                gravity = new Vector3(0, -9.81f, 0);
            };
        }

        // Once per frame, after FixedUpdate.
        internal static void HostStep()
        {
            StepBodies();
            var cols = Colliders().ToList();
            var bounds = cols.Select(c => c.WorldBounds()).ToList();
            var bodies = cols.Select(c => c.Body()).ToList();
            var now = new List<KeyValuePair<Collider, Collider>>();
            var kinds = new Dictionary<KeyValuePair<Collider, Collider>, bool>();
            for (int i = 0; i < cols.Count; i++)
            {
                if (bodies[i] == null) continue;
                for (int j = 0; j < cols.Count; j++)
                {
                    if (j == i || (bodies[j] != null && j < i) || bodies[i] == bodies[j]) continue;
                    if (!Overlap(bounds[i], bounds[j]) || !Reaches(cols[i], bounds[j]) || !Reaches(cols[j], bounds[i])) continue;
                    var a = cols[i]; var b = cols[j];
                    var key = a.GetInstanceID() < b.GetInstanceID() ? new KeyValuePair<Collider, Collider>(a, b) : new KeyValuePair<Collider, Collider>(b, a);
                    if (kinds.ContainsKey(key)) continue;
                    bool known;
                    kinds[key] = contactKinds.TryGetValue(key, out known) ? known : a.isTrigger || b.isTrigger;
                    now.Add(key);
                }
            }
            var before = contacts; var beforeKinds = contactKinds;
            contacts = now; contactKinds = kinds;
            foreach (var p in now) Notify(p.Key, p.Value, kinds[p], beforeKinds.ContainsKey(p) ? "Stay" : "Enter");
            foreach (var p in before) if (!kinds.ContainsKey(p)) Notify(p.Key, p.Value, beforeKinds[p], "Exit");
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amn = a.min, amx = a.max, bmn = b.min, bmx = b.max;
            for (int i = 0; i < 3; i++) if (amn[i] > bmx[i] + Touch || bmn[i] > amx[i] + Touch) return false;
            return true;
        }

        // A mesh touches another collider only where one of its vertices is inside that collider's bounds.
        static bool Reaches(Collider c, Bounds other)
        {
            var m = c is MeshCollider mc ? mc.CurrentMesh() : null;
            if (m == null) return true;
            other.extents += Vector3.one * Touch;
            foreach (var v in m.RawVertices) if (other.Contains(c.transform.TransformPoint(v))) return true;
            return false;
        }

        static void Notify(Collider a, Collider b, bool trigger, string phase) { SendContact(a, b, trigger, phase); SendContact(b, a, trigger, phase); }

        // To the collider's object and, if different, its Rigidbody's object.
        static void SendContact(Collider self, Collider other, bool trigger, string phase)
        {
            if (self.gameObject == null || !self.gameObject.activeInHierarchy) return;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            object arg = trigger ? (object)other : new Collision { collider = other };
            var body = self.Body();
            SendAll(self.gameObject, message, arg);
            if (body != null && body.gameObject != self.gameObject) SendAll(body.gameObject, message, arg);
        }

        static void SendAll(GameObject go, string message, object arg = null)
        {
            if (!go || !go.activeInHierarchy) return;
            foreach (var mb in go.GetComponents<MonoBehaviour>())
                if (mb) { if (arg == null) Host.Send(mb, message); else Host.Send(mb, message, arg); }
        }

        // Gravity, constraints, and the motion of each non-kinematic body, stopped by the solid colliders it meets.
        static void StepBodies()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var go in Host.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                var rb = go.GetComponent<Rigidbody>();
                if (rb == null || rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                var v = rb.Constrained(rb.velocity);
                MoveBy(rb.transform, rb.WorldBounds, v * dt, c => c.Body() == rb, true, ref v);
                rb.velocity = rb.Constrained(v);
            }
        }

        // Moves t by motion until a solid collider (not one of its own) stops it, a skin short; with slide, the rest of the
        // motion goes on along the surface (up to three times). The velocity loses its part into each surface met.
        internal static bool MoveBy(Transform t, Func<Bounds> bounds, Vector3 motion, Func<Collider, bool> own, bool slide, ref Vector3 velocity)
        {
            bool blocked = false;
            for (int k = 0; k < 3; k++)
            {
                float dist = motion.magnitude;
                if (dist < 1e-6f) break;
                var d = motion / dist;
                float hitT; Vector3 n;
                if (!Sweep(bounds(), d, dist + Skin, own, out hitT, out n)) { t.position += motion; break; }
                float moved = Math.Max(0, Math.Min(dist, hitT - Skin));
                t.position += d * moved;
                blocked = true;
                float vn = Vector3.Dot(velocity, n);
                if (vn < 0) velocity -= n * vn;
                if (!slide) break;
                motion = Vector3.ProjectOnPlane(d * (dist - moved), n);
            }
            return blocked;
        }

        // How far a body with world bounds b can go along the unit direction d before it touches a solid collider:
        // boxes, spheres and capsules by their world bounds, meshes by rays from inside the body.
        internal static bool Sweep(Bounds b, Vector3 d, float maxDistance, Func<Collider, bool> own, out float t, out Vector3 normal)
        {
            t = float.PositiveInfinity; normal = Vector3.zero;
            var e = b.extents;
            foreach (var c in Colliders())
            {
                if (c.isTrigger || own(c)) continue;
                float ct; Vector3 cn;
                if (c is MeshCollider)
                {
                    // Rays from the centre, the bottom and the top; each stops where the body's leading side reaches its hit.
                    ct = float.PositiveInfinity; cn = Vector3.zero;
                    float lead = Math.Abs(d.x) * e.x + Math.Abs(d.y) * e.y + Math.Abs(d.z) * e.z, up = Math.Max(0, e.y - Skin);
                    for (int k = -1; k <= 1; k++)
                    {
                        ShapeHit h;
                        if (!c.Cast(b.center + Vector3.up * (up * k), d, 0, out h)) continue;
                        float pt = Math.Max(0, h.t - (lead - up * k * d.y));
                        if (pt < ct) { ct = pt; cn = h.normal; }
                    }
                }
                else
                {
                    var cb = c.WorldBounds();
                    int axis; float exit;
                    if (!Slab(b.center, d, cb.min - e, cb.max + e, out ct, out exit, out axis) || ct < 0) continue;
                    cn = Vector3.zero;
                    cn[axis] = -Math.Sign(d[axis]);
                }
                if (ct <= maxDistance && ct < t) { t = ct; normal = cn; }
            }
            return t <= maxDistance;
        }

        // Once per frame, after the physics step: the ray from the main camera through the mouse.
        internal static void HostMouseMessages()
        {
            var cam = Camera.main;
            GameObject over = null;
            RaycastHit hit;
            if (cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, cam.farClipPlane, DefaultRaycastLayers)) over = hit.collider.gameObject;
            if (over != null && Input.GetMouseButtonDown(0)) SendAll(over, "OnMouseDown");
            if (over != mouseOver)
            {
                if (mouseOver != null) SendAll(mouseOver, "OnMouseExit");
                if (over != null) SendAll(over, "OnMouseEnter");
                mouseOver = over;
            }
            if (over != null) SendAll(over, "OnMouseOver");
        }
    }
}
