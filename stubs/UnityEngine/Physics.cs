// Stand-in for Unity's physics, plain: box, sphere and capsule colliders in world space, Raycast,
// OverlapSphere and OverlapCapsule against them, and trigger enter/exit each frame for trigger
// colliders touching a collider with a Rigidbody. No forces, gravity or collisions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy && !gameObject.isAsset;
        internal abstract bool Raycast(Ray ray, out float distance, out Vector3 normal);
        /// <summary>The point of the shape nearest to p (p itself when inside).</summary>
        internal abstract Vector3 Closest(Vector3 p);
        internal abstract IEnumerable<Vector3> Samples();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        Vector3 Min => center - size / 2f;
        Vector3 Max => center + size / 2f;

        internal override bool Raycast(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0; normal = Vector3.zero;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float tmin = 0, tmax = float.MaxValue; int axis = -1; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? Min.x : i == 1 ? Min.y : Min.z, hi = i == 0 ? Max.x : i == 1 ? Max.y : Max.z;
                if (Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return false; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di, s = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (axis < 0) return false;
            Vector3 local = o + d * tmin;
            Vector3 n = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
            Vector3 world = transform.TransformPoint(local);
            distance = Vector3.Distance(ray.origin, world);
            normal = (transform.rotation * n).normalized;
            return true;
        }

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 l = transform.InverseTransformPoint(p);
            l = new Vector3(Mathf.Clamp(l.x, Min.x, Max.x), Mathf.Clamp(l.y, Min.y, Max.y), Mathf.Clamp(l.z, Min.z, Max.z));
            return transform.TransformPoint(l);
        }

        internal override IEnumerable<Vector3> Samples()
        {
            yield return transform.TransformPoint(center);
            for (int i = 0; i < 8; i++)
                yield return transform.TransformPoint(new Vector3((i & 1) == 0 ? Min.x : Max.x, (i & 2) == 0 ? Min.y : Max.y, (i & 4) == 0 ? Min.z : Max.z));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        Vector3 C => transform.TransformPoint(center);
        float R => radius * Scale(transform);
        internal static float Scale(Transform t) { Vector3 s = t.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }

        internal override bool Raycast(Ray ray, out float distance, out Vector3 normal)
        {
            distance = Physics.RaySphere(ray, C, R);
            normal = distance >= 0 ? (ray.GetPoint(distance) - C).normalized : Vector3.zero;
            return distance >= 0;
        }
        internal override Vector3 Closest(Vector3 p) => Vector3.Distance(p, C) <= R ? p : C + (p - C).normalized * R;
        internal override IEnumerable<Vector3> Samples() { yield return C; }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>
        /// Unlike Unity's capsule, which has a direction setting, this one always lies along the
        /// local Y axis.
        /// </summary>
        float R => radius * SphereCollider.Scale(transform);
        Vector3 A => transform.TransformPoint(center + Vector3.up * Math.Max(0, height / 2 - radius));
        Vector3 B => transform.TransformPoint(center - Vector3.up * Math.Max(0, height / 2 - radius));

        internal override bool Raycast(Ray ray, out float distance, out Vector3 normal)
        {
            distance = Physics.RayCapsule(ray, A, B, R);
            normal = distance >= 0 ? (ray.GetPoint(distance) - Physics.ClosestOnSegment(ray.GetPoint(distance), A, B)).normalized : Vector3.zero;
            return distance >= 0;
        }
        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 s = Physics.ClosestOnSegment(p, A, B);
            return Vector3.Distance(p, s) <= R ? p : s + (p - s).normalized * R;
        }
        internal override IEnumerable<Vector3> Samples() { for (int i = 0; i <= 8; i++) yield return Vector3.Lerp(B, A, i / 8f); }
    }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public float mass = 1f, drag;
        /// <summary>
        /// Unlike Unity, mass, drag and useGravity are only stored here; nothing moves the body.
        /// </summary>
        public bool useGravity = true;
        /// <summary>
        /// Unlike Unity, which changes the body's velocity, this stub does nothing with the force.
        /// </summary>
        public void AddForce(Vector3 force) { }
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier) { }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider == null ? null : collider.attachedRigidbody?.transform ?? collider.transform;
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static IEnumerable<Collider> All(int layerMask) =>
            Engine.SceneObjects().Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0)
                .SelectMany(g => g.GetComponents<Collider>()).Where(c => c.Live).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = ~0)
        {
            hit = default;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in All(layerMask))
            {
                if (c.Raycast(ray, out float d, out Vector3 n) && d <= best)
                {
                    best = d; found = true;
                    hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = n };
                }
            }
            return found;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask = ~0) =>
            Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0) =>
            All(layerMask).Where(c => Vector3.Distance(c.Closest(position), position) <= radius).ToArray();

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = ~0) =>
            All(layerMask).Where(c => Enumerable.Range(0, 9).Select(i => Vector3.Lerp(point0, point1, i / 8f))
                .Any(p => Vector3.Distance(c.Closest(p), p) <= radius)).ToArray();

        static bool Inside(Collider c, Vector3 p) => Vector3.Distance(c.Closest(p), p) < 1e-4f;
        /// <summary>
        /// Overlap is judged only from sample points: centres, box corners and points along the
        /// capsule axis. Two shapes that cross without any of those points lying inside the other
        /// are not reported, whereas Unity tests the full shapes.
        /// </summary>
        static bool Touch(Collider a, Collider b) =>
            a.Samples().Any(p => Inside(b, p)) || b.Samples().Any(p => Inside(a, p)) || Inside(a, b.Closest(a.Samples().First()));

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>Sends OnTriggerEnter / OnTriggerExit for trigger pairs that start or stop touching.</summary>
        internal static void StepTriggers()
        {
            List<Collider> all = All(~0).ToList();
            var withBody = new HashSet<Collider>(all.Where(c => c.attachedRigidbody != null));
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider t in all.Where(c => c.isTrigger))
                foreach (Collider o in all)
                {
                    if (o == t || o.gameObject == t.gameObject || (o.isTrigger && t.GetHashCode() > o.GetHashCode())) continue;
                    if (!withBody.Contains(t) && !withBody.Contains(o)) continue;
                    if (Touch(t, o)) now.Add((t, o));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Tell(pair, "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Tell(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now.Where(p => p.Item1.Live && p.Item2.Live));
        }

        static void Tell((Collider trigger, Collider other) pair, string message)
        {
            foreach (MonoBehaviour m in pair.trigger.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(m, message, pair.other);
            foreach (MonoBehaviour m in pair.other.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(m, message, pair.trigger);
        }

        internal static float RaySphere(Ray r, Vector3 c, float rad)
        {
            Vector3 oc = r.origin - c;
            float b = Vector3.Dot(oc, r.direction), cc = Vector3.Dot(oc, oc) - rad * rad, h = b * b - cc;
            if (h < 0) return -1;
            float t = -b - (float)Math.Sqrt(h);
            return t >= 0 ? t : -1;
        }

        internal static float RayCapsule(Ray r, Vector3 pa, Vector3 pb, float rad)
        {
            Vector3 ba = pb - pa, oa = r.origin - pa, rd = r.direction;
            float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, rd), baoa = Vector3.Dot(ba, oa);
            float rdoa = Vector3.Dot(rd, oa), oaoa = Vector3.Dot(oa, oa);
            float a = baba - bard * bard, b = baba * rdoa - baoa * bard, c = baba * oaoa - baoa * baoa - rad * rad * baba;
            float h = b * b - a * c;
            if (h >= 0 && Math.Abs(a) > 1e-9f)
            {
                float t = (-b - (float)Math.Sqrt(h)) / a, y = baoa + t * bard;
                if (y > 0 && y < baba) return t >= 0 ? t : -1;
            }
            float t1 = RaySphere(r, pa, rad), t2 = RaySphere(r, pb, rad);
            if (t1 < 0) return t2;
            if (t2 < 0) return t1;
            return Math.Min(t1, t2);
        }

        internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len = Vector3.Dot(ab, ab);
            if (len < 1e-9f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }
    }
}
