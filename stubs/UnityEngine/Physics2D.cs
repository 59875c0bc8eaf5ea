// Stand-in for the Unity engine (UnityEngine.dll): Collider2D, BoxCollider2D, CircleCollider2D, PolygonCollider2D, Rigidbody2D, Physics2D. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Only marks a body: nothing is simulated (no gravity, no velocity); objects move by transform.
    public class Rigidbody2D : Component { }

    // A shape in the xy plane of the object's local space, moved by `offset`, carried to the world
    // by the transform chain (position, rotation, scale) and flattened to world xy (z is ignored).
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal virtual Vector2[][] WorldPaths() { return null; }
        internal virtual bool WorldCircle(out Vector2 c, out float r) { c = new Vector2(0f, 0f); r = 0f; return false; }

        internal Vector2 World(Vector2 local)
        {
            Vector2 o = offset;
            Vector3 w = PhysMath.TransformPoint(transform, new Vector3(local.x + o.x, local.y + o.y, 0f));
            return new Vector2(w.x, w.y);
        }

        internal Vector2[] World(Vector2[] local)
        {
            var w = new Vector2[local.Length];
            for (int i = 0; i < w.Length; i++) w[i] = World(local[i]);
            return w;
        }

        // The Rigidbody2D the collider belongs to: on its object or the nearest parent, as in Unity.
        internal Rigidbody2D Body()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                var rb = t.GetComponent<Rigidbody2D>();
                if (rb != null) return rb;
            }
            return null;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 sz = new Vector2(1f, 1f);
        bool sized; // size set, or taken when added; copied by Instantiate so a clone keeps its size

        public Vector2 size { get { return sz; } set { sz = value; sized = true; } }

        // Added to an object whose SpriteRenderer already shows a sprite: the box takes the sprite's bounds.
        internal override void EngineAwake()
        {
            base.EngineAwake();
            if (sized) return;
            sized = true;
            var sr = GetComponent<SpriteRenderer>();
            if (sr == null || sr.sprite == null) return;
            Bounds b = sr.sprite.bounds;
            Vector3 mn = b.min, mx = b.max;
            sz = new Vector2(mx.x - mn.x, mx.y - mn.y);
            offset = new Vector2((mn.x + mx.x) * 0.5f, (mn.y + mx.y) * 0.5f);
        }

        internal override Vector2[][] WorldPaths()
        {
            float x = sz.x * 0.5f, y = sz.y * 0.5f;
            return new[] { World(new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) }) };
        }
    }

    // The radius scales with the larger of the absolute world x/y scales.
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool WorldCircle(out Vector2 c, out float r)
        {
            c = World(new Vector2(0f, 0f));
            Vector3 s = PhysMath.LossyAbs(transform);
            r = radius * Math.Max(s.x, s.y);
            return true;
        }
    }

    // Each path is a closed polygon (concave allowed); a point is inside the collider when it is inside
    // any path (paths are not treated as holes). Default: one unit square path centred on the object.
    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> paths = new List<Vector2[]>
        {
            new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) }
        };

        public void SetPath(int index, Vector2[] points)
        {
            if (points == null) throw new ArgumentNullException("points");
            if (index < 0 || index >= paths.Count) throw new ArgumentOutOfRangeException("index");
            paths[index] = (Vector2[])points.Clone();
        }

        internal override Vector2[][] WorldPaths() { return paths.Select(p => World(p)).ToArray(); }
    }

    // Queries see enabled colliders on active live objects. Results are ordered by increasing world z of
    // the collider's transform (as Unity documents), ties in creation order; OverlapPoint gives the first.
    public static class Physics2D
    {
        public static Collider2D[] OverlapPointAll(Vector2 point) { return Query(s => s.Contains(point)); }

        public static Collider2D OverlapPoint(Vector2 point)
        {
            var all = OverlapPointAll(point);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Query(s => s.OverlapsCircle(point, radius));
        }

        internal static List<Collider2D> Colliders() { return Engine.Active<Collider2D>().Where(c => c.enabled).ToList(); }

        static Collider2D[] Query(Func<Shape2D, bool> test)
        {
            return Colliders().Where(c => test(Shape2D.Of(c))).OrderBy(c => c.transform.position.z).ToArray();
        }
    }

    // World-space shape of a 2D collider: polygons or a circle. Touching counts as overlapping.
    internal sealed class Shape2D
    {
        Vector2[][] paths;
        Vector2 c;
        float r;

        internal static Shape2D Of(Collider2D col)
        {
            var s = new Shape2D();
            if (!col.WorldCircle(out s.c, out s.r)) s.paths = col.WorldPaths() ?? new Vector2[0][];
            return s;
        }

        internal bool Contains(Vector2 p)
        {
            if (paths == null) return Dist2(p, c) <= r * r;
            foreach (var poly in paths) if (InPoly(poly, p)) return true;
            return false;
        }

        internal bool OverlapsCircle(Vector2 center, float radius)
        {
            if (paths == null) return Dist2(center, c) <= (r + radius) * (r + radius);
            foreach (var poly in paths) if (PolyCircle(poly, center, radius)) return true;
            return false;
        }

        internal bool Overlaps(Shape2D o)
        {
            if (paths == null) return o.OverlapsCircle(c, r);
            if (o.paths == null) return OverlapsCircle(o.c, o.r);
            foreach (var a in paths)
                foreach (var b in o.paths)
                    if (PolyPoly(a, b)) return true;
            return false;
        }

        const float Eps = 1e-10f;

        static float Dist2(Vector2 a, Vector2 b) { float x = a.x - b.x, y = a.y - b.y; return x * x + y * y; }

        static float SegDist2(Vector2 p, Vector2 a, Vector2 b)
        {
            float dx = b.x - a.x, dy = b.y - a.y, len = dx * dx + dy * dy;
            float t = len > 0f ? ((p.x - a.x) * dx + (p.y - a.y) * dy) / len : 0f;
            t = Math.Max(0f, Math.Min(1f, t));
            return Dist2(p, new Vector2(a.x + t * dx, a.y + t * dy));
        }

        static float Orient(Vector2 a, Vector2 b, Vector2 p) { return (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x); }

        // Even-odd rule; points on an edge are inside.
        static bool InPoly(Vector2[] poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                Vector2 a = poly[i], b = poly[j];
                if (SegDist2(p, a, b) <= Eps) return true;
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        static bool PolyCircle(Vector2[] poly, Vector2 center, float radius)
        {
            if (poly.Length == 0) return false;
            if (InPoly(poly, center)) return true;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if (SegDist2(center, poly[j], poly[i]) <= radius * radius) return true;
            return false;
        }

        static bool SegSeg(Vector2 a, Vector2 b, Vector2 p, Vector2 q)
        {
            float d1 = Orient(p, q, a), d2 = Orient(p, q, b), d3 = Orient(a, b, p), d4 = Orient(a, b, q);
            if (((d1 > 0f && d2 < 0f) || (d1 < 0f && d2 > 0f)) && ((d3 > 0f && d4 < 0f) || (d3 < 0f && d4 > 0f))) return true;
            return SegDist2(a, p, q) <= Eps || SegDist2(b, p, q) <= Eps || SegDist2(p, a, b) <= Eps || SegDist2(q, a, b) <= Eps;
        }

        // Simple polygons overlap when an edge of one crosses an edge of the other or one holds the other.
        static bool PolyPoly(Vector2[] a, Vector2[] b)
        {
            if (a.Length == 0 || b.Length == 0) return false;
            for (int i = 0, j = a.Length - 1; i < a.Length; j = i++)
                for (int k = 0, l = b.Length - 1; k < b.Length; l = k++)
                    if (SegSeg(a[j], a[i], b[l], b[k])) return true;
            return InPoly(b, a[0]) || InPoly(a, b[0]);
        }
    }
}
