// Stand-in for the Unity engine's physics: axis-aligned Box, Sphere and CharacterController shapes (scaled),
// trigger messages each fixed step, Raycast and CheckSphere against solid colliders, CharacterController.Move
// that stops on solid colliders, and Rigidbody velocity, impulses and gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        /// <summary>
        /// Knows only the built-in layer names listed above, so any project-defined layer name
        /// gives -1, while Unity also resolves the user layers named in the project settings.
        /// </summary>
        public static int NameToLayer(string name) => Array.IndexOf(builtIn, name) is int i && i >= 0 && name != "" ? i : -1;
    }

    public abstract class Collider : Component
    {
        bool _enabled = true;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal abstract (Vector3 min, Vector3 max) Box();
        internal virtual bool Overlaps(Collider o)
        {
            if (o is SphereCollider s) return s.Overlaps(this);
            var (a0, a1) = Box(); var (b0, b1) = o.Box();
            return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
        }
        internal virtual float? Ray(Vector3 origin, Vector3 dir, out Vector3 normal) => Physics.RayBox(Box(), origin, dir, out normal);
        public Vector3 ClosestPoint(Vector3 p) { var (min, max) = Box(); return Vector3.Max(min, Vector3.Min(max, p)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// The box ignores the transform's rotation and stays axis-aligned in world space, while a
        /// Unity BoxCollider turns with its object.
        /// </summary>
        internal override (Vector3, Vector3) Box()
        {
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
            Vector3 h = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2;
            return (c - h, c + h);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal Vector3 Center => transform.TransformPoint(center);
        internal float Radius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal override (Vector3, Vector3) Box() { var r = Vector3.one * Radius; return (Center - r, Center + r); }
        internal override bool Overlaps(Collider o)
        {
            if (o is SphereCollider s) return Vector3.Distance(Center, s.Center) <= Radius + s.Radius;
            return Vector3.Distance(o.ClosestPoint(Center), Center) <= Radius;
        }
        internal override float? Ray(Vector3 origin, Vector3 dir, out Vector3 normal)
        {
            normal = Vector3.zero;
            Vector3 oc = origin - Center;
            float b = Vector3.Dot(oc, dir), c = oc.sqrMagnitude - Radius * Radius, disc = b * b - c;
            if (disc < 0 || c < 0) return null;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0) return null;
            normal = (origin + dir * t - Center).normalized;
            return t;
        }
    }

    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        public float height { get; set; } = 2;
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        public float stepOffset { get; set; } = 0.3f;
        public bool isGrounded { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        /// <summary>
        /// Treats the controller as an axis-aligned box of radius by height, while Unity's
        /// CharacterController is a capsule.
        /// </summary>
        internal override (Vector3, Vector3) Box()
        {
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
            Vector3 h = new Vector3(radius * Math.Abs(s.x), height / 2 * Math.Abs(s.y), radius * Math.Abs(s.z));
            return (c - h, c + h);
        }
        /// <summary>
        /// stepOffset is never read, so the controller does not climb ledges as a Unity
        /// CharacterController does.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            collisionFlags = Physics.Sweep(this, motion, out var hits);
            isGrounded = (collisionFlags & CollisionFlags.Below) != 0;
            foreach (var (_, normal) in hits)
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit(normal));
            return collisionFlags;
        }
    }

    public class ControllerColliderHit
    {
        public ControllerColliderHit(Vector3 n) { normal = n; }
        public Vector3 normal { get; }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += f * Time.fixedDeltaTime / mass; break;
                case ForceMode.Acceleration: velocity += f * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                default: velocity += f; break;
            }
        }
        internal void Integrate(float dt)
        {
            // Only the exact FreezeAll value stops motion here, while Unity also honours each
            // per-axis position and rotation freeze flag combined into constraints.
            if (isKinematic || constraints == RigidbodyConstraints.FreezeAll) return;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= Math.Max(0, 1 - drag * dt);
            var col = GetComponent<Collider>();
            if (col == null || col.isTrigger || !col.enabled) { transform.position += velocity * dt; return; }
            // Contacts found by this sweep send no OnCollisionEnter, OnCollisionStay or
            // OnCollisionExit messages, unlike Unity.
            var flags = Physics.Sweep(col, velocity * dt, out _);
            var v = velocity;
            if ((flags & (CollisionFlags.Below | CollisionFlags.Above)) != 0) v.y = 0;
            if ((flags & CollisionFlags.Sides) != 0) { v.x = 0; v.z = 0; }
            if ((flags & CollisionFlags.Below) != 0) { v.x *= Math.Max(0, 1 - 5 * dt); v.z *= Math.Max(0, 1 - 5 * dt); if (v.sqrMagnitude < 1e-4f) v = Vector3.zero; }
            velocity = v;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = -5;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static void Reset() => touching.Clear();

        static IEnumerable<Collider> Live() => Host.AllComponents().OfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy);
        static IEnumerable<Collider> Solid(int mask) => Live().Where(c => !c.isTrigger && (mask & 1 << c.gameObject.layer) != 0);

        internal static void Step(float dt)
        {
            foreach (var rb in Host.AllComponents().OfType<Rigidbody>().Where(r => r.gameObject.activeInHierarchy).ToList()) rb.Integrate(dt);
            var cols = Live().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // No Rigidbody is needed for trigger messages here, while Unity sends them
                    // only when one of the pair has a Rigidbody or CharacterController.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b)) now.Add((a, b));
                }
            foreach (var p in now.ToList()) Send(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in touching.Where(p => !now.Contains(p) && Alive(p.Item1) && Alive(p.Item2)).ToList()) Send(p, "OnTriggerExit");
            touching = now;
        }
        static bool Alive(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;
        static void Send((Collider a, Collider b) p, string message)
        {
            Deliver(p.a, p.b, message);
            if (Alive(p.a) && Alive(p.b)) Deliver(p.b, p.a, message);
        }
        static void Deliver(Collider to, Collider other, string message)
        {
            var targets = to.gameObject.components.OfType<MonoBehaviour>().ToList();
            var rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != to.gameObject) targets.AddRange(rb.gameObject.components.OfType<MonoBehaviour>());
            foreach (var m in targets) Host.Call(m, message, other);
        }

        // Moves a collider along motion one axis at a time, stopping at solid colliders.
        internal static CollisionFlags Sweep(Collider self, Vector3 motion, out List<(Collider, Vector3)> hits)
        {
            hits = new List<(Collider, Vector3)>();
            var flags = CollisionFlags.None;
            var others = Live().Where(c => !c.isTrigger && c.gameObject != self.gameObject && !c.transform.IsChildOf(self.transform)).ToList();
            for (int axis = 0; axis < 3; axis++)
            {
                int ax = axis == 0 ? 1 : axis == 1 ? 0 : 2; // vertical first
                float d = motion[ax];
                if (d == 0) continue;
                var (min, max) = self.Box();
                min[ax] += d; max[ax] += d;
                foreach (var o in others)
                {
                    var (o0, o1) = o.Box();
                    const float eps = 1e-4f;
                    bool overlap = true;
                    for (int k = 0; k < 3; k++) if (k != ax && !(min[k] < o1[k] - eps && max[k] > o0[k] + eps)) overlap = false;
                    if (!overlap || !(min[ax] < o1[ax] && max[ax] > o0[ax])) continue;
                    var (s0, s1) = self.Box();
                    if (d < 0 && s0[ax] >= o1[ax] - eps) { float nd = o1[ax] - s0[ax]; if (nd > d) d = nd; }
                    else if (d > 0 && s1[ax] <= o0[ax] + eps) { float nd = o0[ax] - s1[ax]; if (nd < d) d = nd; }
                    else continue;
                    Vector3 n = Vector3.zero; n[ax] = motion[ax] > 0 ? -1 : 1;
                    hits.Add((o, n));
                    flags |= ax == 1 ? (motion[ax] < 0 ? CollisionFlags.Below : CollisionFlags.Above) : CollisionFlags.Sides;
                    min = self.Box().Item1; max = self.Box().Item2; min[ax] += d; max[ax] += d;
                }
                Vector3 step = Vector3.zero; step[ax] = d;
                self.transform.position += step;
            }
            return flags;
        }

        internal static float? RayBox((Vector3 min, Vector3 max) b, Vector3 o, Vector3 d, out Vector3 normal)
        {
            normal = Vector3.zero;
            float tmin = 0, tmax = float.PositiveInfinity; int hitAxis = -1;
            for (int k = 0; k < 3; k++)
            {
                if (Math.Abs(d[k]) < 1e-8f) { if (o[k] < b.min[k] || o[k] > b.max[k]) return null; continue; }
                float t1 = (b.min[k] - o[k]) / d[k], t2 = (b.max[k] - o[k]) / d[k];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; hitAxis = k; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return null;
            }
            if (hitAxis < 0) return null; // a ray starting inside a collider does not see it, as in Unity
            Vector3 n = Vector3.zero; n[hitAxis] = d[hitAxis] > 0 ? -1 : 1; normal = n;
            return tmin;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hit = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance; bool found = false;
            // Triggers are always skipped here, both by Raycast and CheckSphere, while Unity's
            // queries hit triggers by default through Physics.queriesHitTriggers.
            foreach (var c in Solid(layerMask))
            {
                float? t = c.Ray(origin, dir, out var n);
                if (t != null && t.Value <= best)
                {
                    best = t.Value; found = true;
                    hit = new RaycastHit { collider = c, point = origin + dir * t.Value, normal = n, distance = t.Value };
                }
            }
            return found;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(origin, direction, out _, maxDistance, layerMask);
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) =>
            Solid(layerMask).Any(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius);
    }
}
