// Plain stand-in for the Unity engine (no rendering, no audio): colliders (sphere and box, scaled by
// their transform), trigger enter/exit between overlapping colliders, raycasts, and Rigidbody as data.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return WorldBounds().ClosestPoint(position);
        }

        /// <summary>Casts the ray against this collider only (a ray starting inside does not hit).</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float distance;
            if (ReferenceEquals(m_GameObject, null) || !RaycastShape(ray, out distance) || distance > maxDistance)
            {
                return false;
            }
            hitInfo.m_Collider = this;
            hitInfo.m_Distance = distance;
            hitInfo.m_Point = ray.GetPoint(distance);
            return true;
        }

        /// <summary>Enabled, on an object active in hierarchy, not destroyed.</summary>
        internal bool IsLive
        {
            get { return !m_Destroyed && m_Enabled && !ReferenceEquals(m_GameObject, null) && m_GameObject.m_ActiveInHierarchy; }
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        /// <summary>World AABB, and for spheres the world centre and radius (radius -1 for other shapes).</summary>
        internal virtual void GetShape(out Vector3 min, out Vector3 max, out Vector3 worldCenter, out float worldRadius)
        {
            Bounds b = WorldBounds();
            min = b.min;
            max = b.max;
            worldCenter = b.center;
            worldRadius = -1f;
        }

        internal virtual bool RaycastShape(Ray ray, out float distance)
        {
            distance = 0f;
            return false;
        }

        internal static float MaxAbs(Vector3 v)
        {
            return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z)));
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        /// <summary>
        /// center has no setter in this stub, so it stays the zero vector and WorldCenter is the
        /// transform position; Unity's SphereCollider.center can be set.
        /// </summary>
        public Vector3 center { get; }

        internal Vector3 WorldCenter
        {
            get
            {
                Vector3 c = center;
                Transform t = m_GameObject.m_Transform;
                return c.x == 0f && c.y == 0f && c.z == 0f ? t.position : t.TransformPoint(c);
            }
        }

        /// <summary>radius times the largest absolute component of lossyScale.</summary>
        internal float WorldRadius
        {
            get { return radius * MaxAbs(transform.lossyScale); }
        }

        internal override Bounds WorldBounds()
        {
            float r = WorldRadius;
            return new Bounds(WorldCenter, new Vector3(r, r, r) * 2f);
        }

        internal override void GetShape(out Vector3 min, out Vector3 max, out Vector3 worldCenter, out float worldRadius)
        {
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            worldCenter = c;
            worldRadius = r;
            min = new Vector3(c.x - r, c.y - r, c.z - r);
            max = new Vector3(c.x + r, c.y + r, c.z + r);
        }

        internal override bool RaycastShape(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float cc = oc.sqrMagnitude - r * r;
            if (cc <= 0f)
            {
                return false;
            }
            float disc = b * b - cc;
            if (disc < 0f)
            {
                return false;
            }
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f)
            {
                return false;
            }
            distance = t;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// center has no setter in this stub, so it stays the zero vector and WorldCenter is the
        /// transform position; Unity's BoxCollider.center can be set.
        /// </summary>
        public Vector3 center { get; }

        internal Vector3 WorldCenter
        {
            get { return transform.TransformPoint(center); }
        }

        /// <summary>Half the size along each of the box's own axes, in world units.</summary>
        internal Vector3 WorldHalfExtents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            }
        }

        internal override Bounds WorldBounds()
        {
            Quaternion q = transform.rotation;
            Vector3 he = WorldHalfExtents;
            Vector3 ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward;
            Vector3 ext = new Vector3(
                Math.Abs(ax.x) * he.x + Math.Abs(ay.x) * he.y + Math.Abs(az.x) * he.z,
                Math.Abs(ax.y) * he.x + Math.Abs(ay.y) * he.y + Math.Abs(az.y) * he.z,
                Math.Abs(ax.z) * he.x + Math.Abs(ay.z) * he.y + Math.Abs(az.z) * he.z);
            return new Bounds(WorldCenter, ext * 2f);
        }

        /// <summary>The point of the (oriented) box closest to p.</summary>
        internal Vector3 ClosestPoint(Vector3 p, out bool inside)
        {
            Quaternion q = transform.rotation;
            Vector3 c = WorldCenter;
            Vector3 he = WorldHalfExtents;
            Vector3 local = Quaternion.Inverse(q) * (p - c);
            Vector3 clamped = new Vector3(
                Mathf.Clamp(local.x, -he.x, he.x),
                Mathf.Clamp(local.y, -he.y, he.y),
                Mathf.Clamp(local.z, -he.z, he.z));
            inside = clamped == local;
            return c + q * clamped;
        }

        internal override bool RaycastShape(Ray ray, out float distance)
        {
            distance = 0f;
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 he = WorldHalfExtents;
            Vector3 o = inv * (ray.origin - WorldCenter);
            Vector3 d = inv * ray.direction;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axisHit = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -he[i] || o[i] > he[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-he[i] - o[i]) / d[i];
                float t2 = (he[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axisHit = i;
                }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return false;
                }
            }
            if (tMin < 0f || axisHit < 0)
            {
                return false;
            }
            distance = tMin;
            return true;
        }
    }

    /// <summary>Data only: nothing is simulated.</summary>
    public class Rigidbody : Component
    {
        public bool freezeRotation { get; set; }
    }

    public static class Physics
    {
        // Every layer but 2 (Ignore Raycast).
        private const int DefaultRaycastLayers = -5;

        private static List<(Collider Key, Collider Value)> s_Pairs = new List<(Collider Key, Collider Value)>();
        private static HashSet<(Collider Key, Collider Value)> s_PairSet = new HashSet<(Collider Key, Collider Value)>();

        /// <summary>The nearest hit among the enabled colliders on active objects.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Engine.s_Colliders.ToArray())
            {
                if (!c.IsLive || (DefaultRaycastLayers & (1 << c.m_GameObject.layer)) == 0)
                {
                    continue;
                }
                RaycastHit hit;
                if (c.Raycast(ray, out hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        internal static void ResetTriggers()
        {
            s_Pairs = new List<(Collider Key, Collider Value)>();
            s_PairSet = new HashSet<(Collider Key, Collider Value)>();
        }

        private struct Entry
        {
            public Collider Collider;
            public Vector3 Min;
            public Vector3 Max;
            public Vector3 Center;
            public float Radius;
        }

        private static Entry[] s_Entries = new Entry[64];
        private static float[] s_Keys = new float[64];

        /// <summary>Frame step 5: OnTriggerExit for pairs that stopped overlapping, OnTriggerEnter for new ones.</summary>
        internal static void UpdateTriggers()
        {
            // Every overlapping pair of live colliders on different GameObjects gets trigger
            // messages in this stub, whereas Unity sends OnTriggerEnter and OnTriggerExit only
            // when at least one of the two colliders is a trigger and a Rigidbody is attached to
            // one of them.
            List<Collider> all = Engine.s_Colliders;
            if (s_Entries.Length < all.Count)
            {
                s_Entries = new Entry[all.Count * 2];
                s_Keys = new float[all.Count * 2];
            }
            int count = 0;
            foreach (Collider c in all)
            {
                if (c.IsLive)
                {
                    Entry e;
                    e.Collider = c;
                    c.GetShape(out e.Min, out e.Max, out e.Center, out e.Radius);
                    s_Entries[count] = e;
                    s_Keys[count] = e.Min.x;
                    count++;
                }
            }
            Array.Sort(s_Keys, s_Entries, 0, count);

            List<(Collider Key, Collider Value)> pairs = new List<(Collider Key, Collider Value)>();
            HashSet<(Collider Key, Collider Value)> set = new HashSet<(Collider Key, Collider Value)>();
            for (int i = 0; i < count; i++)
            {
                Entry ei = s_Entries[i];
                for (int j = i + 1; j < count; j++)
                {
                    Entry ej = s_Entries[j];
                    if (ej.Min.x > ei.Max.x)
                    {
                        break;
                    }
                    if (ej.Min.y > ei.Max.y || ej.Max.y < ei.Min.y || ej.Min.z > ei.Max.z || ej.Max.z < ei.Min.z)
                    {
                        continue;
                    }
                    Collider a = ei.Collider;
                    Collider b = ej.Collider;
                    if (ReferenceEquals(a.m_GameObject, b.m_GameObject) || !Overlap(ref ei, ref ej))
                    {
                        continue;
                    }
                    (Collider Key, Collider Value) pair = a.m_Seq < b.m_Seq ? (a, b) : (b, a);
                    if (set.Add(pair))
                    {
                        pairs.Add(pair);
                    }
                }
            }
            Array.Clear(s_Entries, 0, count);

            List<(Collider Key, Collider Value)> previous = s_Pairs;
            HashSet<(Collider Key, Collider Value)> previousSet = s_PairSet;
            s_Pairs = pairs;
            s_PairSet = set;

            foreach ((Collider Key, Collider Value) pair in previous)
            {
                if (set.Contains(pair) || !pair.Key.IsLive || !pair.Value.IsLive)
                {
                    continue;
                }
                Send(pair.Key, pair.Value, 3);
                Send(pair.Value, pair.Key, 3);
            }
            pairs.Sort((x, y) =>
            {
                int k = x.Key.m_Seq.CompareTo(y.Key.m_Seq);
                return k != 0 ? k : x.Value.m_Seq.CompareTo(y.Value.m_Seq);
            });
            foreach ((Collider Key, Collider Value) pair in pairs.ToArray())
            {
                if (previousSet.Contains(pair))
                {
                    continue;
                }
                Send(pair.Key, pair.Value, 2);
                Send(pair.Value, pair.Key, 2);
            }
        }

        /// <summary>As in Unity, trigger messages reach disabled scripts too, while the collider is live.</summary>
        static void Send(Collider to, Collider other, int message)
        {
            if (to.IsLive)
            {
                Engine.SendToScripts(to.m_GameObject, message, new object[] { other }, false);
            }
        }

        private static bool Overlap(ref Entry ea, ref Entry eb)
        {
            Collider a = ea.Collider;
            Collider b = eb.Collider;
            SphereCollider sa = a as SphereCollider;
            SphereCollider sb = b as SphereCollider;
            if (!ReferenceEquals(sa, null) && !ReferenceEquals(sb, null))
            {
                float r = ea.Radius + eb.Radius;
                float dx = ea.Center.x - eb.Center.x, dy = ea.Center.y - eb.Center.y, dz = ea.Center.z - eb.Center.z;
                return dx * dx + dy * dy + dz * dz <= r * r;
            }
            BoxCollider ba = a as BoxCollider;
            BoxCollider bb = b as BoxCollider;
            if (!ReferenceEquals(sa, null) && !ReferenceEquals(bb, null))
            {
                return SphereBox(sa, bb);
            }
            if (!ReferenceEquals(sb, null) && !ReferenceEquals(ba, null))
            {
                return SphereBox(sb, ba);
            }
            // Box against box is decided by the world AABB test alone, so two rotated boxes whose
            // bounds overlap count as touching even where Unity's exact oriented test finds no
            // contact.
            return true;
        }

        private static bool SphereBox(SphereCollider s, BoxCollider box)
        {
            Vector3 c = s.WorldCenter;
            bool inside;
            Vector3 p = box.ClosestPoint(c, out inside);
            float r = s.WorldRadius;
            return inside || (p - c).sqrMagnitude <= r * r;
        }
    }
}
