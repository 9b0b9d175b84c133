// Stand-in for the Unity engine (UnityEngine): physics as plain geometry. Colliders are spheres or
// boxes (no scale), a Rigidbody moves by its velocity each physics step (no gravity, no contacts),
// and trigger overlaps send OnTriggerEnter(Collider) to both objects, as Unity does.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null)
                        return r;
                }
                return null;
            }
        }

        internal Vector3 worldCenter { get { return transform.position + transform.rotation * center; } }

        // The point of the collider nearest to p (p itself when inside).
        public abstract Vector3 ClosestPoint(Vector3 p);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 d = p - worldCenter;
            return d.magnitude <= radius ? p : worldCenter + d.normalized * radius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        public override Vector3 ClosestPoint(Vector3 p)
        {
            Quaternion r = transform.rotation;
            Vector3 l = new Quaternion(-r.x, -r.y, -r.z, r.w) * (p - worldCenter);
            l = new Vector3(Mathf.Clamp(l.x, -size.x / 2, size.x / 2), Mathf.Clamp(l.y, -size.y / 2, size.y / 2), Mathf.Clamp(l.z, -size.z / 2, size.z / 2));
            return worldCenter + r * l;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion q) { transform.rotation = q; }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(new PairComparer());

        static List<Collider> Active()
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && c.gameObject.activeInHierarchy)
                    list.Add(c);
            return list;
        }

        // Distance from p to the collider, less the cast radius.
        static float Gap(Collider c, Vector3 p, float radius) { return (c.ClosestPoint(p) - p).magnitude - radius; }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
        {
            Vector3 dir = direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Active())
            {
                // The gap along the ray is convex: find its lowest point, then the first touch before it.
                float lo = 0, hi = maxDistance;
                for (int i = 0; i < 60; i++)
                {
                    float a = lo + (hi - lo) / 3, b = hi - (hi - lo) / 3;
                    if (Gap(c, origin + dir * a, radius) <= Gap(c, origin + dir * b, radius)) hi = b; else lo = a;
                }
                float tMin = (lo + hi) / 2;
                if (Gap(c, origin + dir * tMin, radius) > 0)
                    continue;
                if (Gap(c, origin, radius) <= 0)
                {
                    // Overlapping at the start: Unity reports distance 0 and a zero point.
                    hits.Add(new RaycastHit { collider = c, distance = 0, point = Vector3.zero });
                    continue;
                }
                lo = 0; hi = tMin;
                for (int i = 0; i < 40; i++)
                {
                    float m = (lo + hi) / 2;
                    if (Gap(c, origin + dir * m, radius) > 0) lo = m; else hi = m;
                }
                hits.Add(new RaycastHit { collider = c, distance = hi, point = c.ClosestPoint(origin + dir * hi) });
            }
            return hits.ToArray();
        }

        static bool Overlap(Collider a, Collider b)
        {
            // Alternating projections between two convex shapes meet when the shapes intersect.
            Vector3 p = b.ClosestPoint(a.worldCenter), q = a.ClosestPoint(p);
            for (int i = 0; i < 32 && (p - q).sqrMagnitude > 1e-8f; i++)
            {
                p = b.ClosestPoint(q);
                q = a.ClosestPoint(p);
            }
            return (p - q).sqrMagnitude <= 1e-6f;
        }

        // One physics step: moves non-kinematic bodies by their velocity, then sends OnTriggerEnter to
        // both objects of each pair that started to overlap, where one collider is a trigger and one
        // side has a Rigidbody. Host.Step runs it after each fixed step's FixedUpdate.
        public static void Simulate(float step)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                if (!rb.isKinematic && rb.gameObject.activeInHierarchy)
                    rb.transform.position += rb.velocity * step;
            List<Collider> cols = Active();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>(new PairComparer());
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (!(a.isTrigger || b.isTrigger) || (ra == null && rb == null) || (object)ra == rb || !Overlap(a, b))
                        continue;
                    (Collider, Collider) key = RuntimeHelpers.GetHashCode(a) < RuntimeHelpers.GetHashCode(b) ? (a, b) : (b, a);
                    now.Add(key);
                    if (!touching.Contains(key))
                        entered.Add(key);
                }
            touching = now;
            foreach ((Collider a, Collider b) in entered)
            {
                Send(a, b);
                Send(b, a);
            }
        }

        // Trigger messages reach disabled scripts too, as in Unity.
        static void Send(Collider to, Collider other)
        {
            if (to == null || other == null || !to.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy)
                return;
            foreach (Component c in to.GetComponents<Component>())
                for (System.Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    MethodInfo m = t.GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(Collider) }, null);
                    if (m == null)
                        continue;
                    try { m.Invoke(c, new object[] { other }); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    break;
                }
        }

        class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) x, (Collider, Collider) y) { return ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2); }
            public int GetHashCode((Collider, Collider) x) { return RuntimeHelpers.GetHashCode(x.Item1) * 31 + RuntimeHelpers.GetHashCode(x.Item2); }
        }
    }
}
