// Stand-in for the Unity engine (UnityEngine.dll): 3D Collider, BoxCollider, Physics.Raycast, Ray, RaycastHit. Not Unity's code.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 dir;
        public Ray(Vector3 origin, Vector3 direction) : this() { this.origin = origin; dir = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get { return dir; } }
        public Vector3 GetPoint(float distance) { return origin + dir * distance; }
    }

    public struct RaycastHit
    {
        internal Collider col;
        public Vector3 point { get; internal set; }
        public Transform transform { get { return col != null ? col.transform : null; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    // The box is center ± size/2 in the object's local space, carried to the world by the whole
    // transform chain (position, rotation, scale), so it is an oriented box (a parallelepiped under skew).
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        // World centre c and half-axes a[0..2]: the box is { c + s0 a0 + s1 a1 + s2 a2 : |si| <= 1 }.
        internal Vector3 WorldBox(Vector3[] a)
        {
            Vector3 s = size;
            a[0] = PhysMath.TransformVector(transform, new Vector3(s.x * 0.5f, 0f, 0f));
            a[1] = PhysMath.TransformVector(transform, new Vector3(0f, s.y * 0.5f, 0f));
            a[2] = PhysMath.TransformVector(transform, new Vector3(0f, 0f, s.z * 0.5f));
            return PhysMath.TransformPoint(transform, center);
        }

        // Entry distance along the (unit) ray, or -1 when the ray misses or starts inside the box.
        internal float RayEntry(Ray ray)
        {
            var a = new Vector3[3];
            Vector3 c = WorldBox(a);
            Vector3 n0 = Vector3.Cross(a[1], a[2]), n1 = Vector3.Cross(a[2], a[0]), n2 = Vector3.Cross(a[0], a[1]);
            float det = Vector3.Dot(a[0], n0);
            if (Math.Abs(det) < 1e-12f) return -1f;
            Vector3 o = ray.origin - c, d = ray.direction;
            float[] oo = { Vector3.Dot(o, n0) / det, Vector3.Dot(o, n1) / det, Vector3.Dot(o, n2) / det };
            float[] dd = { Vector3.Dot(d, n0) / det, Vector3.Dot(d, n1) / det, Vector3.Dot(d, n2) / det };
            float tin = float.NegativeInfinity, tout = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-12f) { if (oo[i] < -1f || oo[i] > 1f) return -1f; continue; }
                float t1 = (-1f - oo[i]) / dd[i], t2 = (1f - oo[i]) / dd[i];
                tin = Math.Max(tin, Math.Min(t1, t2));
                tout = Math.Min(tout, Math.Max(t1, t2));
            }
            return tin >= 0f && tin <= tout ? tin : -1f;
        }

        // Separating-axis test of two oriented boxes (3 + 3 face axes, 9 edge-pair axes).
        internal bool Overlaps(BoxCollider other)
        {
            var a = new Vector3[3];
            var b = new Vector3[3];
            Vector3 d = other.WorldBox(b) - WorldBox(a);
            var axes = new Vector3[15];
            int n = 0;
            axes[n++] = Vector3.Cross(a[1], a[2]); axes[n++] = Vector3.Cross(a[2], a[0]); axes[n++] = Vector3.Cross(a[0], a[1]);
            axes[n++] = Vector3.Cross(b[1], b[2]); axes[n++] = Vector3.Cross(b[2], b[0]); axes[n++] = Vector3.Cross(b[0], b[1]);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++) axes[n++] = Vector3.Cross(a[i], b[j]);
            foreach (var l in axes)
            {
                if (Vector3.Dot(l, l) < 1e-12f) continue;
                float ra = 0f, rb = 0f;
                for (int i = 0; i < 3; i++) { ra += Math.Abs(Vector3.Dot(a[i], l)); rb += Math.Abs(Vector3.Dot(b[i], l)); }
                if (Math.Abs(Vector3.Dot(d, l)) > ra + rb) return false;
            }
            return true;
        }
    }

    public static class Physics
    {
        // Nearest enabled BoxCollider on an active object whose layer is in layerMask (triggers count,
        // as in Unity's default); a box that contains the ray origin is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~(1 << 2))
        {
            hitInfo = new RaycastHit();
            BoxCollider best = null;
            float bestT = float.PositiveInfinity;
            foreach (var box in Engine.Active<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                float t = box.RayEntry(ray);
                if (t >= 0f && t <= maxDistance && t < bestT) { bestT = t; best = box; }
            }
            if (best == null) return false;
            hitInfo.col = best;
            hitInfo.point = ray.GetPoint(bestT);
            return true;
        }
    }

    // Transform-chain helpers shared by the physics and camera files (needs only Vector3,
    // Quaternion * Vector3 and Transform local* / parent).
    internal static class PhysMath
    {
        // Local point of t to world: applies scale, rotation and position of t and each parent.
        internal static Vector3 TransformPoint(Transform t, Vector3 p)
        {
            for (; t != null; t = t.parent) p = t.localRotation * Vector3.Scale(t.localScale, p) + t.localPosition;
            return p;
        }
        internal static Vector3 TransformVector(Transform t, Vector3 v)
        {
            for (; t != null; t = t.parent) v = t.localRotation * Vector3.Scale(t.localScale, v);
            return v;
        }
        // Product of the absolute local scales up the chain (what lossyScale gives without skew).
        internal static Vector3 LossyAbs(Transform t)
        {
            var s = new Vector3(1f, 1f, 1f);
            for (; t != null; t = t.parent)
            {
                Vector3 l = t.localScale;
                s = new Vector3(s.x * Math.Abs(l.x), s.y * Math.Abs(l.y), s.z * Math.Abs(l.z));
            }
            return s;
        }
    }
}
