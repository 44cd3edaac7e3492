// Stand-in for the Unity engine (UnityEngine): world-space collision shapes and their geometry tests.
using System;

namespace UnityEngine
{
    // A sphere is a capsule whose segment has zero length.
    internal struct PhysicsShape
    {
        public bool isBox;
        public Vector3 center;
        public Vector3 ax, ay, az;
        public Vector3 half;
        public Vector3 p0, p1;
        public float radius;

        public Vector3 Axis(int i)
        {
            return i == 0 ? ax : (i == 1 ? ay : az);
        }

        public float Half(int i)
        {
            return i == 0 ? half.x : (i == 1 ? half.y : half.z);
        }

        public Vector3 ToLocal(Vector3 p)
        {
            Vector3 d = p - center;
            return new Vector3(Vector3.Dot(d, ax), Vector3.Dot(d, ay), Vector3.Dot(d, az));
        }

        public Vector3 ToWorld(Vector3 l)
        {
            return center + ax * l.x + ay * l.y + az * l.z;
        }

        public void GetAabb(out Vector3 min, out Vector3 max)
        {
            if (isBox)
            {
                Vector3 e = new Vector3(
                    Math.Abs(ax.x) * half.x + Math.Abs(ay.x) * half.y + Math.Abs(az.x) * half.z,
                    Math.Abs(ax.y) * half.x + Math.Abs(ay.y) * half.y + Math.Abs(az.y) * half.z,
                    Math.Abs(ax.z) * half.x + Math.Abs(ay.z) * half.y + Math.Abs(az.z) * half.z);
                min = center - e;
                max = center + e;
                return;
            }
            Vector3 r = new Vector3(radius, radius, radius);
            min = PhysicsGeometry.Min(p0, p1) - r;
            max = PhysicsGeometry.Max(p0, p1) + r;
        }

        // Closest point of the solid shape to p (p itself when inside).
        public Vector3 ClosestPoint(Vector3 p)
        {
            if (isBox)
            {
                Vector3 l = ToLocal(p);
                return ToWorld(new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z)));
            }
            Vector3 s = PhysicsGeometry.ClosestOnSegment(p0, p1, p);
            Vector3 d = p - s;
            float m = d.magnitude;
            return m <= radius ? p : s + d * (radius / m);
        }
    }

    internal static class PhysicsGeometry
    {
        public const float Epsilon = 1e-6f;

        public static Vector3 Min(Vector3 a, Vector3 b)
        {
            return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        }

        public static Vector3 Max(Vector3 a, Vector3 b)
        {
            return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        }

        public static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        public static Quaternion Multiply(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Quaternion Conjugate(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public static Quaternion Normalize(Quaternion q)
        {
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m < Epsilon ? new Quaternion(0f, 0f, 0f, 1f) : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        // Rotation by the rotation vector w * dt (radians), applied in world space.
        public static Quaternion Integrate(Quaternion q, Vector3 w, float dt)
        {
            float angle = w.magnitude * dt;
            if (angle < Epsilon)
            {
                return q;
            }
            Vector3 axis = w.normalized * (float)Math.Sin(angle * 0.5f);
            return Normalize(Multiply(new Quaternion(axis.x, axis.y, axis.z, (float)Math.Cos(angle * 0.5f)), q));
        }

        // World scale of a transform (axis-aligned product of local scales up the hierarchy).
        public static Vector3 LossyScale(Transform t)
        {
            Vector3 s = Vector3.one;
            for (Transform p = t; p != null; p = p.parent)
            {
                Vector3 l = p.localScale;
                s = new Vector3(s.x * l.x, s.y * l.y, s.z * l.z);
            }
            return s;
        }

        public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = Vector3.Dot(ab, ab);
            if (len2 < Epsilon)
            {
                return a;
            }
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        public static void ClosestSegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
            float s, t;
            if (a < Epsilon && e < Epsilon)
            {
                c1 = p1;
                c2 = p2;
                return;
            }
            if (a < Epsilon)
            {
                s = 0f;
                t = Mathf.Clamp01(f / e);
            }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e < Epsilon)
                {
                    t = 0f;
                    s = Mathf.Clamp01(-c / a);
                }
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > Epsilon ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f)
                    {
                        t = 0f;
                        s = Mathf.Clamp01(-c / a);
                    }
                    else if (t > 1f)
                    {
                        t = 1f;
                        s = Mathf.Clamp01((b - c) / a);
                    }
                }
            }
            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
        }

        // Contact between A and B: normal points from B towards A, separation < 0 means penetration.
        public static bool Contact(ref PhysicsShape a, ref PhysicsShape b, float margin, out Vector3 normal, out float separation, out Vector3 point)
        {
            if (!a.isBox && !b.isBox)
            {
                Vector3 c1, c2;
                ClosestSegmentSegment(a.p0, a.p1, b.p0, b.p1, out c1, out c2);
                Vector3 d = c1 - c2;
                float m = d.magnitude;
                normal = m > Epsilon ? d / m : FallbackNormal(a.center - b.center);
                separation = m - a.radius - b.radius;
                point = ((c1 - normal * a.radius) + (c2 + normal * b.radius)) * 0.5f;
            }
            else if (a.isBox && b.isBox)
            {
                BoxBox(ref a, ref b, out normal, out separation, out point);
            }
            else if (b.isBox)
            {
                CapsuleBox(ref a, ref b, out normal, out separation, out point);
            }
            else
            {
                CapsuleBox(ref b, ref a, out normal, out separation, out point);
                normal = -normal;
            }
            return separation < margin;
        }

        static Vector3 FallbackNormal(Vector3 d)
        {
            return d.sqrMagnitude > Epsilon ? d.normalized : Vector3.up;
        }

        static void CapsuleBox(ref PhysicsShape c, ref PhysicsShape box, out Vector3 normal, out float separation, out Vector3 point)
        {
            Vector3 s = ClosestOnSegment(c.p0, c.p1, box.center);
            for (int i = 0; i < 8; i++)
            {
                s = ClosestOnSegment(c.p0, c.p1, box.ClosestPoint(s));
            }
            Vector3 q = box.ClosestPoint(s);
            Vector3 d = s - q;
            float m = d.magnitude;
            if (m > Epsilon)
            {
                normal = d / m;
                separation = m - c.radius;
                point = q + normal * (Math.Min(separation, 0f) * 0.5f);
                return;
            }
            // Segment inside the box: push out through the face nearest to the deepest sample.
            Vector3[] samples = { s, c.p0, c.p1, (c.p0 + c.p1) * 0.5f };
            float best = float.MinValue;
            normal = Vector3.up;
            point = s;
            foreach (Vector3 sample in samples)
            {
                Vector3 l = box.ToLocal(sample);
                float nearest = float.MaxValue;
                Vector3 nearestNormal = Vector3.up;
                for (int i = 0; i < 3; i++)
                {
                    float li = i == 0 ? l.x : (i == 1 ? l.y : l.z);
                    float depth = box.Half(i) - Math.Abs(li);
                    if (depth < nearest)
                    {
                        nearest = depth;
                        nearestNormal = box.Axis(i) * (li >= 0f ? 1f : -1f);
                    }
                }
                if (nearest >= 0f && nearest > best)
                {
                    best = nearest;
                    normal = nearestNormal;
                    point = sample + nearestNormal * nearest;
                }
            }
            separation = -Math.Max(best, 0f) - c.radius;
        }

        static void BoxBox(ref PhysicsShape a, ref PhysicsShape b, out Vector3 normal, out float separation, out Vector3 point)
        {
            Vector3 delta = a.center - b.center;
            float bestSep = float.MinValue;
            Vector3 bestAxis = Vector3.up;
            for (int k = 0; k < 15; k++)
            {
                Vector3 axis;
                if (k < 3)
                {
                    axis = a.Axis(k);
                }
                else if (k < 6)
                {
                    axis = b.Axis(k - 3);
                }
                else
                {
                    axis = Vector3.Cross(a.Axis((k - 6) / 3), b.Axis((k - 6) % 3));
                    float len = axis.magnitude;
                    if (len < 1e-3f)
                    {
                        continue;
                    }
                    axis = axis / len;
                }
                float ra = 0f, rb = 0f;
                for (int i = 0; i < 3; i++)
                {
                    ra += a.Half(i) * Math.Abs(Vector3.Dot(a.Axis(i), axis));
                    rb += b.Half(i) * Math.Abs(Vector3.Dot(b.Axis(i), axis));
                }
                float dist = Vector3.Dot(delta, axis);
                float sep = Math.Abs(dist) - ra - rb;
                // Face axes win ties against edge axes, which keeps resting contacts stable.
                if (sep > bestSep + (k < 6 ? 0f : 1e-3f))
                {
                    bestSep = sep;
                    bestAxis = dist >= 0f ? axis : -axis;
                }
            }
            normal = bestAxis;
            separation = bestSep;
            int countA, countB;
            Vector3 pa = Support(ref a, -normal, out countA);
            Vector3 pb = Support(ref b, normal, out countB);
            point = countA <= countB ? (pa + b.ClosestPoint(pa)) * 0.5f : (pb + a.ClosestPoint(pb)) * 0.5f;
        }

        // Average of the box corners furthest along dir (1 = corner, 2 = edge, 4 = face).
        static Vector3 Support(ref PhysicsShape box, Vector3 dir, out int count)
        {
            float max = float.MinValue;
            float tol = 1e-3f + 0.01f * (box.half.x + box.half.y + box.half.z);
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                corners[i] = box.ToWorld(new Vector3((i & 1) != 0 ? box.half.x : -box.half.x, (i & 2) != 0 ? box.half.y : -box.half.y, (i & 4) != 0 ? box.half.z : -box.half.z));
                max = Math.Max(max, Vector3.Dot(corners[i], dir));
            }
            Vector3 sum = Vector3.zero;
            count = 0;
            for (int i = 0; i < 8; i++)
            {
                if (Vector3.Dot(corners[i], dir) >= max - tol)
                {
                    sum += corners[i];
                    count++;
                }
            }
            return sum / count;
        }

        // Ray against a solid shape inflated by extra (sphere casts). Rays starting inside report no hit.
        public static bool Cast(ref PhysicsShape s, Vector3 origin, Vector3 dir, float extra, float maxDistance, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            if (!s.isBox)
            {
                return RayCapsule(origin, dir, s.p0, s.p1, s.radius + extra, maxDistance, out t, out normal);
            }
            if (extra <= 0f)
            {
                return RayBox(ref s, s.half, origin, dir, maxDistance, out t, out normal);
            }
            if ((s.ClosestPoint(origin) - origin).magnitude <= extra)
            {
                return false;
            }
            // Rounded box = three boxes grown along one axis each plus twelve edge capsules.
            bool hit = false;
            t = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                Vector3 h = s.half + new Vector3(i == 0 ? extra : 0f, i == 1 ? extra : 0f, i == 2 ? extra : 0f);
                float ti;
                Vector3 ni;
                if (RayBox(ref s, h, origin, dir, t, out ti, out ni) && ti <= t)
                {
                    hit = true;
                    t = ti;
                    normal = ni;
                }
            }
            for (int e = 0; e < 12; e++)
            {
                int axis = e / 4;
                float u = (e & 1) != 0 ? 1f : -1f, v = (e & 2) != 0 ? 1f : -1f;
                Vector3 l = axis == 0 ? new Vector3(0f, u * s.half.y, v * s.half.z) : (axis == 1 ? new Vector3(u * s.half.x, 0f, v * s.half.z) : new Vector3(u * s.half.x, v * s.half.y, 0f));
                Vector3 c = s.ToWorld(l), along = s.Axis(axis) * s.Half(axis);
                float ti;
                Vector3 ni;
                if (RayCapsule(origin, dir, c - along, c + along, extra, t, out ti, out ni) && ti <= t)
                {
                    hit = true;
                    t = ti;
                    normal = ni;
                }
            }
            return hit;
        }

        static bool RayBox(ref PhysicsShape s, Vector3 half, Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
        {
            Vector3 lo = s.ToLocal(origin);
            Vector3 ld = new Vector3(Vector3.Dot(dir, s.ax), Vector3.Dot(dir, s.ay), Vector3.Dot(dir, s.az));
            float tmin = float.MinValue, tmax = float.MaxValue;
            int enterAxis = -1;
            float enterSign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? lo.x : (i == 1 ? lo.y : lo.z);
                float d = i == 0 ? ld.x : (i == 1 ? ld.y : ld.z);
                float h = i == 0 ? half.x : (i == 1 ? half.y : half.z);
                if (Math.Abs(d) < Epsilon)
                {
                    if (o < -h || o > h)
                    {
                        t = 0f;
                        normal = Vector3.zero;
                        return false;
                    }
                    continue;
                }
                float t1 = (-h - o) / d, t2 = (h - o) / d;
                float sign = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    sign = 1f;
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    enterAxis = i;
                    enterSign = sign;
                }
                tmax = Math.Min(tmax, t2);
            }
            t = tmin;
            normal = enterAxis >= 0 ? s.Axis(enterAxis) * enterSign : Vector3.zero;
            return enterAxis >= 0 && tmin <= tmax && tmin >= 0f && tmin <= maxDistance;
        }

        static bool RayCapsule(Vector3 origin, Vector3 dir, Vector3 p0, Vector3 p1, float r, float maxDistance, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            if ((origin - ClosestOnSegment(p0, p1, origin)).sqrMagnitude <= r * r)
            {
                return false;
            }
            float best = float.MaxValue;
            Vector3 axis = p1 - p0;
            float len = axis.magnitude;
            if (len > Epsilon)
            {
                Vector3 u = axis / len;
                Vector3 m = origin - p0;
                Vector3 dp = dir - u * Vector3.Dot(dir, u), mp = m - u * Vector3.Dot(m, u);
                float qa = Vector3.Dot(dp, dp), qb = 2f * Vector3.Dot(dp, mp), qc = Vector3.Dot(mp, mp) - r * r;
                float disc = qb * qb - 4f * qa * qc;
                if (qa > Epsilon && disc >= 0f)
                {
                    float tc = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
                    float along = Vector3.Dot(m + dir * tc, u);
                    if (tc >= 0f && along >= 0f && along <= len)
                    {
                        best = tc;
                    }
                }
            }
            for (int i = 0; i < 2; i++)
            {
                Vector3 c = i == 0 ? p0 : p1;
                Vector3 oc = origin - c;
                float b = Vector3.Dot(oc, dir), cc = Vector3.Dot(oc, oc) - r * r, disc = b * b - cc;
                if (disc >= 0f)
                {
                    float ts = -b - (float)Math.Sqrt(disc);
                    if (ts >= 0f && ts < best)
                    {
                        best = ts;
                    }
                }
            }
            if (best > maxDistance)
            {
                return false;
            }
            t = best;
            Vector3 hit = origin + dir * t;
            normal = (hit - ClosestOnSegment(p0, p1, hit)).normalized;
            return true;
        }
    }
}
