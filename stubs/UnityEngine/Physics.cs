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
            Transform t = transform;
            Quaternion r = t.rotation;
            Vector3 s = t.lossyScale;
            var shape = new Shape { Center = t.position + PhysicsMath.Rot(r, PhysicsMath.Mul(s, center)), Axes = new Vector3[3], Half = new float[3] };
            for (int i = 0; i < 3; i++)
            {
                shape.Axes[i] = PhysicsMath.Rot(r, PhysicsMath.Unit(i));
                shape.Half[i] = Math.Abs(PhysicsMath.Get(s, i) * PhysicsMath.Get(size, i)) * 0.5f;
            }
            Vector3 ext = default;
            for (int j = 0; j < 3; j++)
            {
                float e = 0f;
                for (int i = 0; i < 3; i++) e += Math.Abs(PhysicsMath.Get(shape.Axes[i], j)) * shape.Half[i];
                ext = PhysicsMath.Set(ext, j, e);
            }
            shape.Min = shape.Center - ext;
            shape.Max = shape.Center + ext;
            return shape;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1; // 0 = X, 1 = Y, 2 = Z (local axis of the height)

        // The height scales with the transform along `direction`, the radius with the larger of the
        // two other scales; the segment is the height less the two end caps.
        internal override Shape WorldShape()
        {
            Transform t = transform;
            Quaternion r = t.rotation;
            Vector3 s = t.lossyScale;
            int d = direction;
            float radiusScale = Math.Max(Math.Abs(PhysicsMath.Get(s, (d + 1) % 3)), Math.Abs(PhysicsMath.Get(s, (d + 2) % 3)));
            float rad = Math.Abs(radius) * radiusScale;
            float halfSegment = Math.Max(0f, Math.Abs(height * PhysicsMath.Get(s, d)) * 0.5f - rad);
            Vector3 c = t.position + PhysicsMath.Rot(r, PhysicsMath.Mul(s, center));
            Vector3 axis = PhysicsMath.Rot(r, PhysicsMath.Unit(d));
            var shape = new Shape { IsCapsule = true, Radius = rad, A = c - axis * halfSegment, B = c + axis * halfSegment };
            Vector3 pad = new Vector3(rad, rad, rad);
            shape.Min = PhysicsMath.Min(shape.A, shape.B) - pad;
            shape.Max = PhysicsMath.Max(shape.A, shape.B) + pad;
            return shape;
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
            Vector3 o = ray.origin;
            Vector3 d = PhysicsMath.Normalize(ray.direction);
            if (PhysicsMath.Dot(d, d) == 0f) return false;
            float best = float.PositiveInfinity;
            Collider bestCollider = null;
            Vector3 bestNormal = default;
            foreach (Collider c in LiveColliders())
            {
                if (((1 << c.gameObject.layer) & DefaultRaycastLayers) == 0) continue;
                if (c.WorldShape().Raycast(o, d, out float dist, out Vector3 normal) && dist < best)
                {
                    best = dist;
                    bestCollider = c;
                    bestNormal = normal;
                }
            }
            if (bestCollider == null) return false;
            hitInfo = new RaycastHit { point = o + d * best, normal = bestNormal, distance = best, collider = bestCollider };
            return true;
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
                    Vector3 c = PhysicsMath.Cross(u, v);
                    if (PhysicsMath.Dot(c, c) > 1e-10f) axes.Add(c);
                }
            foreach (Vector3 l in axes)
            {
                float rp = 0f, rq = 0f;
                for (int i = 0; i < 3; i++)
                {
                    rp += p.Half[i] * Math.Abs(PhysicsMath.Dot(p.Axes[i], l));
                    rq += q.Half[i] * Math.Abs(PhysicsMath.Dot(q.Axes[i], l));
                }
                if (Math.Abs(PhysicsMath.Dot(between, l)) > rp + rq + 1e-5f) return false;
            }
            return true;
        }

        float BoxDistance(Vector3 point)
        {
            Vector3 rel = point - Center;
            float sum = 0f;
            for (int i = 0; i < 3; i++)
            {
                float excess = Math.Abs(PhysicsMath.Dot(rel, Axes[i])) - Half[i];
                if (excess > 0f) sum += excess * excess;
            }
            return (float)Math.Sqrt(sum);
        }

        float SegmentDistance(Vector3 point) => PhysicsMath.Length(point - ClosestOnSegment(point));

        Vector3 ClosestOnSegment(Vector3 point)
        {
            Vector3 ab = B - A;
            float len2 = PhysicsMath.Dot(ab, ab);
            if (len2 == 0f) return A;
            float s = Math.Max(0f, Math.Min(1f, PhysicsMath.Dot(point - A, ab) / len2));
            return A + ab * s;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float s) => a + (b - a) * s;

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

        // Entry distance of a ray (unit direction) into the shape; false when missed or when the
        // origin is inside.
        public bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            return IsCapsule ? RaycastCapsule(origin, dir, out distance, out normal) : RaycastBox(origin, dir, out distance, out normal);
        }

        bool RaycastBox(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = default;
            Vector3 rel = origin - Center;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int entryAxis = -1;
            float entrySign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = PhysicsMath.Dot(rel, Axes[i]);
                float d = PhysicsMath.Dot(dir, Axes[i]);
                if (Math.Abs(d) < 1e-9f)
                {
                    if (Math.Abs(o) > Half[i]) return false;
                    continue;
                }
                float t1 = (-Half[i] - o) / d, t2 = (Half[i] - o) / d;
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tMin)
                {
                    tMin = near;
                    entryAxis = i;
                    entrySign = d > 0f ? -1f : 1f;
                }
                tMax = Math.Min(tMax, far);
                if (tMax < tMin) return false;
            }
            if (entryAxis < 0 || tMin < 0f) return false;
            distance = tMin;
            normal = Axes[entryAxis] * entrySign;
            return true;
        }

        bool RaycastCapsule(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = default;
            if (SegmentDistance(origin) <= Radius) return false;
            float best = float.PositiveInfinity;
            Vector3 ab = B - A;
            float len = PhysicsMath.Length(ab);
            if (len > 0f)
            {
                // the side: |perpendicular part of (origin + t dir - A)| = Radius, hit between the ends
                Vector3 u = ab * (1f / len);
                Vector3 od = origin - A;
                Vector3 dPerp = dir - u * PhysicsMath.Dot(dir, u);
                Vector3 oPerp = od - u * PhysicsMath.Dot(od, u);
                float a = PhysicsMath.Dot(dPerp, dPerp);
                if (a > 1e-12f)
                {
                    float b = 2f * PhysicsMath.Dot(oPerp, dPerp);
                    float c = PhysicsMath.Dot(oPerp, oPerp) - Radius * Radius;
                    float disc = b * b - 4f * a * c;
                    if (disc >= 0f)
                    {
                        float t = (-b - (float)Math.Sqrt(disc)) / (2f * a);
                        float along = PhysicsMath.Dot(od + dir * t, u);
                        if (t >= 0f && along >= 0f && along <= len) best = t;
                    }
                }
            }
            foreach (Vector3 end in new[] { A, B })
            {
                Vector3 oc = origin - end;
                float b = PhysicsMath.Dot(oc, dir);
                float c = PhysicsMath.Dot(oc, oc) - Radius * Radius;
                float disc = b * b - c;
                if (disc < 0f) continue;
                float t = -b - (float)Math.Sqrt(disc);
                if (t >= 0f && t < best) best = t;
            }
            if (float.IsPositiveInfinity(best)) return false;
            distance = best;
            Vector3 point = origin + dir * best;
            normal = PhysicsMath.Normalize(point - ClosestOnSegment(point));
            return true;
        }
    }

    // Small vector helpers for the stand-in's geometry (physics and camera mapping).
    internal static class PhysicsMath
    {
        public static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        public static Vector3 Set(Vector3 v, int i, float value)
        {
            if (i == 0) v.x = value; else if (i == 1) v.y = value; else v.z = value;
            return v;
        }

        public static Vector3 Unit(int i) => Set(new Vector3(0f, 0f, 0f), i, 1f);
        public static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Length(Vector3 v) => (float)Math.Sqrt(Dot(v, v));

        public static Vector3 Normalize(Vector3 v)
        {
            float len = Length(v);
            return len > 1e-12f ? v * (1f / len) : new Vector3(0f, 0f, 0f);
        }

        // v rotated by q (q v q*).
        public static Vector3 Rot(Quaternion q, Vector3 v) => Rotate(new Vector3(q.x, q.y, q.z), q.w, v);

        // v rotated by the inverse of the unit quaternion q.
        public static Vector3 InvRot(Quaternion q, Vector3 v) => Rotate(new Vector3(-q.x, -q.y, -q.z), q.w, v);

        static Vector3 Rotate(Vector3 u, float w, Vector3 v)
        {
            Vector3 t = Cross(u, v) * 2f;
            return v + t * w + Cross(u, t);
        }
    }
}
