// Stand-in for UnityEngine's colliders and Physics: trigger enter between overlapping Box/Capsule colliders each frame and raycasts (nearest hit), in world space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        static int s_NextId;
        internal readonly int id = ++s_NextId;

        public Collider() => Physics.Hook();

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal virtual Shape WorldShape() => throw new NotSupportedException(GetType().Name + " has no shape in the stand-in");
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Shape WorldShape()
        {
            Quaternion r = transform.rotation;
            Vector3 s = transform.lossyScale;
            var shape = new Shape
            {
                Center = transform.localToWorldMatrix.MultiplyPoint3x4(center),
                Axes = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward },
                Half = new[] { Math.Abs(s.x * size.x) * 0.5f, Math.Abs(s.y * size.y) * 0.5f, Math.Abs(s.z * size.z) * 0.5f }
            };
            Vector3 ext = default;
            for (int i = 0; i < 3; i++) ext += Shape.Abs(shape.Axes[i]) * shape.Half[i];
            shape.Min = shape.Center - ext;
            shape.Max = shape.Center + ext;
            return shape;
        }
    }

    // Its height runs along the local Y axis (Unity's default direction).
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        // The height scales with the transform's Y scale, the radius with the larger of the X and Z
        // scales; the segment is the height less the two end caps.
        internal override Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            float rad = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
            float halfSegment = Math.Max(0f, Math.Abs(height * s.y) * 0.5f - rad);
            Vector3 c = transform.localToWorldMatrix.MultiplyPoint3x4(center), axis = transform.rotation * Vector3.up;
            Vector3 ext = Shape.Abs(axis) * halfSegment + new Vector3(rad, rad, rad);
            return new Shape { IsCapsule = true, Radius = rad, A = c - axis * halfSegment, B = c + axis * halfSegment, Min = c - ext, Max = c + ext };
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2); // every layer but "Ignore Raycast"

        static HashSet<long> s_Touching = new HashSet<long>();

        // Every collider (re)subscribes the step, so physics runs once colliders exist.
        internal static void Hook()
        {
            Host.PhysicsStep -= Step;
            Host.PhysicsStep += Step;
        }

        // Nearest hit along the ray on enabled colliders of active objects (triggers included, as
        // queriesHitTriggers is on by default); a collider the ray starts inside is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            float best = float.PositiveInfinity;
            foreach (Collider c in LiveColliders())
            {
                if (((1 << c.gameObject.layer) & DefaultRaycastLayers) == 0) continue;
                if (c.WorldShape().Raycast(ray.origin, ray.direction, out float dist) && dist < best)
                {
                    best = dist;
                    hitInfo.m_Collider = c;
                }
            }
            return hitInfo.m_Collider != null;
        }

        static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled) list.Add(c);
            return list;
        }

        static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        // Each frame: pairs (one of them a trigger) that overlap now and did not last frame get
        // OnTriggerEnter(other) on both objects. A pair is skipped when an earlier message of this
        // step disabled, deactivated or destroyed one of its colliders.
        static void Step()
        {
            List<Collider> cols = LiveColliders();
            int n = cols.Count;
            var shapes = new Shape[n];
            var order = new int[n];
            var minX = new float[n];
            for (int i = 0; i < n; i++)
            {
                shapes[i] = cols[i].WorldShape();
                order[i] = i;
                minX[i] = shapes[i].Min.x;
            }
            Array.Sort(minX, order);

            var now = new HashSet<long>();
            var entered = new List<(Collider, Collider)>();
            for (int oi = 0; oi < n; oi++)
            {
                int i = order[oi];
                for (int oj = oi + 1; oj < n; oj++)
                {
                    int j = order[oj];
                    if (shapes[j].Min.x > shapes[i].Max.x) break;
                    Collider a = cols[i], b = cols[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (!Shape.BoundsOverlap(shapes[i], shapes[j]) || !Shape.Overlap(shapes[i], shapes[j])) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    now.Add(key);
                    if (!s_Touching.Contains(key)) entered.Add((a, b));
                }
            }
            s_Touching = now;

            foreach ((Collider a, Collider b) in entered)
            {
                if (!Live(a) || !Live(b)) continue;
                a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // A collider in world space: an oriented box (Center, unit Axes, Half extents) or a capsule
    // (segment A-B swept by Radius), with its world AABB.
    internal struct Shape
    {
        public bool IsCapsule;
        public Vector3 Center;
        public Vector3[] Axes;
        public float[] Half;
        public Vector3 A, B;
        public float Radius;
        public Vector3 Min, Max;

        public static bool BoundsOverlap(Shape p, Shape q) =>
            p.Min.x <= q.Max.x && q.Min.x <= p.Max.x && p.Min.y <= q.Max.y && q.Min.y <= p.Max.y && p.Min.z <= q.Max.z && q.Min.z <= p.Max.z;

        public static bool Overlap(Shape p, Shape q)
        {
            if (p.IsCapsule && q.IsCapsule)
            {
                Shape second = q;
                return MinOnUnit(s => second.SegmentDistance(Lerp(p.A, p.B, s))) <= p.Radius + q.Radius;
            }
            if (p.IsCapsule) return q.CapsuleTouchesBox(p);
            if (q.IsCapsule) return p.CapsuleTouchesBox(q);
            return BoxesOverlap(p, q);
        }

        bool CapsuleTouchesBox(Shape capsule)
        {
            Shape box = this;
            return MinOnUnit(s => box.BoxDistance(Lerp(capsule.A, capsule.B, s))) <= capsule.Radius;
        }

        // Separating axis test: the three axes of each box and their nine cross products.
        static bool BoxesOverlap(Shape p, Shape q)
        {
            Vector3 between = q.Center - p.Center;
            var axes = new List<Vector3>(15);
            axes.AddRange(p.Axes);
            axes.AddRange(q.Axes);
            foreach (Vector3 u in p.Axes)
                foreach (Vector3 v in q.Axes)
                {
                    Vector3 c = Vector3.Cross(u, v);
                    if (Vector3.Dot(c, c) > 1e-10f) axes.Add(c);
                }
            foreach (Vector3 l in axes)
            {
                float rp = 0f, rq = 0f;
                for (int i = 0; i < 3; i++)
                {
                    rp += p.Half[i] * Math.Abs(Vector3.Dot(p.Axes[i], l));
                    rq += q.Half[i] * Math.Abs(Vector3.Dot(q.Axes[i], l));
                }
                if (Math.Abs(Vector3.Dot(between, l)) > rp + rq + 1e-5f) return false;
            }
            return true;
        }

        float BoxDistance(Vector3 point)
        {
            Vector3 rel = point - Center;
            float sum = 0f;
            for (int i = 0; i < 3; i++)
            {
                float excess = Math.Abs(Vector3.Dot(rel, Axes[i])) - Half[i];
                if (excess > 0f) sum += excess * excess;
            }
            return (float)Math.Sqrt(sum);
        }

        float SegmentDistance(Vector3 point) => (point - ClosestOnSegment(point)).magnitude;

        Vector3 ClosestOnSegment(Vector3 point)
        {
            Vector3 ab = B - A;
            float len2 = Vector3.Dot(ab, ab);
            if (len2 == 0f) return A;
            float s = Math.Max(0f, Math.Min(1f, Vector3.Dot(point - A, ab) / len2));
            return A + ab * s;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float s) => a + (b - a) * s;

        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        // Minimum of a convex function on [0, 1] (distance from a moving point to a convex shape).
        static float MinOnUnit(Func<float, float> f)
        {
            float lo = 0f, hi = 1f;
            for (int k = 0; k < 60; k++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (f(m1) <= f(m2)) hi = m2; else lo = m1;
            }
            return Math.Min(f((lo + hi) * 0.5f), Math.Min(f(0f), f(1f)));
        }

        // Entry distance of a ray (unit direction; a zero one hits nothing) into the shape; false when
        // missed or when the origin is inside.
        public bool Raycast(Vector3 origin, Vector3 dir, out float distance)
        {
            return IsCapsule ? RaycastCapsule(origin, dir, out distance) : RaycastBox(origin, dir, out distance);
        }

        bool RaycastBox(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = 0f;
            Vector3 rel = origin - Center;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = Vector3.Dot(rel, Axes[i]);
                float d = Vector3.Dot(dir, Axes[i]);
                if (Math.Abs(d) < 1e-9f)
                {
                    if (Math.Abs(o) > Half[i]) return false;
                    continue;
                }
                float t1 = (-Half[i] - o) / d, t2 = (Half[i] - o) / d;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMax < tMin) return false;
            }
            if (tMin < 0f) return false;
            distance = tMin;
            return true;
        }

        bool RaycastCapsule(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = 0f;
            if (SegmentDistance(origin) <= Radius) return false;
            float best = float.PositiveInfinity;
            Vector3 ab = B - A;
            float len = ab.magnitude;
            if (len > 0f)
            {
                // the side: |perpendicular part of (origin + t dir - A)| = Radius, hit between the ends
                Vector3 u = ab * (1f / len);
                Vector3 od = origin - A;
                Vector3 dPerp = dir - u * Vector3.Dot(dir, u);
                Vector3 oPerp = od - u * Vector3.Dot(od, u);
                float a = Vector3.Dot(dPerp, dPerp);
                if (a > 1e-12f)
                {
                    float b = 2f * Vector3.Dot(oPerp, dPerp);
                    float c = Vector3.Dot(oPerp, oPerp) - Radius * Radius;
                    float disc = b * b - 4f * a * c;
                    if (disc >= 0f)
                    {
                        float t = (-b - (float)Math.Sqrt(disc)) / (2f * a);
                        float along = Vector3.Dot(od + dir * t, u);
                        if (t >= 0f && along >= 0f && along <= len) best = t;
                    }
                }
            }
            foreach (Vector3 end in new[] { A, B })
            {
                Vector3 oc = origin - end;
                float b = Vector3.Dot(oc, dir);
                float c = Vector3.Dot(oc, oc) - Radius * Radius;
                float disc = b * b - c;
                if (disc < 0f) continue;
                float t = -b - (float)Math.Sqrt(disc);
                if (t >= 0f && t < best) best = t;
            }
            if (float.IsPositiveInfinity(best)) return false;
            distance = best;
            return true;
        }
    }

}
