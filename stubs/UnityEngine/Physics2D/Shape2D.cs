// Part of the stand-in for Unity 2D physics: world-space geometry of a box or circle collider, with the
// overlap tests (separating axes for boxes), contact points and ray casts the Physics2D stand-in uses.
using System;

namespace UnityEngine
{
    internal struct Shape2D
    {
        public bool isCircle;
        public Vector2 c;      // centre
        public Vector2 ax, ay; // box axes (unit, ay = ax turned 90 degrees)
        public float hx, hy;   // box half extents
        public float r;        // circle radius
        public float minX, minY, maxX, maxY;

        public static Shape2D Box(Vector2 center, Vector2 axisX, float halfX, float halfY)
        {
            Shape2D s = new Shape2D { c = center, ax = axisX, ay = new Vector2(-axisX.y, axisX.x), hx = halfX, hy = halfY };
            float ex = Math.Abs(s.ax.x) * halfX + Math.Abs(s.ay.x) * halfY;
            float ey = Math.Abs(s.ax.y) * halfX + Math.Abs(s.ay.y) * halfY;
            s.minX = center.x - ex; s.maxX = center.x + ex;
            s.minY = center.y - ey; s.maxY = center.y + ey;
            return s;
        }

        public static Shape2D Circle(Vector2 center, float radius)
        {
            return new Shape2D
            {
                isCircle = true, c = center, r = radius, ax = Vector2.right, ay = Vector2.up,
                minX = center.x - radius, maxX = center.x + radius, minY = center.y - radius, maxY = center.y + radius
            };
        }

        public bool AabbOverlaps(in Shape2D o, float margin) =>
            minX <= o.maxX + margin && o.minX <= maxX + margin && minY <= o.maxY + margin && o.minY <= maxY + margin;

        private static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        /// <summary>
        /// Tests whether a (the moving collider) and b (the other) touch within margin. Fills up to two
        /// contact points on b's surface, deepest first, and the normal pointing from b towards a.
        /// </summary>
        public static bool Touch(in Shape2D a, in Shape2D b, float margin, Vector2[] points, float[] separations, out int count, out Vector2 normal)
        {
            count = 0;
            normal = Vector2.up;
            if (!a.isCircle && !b.isCircle) return BoxBox(a, b, margin, points, separations, out count, out normal);
            if (a.isCircle && b.isCircle)
            {
                Vector2 d = a.c - b.c;
                float dist = d.magnitude;
                float sep = dist - a.r - b.r;
                if (sep > margin) return false;
                normal = dist > 1e-6f ? d / dist : Vector2.up;
                points[0] = b.c + normal * b.r;
                separations[0] = sep;
                count = 1;
                return true;
            }
            if (a.isCircle)
            {
                if (!CircleBox(a, b, margin, out Vector2 onBox, out Vector2 n, out float sep)) return false;
                normal = n;
                points[0] = onBox;
                separations[0] = sep;
                count = 1;
                return true;
            }
            else
            {
                if (!CircleBox(b, a, margin, out Vector2 onBox, out Vector2 n, out float sep)) return false;
                // n points from the box (a) to the circle (b); the point lies on the circle's surface.
                normal = -n;
                points[0] = b.c - n * b.r;
                separations[0] = sep;
                count = 1;
                return true;
            }
        }

        // Circle circ against box: closest point of the box, normal from box to circle, separation.
        private static bool CircleBox(in Shape2D circ, in Shape2D box, float margin, out Vector2 onBox, out Vector2 normal, out float sep)
        {
            Vector2 d = circ.c - box.c;
            float lx = Dot(d, box.ax), ly = Dot(d, box.ay);
            float nx, ny, px, py;
            if (Math.Abs(lx) <= box.hx && Math.Abs(ly) <= box.hy)
            {
                // Centre inside the box: push out through the nearest face.
                float dx = box.hx - Math.Abs(lx), dy = box.hy - Math.Abs(ly);
                if (dx < dy)
                {
                    nx = lx >= 0 ? 1f : -1f; ny = 0f; px = nx * box.hx; py = ly; sep = -dx - circ.r;
                }
                else
                {
                    nx = 0f; ny = ly >= 0 ? 1f : -1f; px = lx; py = ny * box.hy; sep = -dy - circ.r;
                }
            }
            else
            {
                px = Math.Clamp(lx, -box.hx, box.hx);
                py = Math.Clamp(ly, -box.hy, box.hy);
                float ex = lx - px, ey = ly - py;
                float dist = (float)Math.Sqrt(ex * ex + ey * ey);
                sep = dist - circ.r;
                nx = ex / dist; ny = ey / dist;
            }
            onBox = box.c + box.ax * px + box.ay * py;
            normal = box.ax * nx + box.ay * ny;
            return sep <= margin;
        }

        private static bool BoxBox(in Shape2D a, in Shape2D b, float margin, Vector2[] points, float[] separations, out int count, out Vector2 normal)
        {
            count = 0;
            normal = Vector2.up;
            Vector2 d = b.c - a.c;
            float bestA = float.NegativeInfinity, bestB = float.NegativeInfinity;
            int axisA = 0, axisB = 0;
            for (int i = 0; i < 4; i++)
            {
                Vector2 n = i == 0 ? a.ax : i == 1 ? a.ay : i == 2 ? b.ax : b.ay;
                float ra = a.hx * Math.Abs(Dot(a.ax, n)) + a.hy * Math.Abs(Dot(a.ay, n));
                float rb = b.hx * Math.Abs(Dot(b.ax, n)) + b.hy * Math.Abs(Dot(b.ay, n));
                float sep = Math.Abs(Dot(d, n)) - ra - rb;
                if (sep > margin) return false;
                if (i < 2) { if (sep > bestA) { bestA = sep; axisA = i; } }
                else if (sep > bestB) { bestB = sep; axisB = i - 2; }
            }

            // The face with the least penetration is the reference; b's face wins ties, so the points
            // are projected onto the other collider's surface.
            bool refIsB = bestB >= bestA - 0.001f;
            Shape2D rf = refIsB ? b : a;
            Shape2D inc = refIsB ? a : b;
            int axis = refIsB ? axisB : axisA;
            Vector2 n0 = axis == 0 ? rf.ax : rf.ay;
            float hn = axis == 0 ? rf.hx : rf.hy;
            Vector2 t = axis == 0 ? rf.ay : rf.ax;
            float ht = axis == 0 ? rf.hy : rf.hx;
            Vector2 refN = Dot(inc.c - rf.c, n0) >= 0 ? n0 : -n0;

            // Incident face: the face of inc most opposed to refN.
            float dx = Dot(inc.ax, refN), dy = Dot(inc.ay, refN);
            Vector2 faceCenter, edge;
            float edgeHalf;
            if (Math.Abs(dx) >= Math.Abs(dy))
            {
                faceCenter = inc.c - inc.ax * (Math.Sign(dx) * inc.hx);
                edge = inc.ay; edgeHalf = inc.hy;
            }
            else
            {
                faceCenter = inc.c - inc.ay * (Math.Sign(dy) * inc.hy);
                edge = inc.ax; edgeHalf = inc.hx;
            }
            Vector2 v1 = faceCenter - edge * edgeHalf, v2 = faceCenter + edge * edgeHalf;

            // Clip the incident edge to the reference face's sides.
            float u1 = Dot(v1 - rf.c, t), u2 = Dot(v2 - rf.c, t);
            if (!ClipSide(ref v1, ref u1, ref v2, ref u2, -ht, false)) return FallbackPoint(rf, inc, refIsB, refN, hn, points, separations, out count, out normal);
            if (!ClipSide(ref v1, ref u1, ref v2, ref u2, ht, true)) return FallbackPoint(rf, inc, refIsB, refN, hn, points, separations, out count, out normal);

            float plane = Dot(rf.c, refN) + hn;
            float s1 = Dot(v1, refN) - plane, s2 = Dot(v2, refN) - plane;
            if (s2 < s1) { Swap(ref v1, ref v2); Swap(ref s1, ref s2); }
            AddPoint(v1, s1, refIsB, refN, margin, points, separations, ref count);
            if ((v2 - v1).sqrMagnitude > 1e-10f) AddPoint(v2, s2, refIsB, refN, margin, points, separations, ref count);
            if (count == 0) return false;
            normal = refIsB ? refN : -refN;
            return true;
        }

        private static bool FallbackPoint(in Shape2D rf, in Shape2D inc, bool refIsB, Vector2 refN, float hn, Vector2[] points, float[] separations, out int count, out Vector2 normal)
        {
            // Degenerate clip (should not happen for touching boxes): use the reference face centre.
            Vector2 p = rf.c + refN * hn;
            points[0] = p;
            separations[0] = 0f;
            count = 1;
            normal = refIsB ? refN : -refN;
            return true;
        }

        private static void AddPoint(Vector2 p, float s, bool refIsB, Vector2 refN, float margin, Vector2[] points, float[] separations, ref int count)
        {
            if (s > margin) return;
            points[count] = refIsB ? p - refN * s : p;
            separations[count] = s;
            count++;
        }

        // Keeps the part of segment v1-v2 (side coordinates u1, u2) on the inner side of limit.
        private static bool ClipSide(ref Vector2 v1, ref float u1, ref Vector2 v2, ref float u2, float limit, bool upper)
        {
            bool in1 = upper ? u1 <= limit : u1 >= limit;
            bool in2 = upper ? u2 <= limit : u2 >= limit;
            if (in1 && in2) return true;
            if (!in1 && !in2) return false;
            float k = (limit - u1) / (u2 - u1);
            Vector2 v = v1 + (v2 - v1) * k;
            if (!in1) { v1 = v; u1 = limit; }
            else { v2 = v; u2 = limit; }
            return true;
        }

        private static void Swap<T>(ref T a, ref T b) { T x = a; a = b; b = x; }

        /// <summary>Ray from origin along unit dir; a start inside the shape hits at distance 0.</summary>
        public bool Raycast(Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal)
        {
            distance = 0f;
            normal = -dir;
            Vector2 d = origin - c;
            if (isCircle)
            {
                float cc = Dot(d, d) - r * r;
                if (cc <= 0f) return true;
                float b = Dot(d, dir);
                float disc = b * b - cc;
                if (b > 0f || disc < 0f) return false;
                float tHit = -b - (float)Math.Sqrt(disc);
                if (tHit > maxDistance) return false;
                distance = tHit;
                normal = (d + dir * tHit) / r;
                return true;
            }
            float ox = Dot(d, ax), oy = Dot(d, ay);
            float dxl = Dot(dir, ax), dyl = Dot(dir, ay);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector2 nmin = -dir;
            if (!Slab(ox, dxl, hx, ax, ref tmin, ref tmax, ref nmin)) return false;
            if (!Slab(oy, dyl, hy, ay, ref tmin, ref tmax, ref nmin)) return false;
            if (tmax < 0f) return false;
            if (tmin <= 0f) return true; // started inside
            if (tmin > maxDistance) return false;
            distance = tmin;
            normal = nmin;
            return true;
        }

        private static bool Slab(float o, float dl, float h, Vector2 axis, ref float tmin, ref float tmax, ref Vector2 nmin)
        {
            if (Math.Abs(dl) < 1e-12f) return Math.Abs(o) <= h;
            float t1 = (-h - o) / dl, t2 = (h - o) / dl;
            Vector2 n1 = -axis;
            if (t1 > t2) { float x = t1; t1 = t2; t2 = x; n1 = axis; }
            if (t1 > tmin) { tmin = t1; nmin = n1; }
            if (t2 < tmax) tmax = t2;
            return tmin <= tmax;
        }
    }
}
