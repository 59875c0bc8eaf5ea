// Stand-in for the Unity engine (UnityEngine.dll): OnMouse* and OnTrigger* dispatch, called by the frame loop. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class PhysicsEvents
    {
        static Collider2D hovered;
        static GameObject pressed;
        static HashSet<Pair> pairs2D = new HashSet<Pair>();
        static HashSet<Pair> pairs3D = new HashSet<Pair>();

        internal static void ResetStatics()
        {
            hovered = null;
            pressed = null;
            pairs2D.Clear();
            pairs3D.Clear();
        }

        static bool Live(Component c) { return c != null && c.gameObject.activeInHierarchy; }
        static bool Live(GameObject g) { return g != null && g.activeInHierarchy; }

        // The pointer's collider is found through Camera.main at ScreenToWorldPoint(mousePosition). Of the
        // enabled 2D colliders (triggers too) holding that point, the nearest to the camera along its
        // forward wins (as Unity's ray pick); on a tie the highest SortingOrder of a SpriteRenderer on the
        // object (none counts as 0), then the last created.
        // Order in a frame, as Unity: button messages first (OnMouseDown on the press frame to the object
        // under the pointer; OnMouseDrag on later frames while held, to the pressed object; OnMouseUp on the
        // release frame to the pressed object wherever the pointer is), then OnMouseExit/OnMouseEnter when
        // the collider under the pointer changed. OnMouseOver and OnMouseUpAsButton are not sent (src has none).
        internal static void Mouse()
        {
            Collider2D hit = Pick();
            if (Input.GetMouseButtonDown(0))
            {
                pressed = hit != null ? hit.gameObject : null;
                if (pressed != null) Engine.Send(pressed, "OnMouseDown");
            }
            else if (Input.mouseHeld && Live(pressed)) Engine.Send(pressed, "OnMouseDrag");
            if (Input.GetMouseButtonUp(0) && (object)pressed != null)
            {
                GameObject g = pressed;
                pressed = null;
                if (Live(g)) Engine.Send(g, "OnMouseUp");
            }
            if (!ReferenceEquals(hit, hovered))
            {
                Collider2D old = hovered;
                hovered = hit;
                if (Live(old)) Engine.Send(old.gameObject, "OnMouseExit");
                if (Live(hit)) Engine.Send(hit.gameObject, "OnMouseEnter");
            }
        }

        static Collider2D Pick()
        {
            Camera cam = Camera.main;
            if (cam == null) return null;
            Vector3 w = cam.ScreenToWorldPoint(Input.mousePosition);
            Vector3 camPos = cam.transform.position, fwd = cam.Forward;
            Collider2D best = null;
            float bestDepth = 0f;
            int bestOrder = 0;
            foreach (var c in Physics2D.Colliders())
            {
                if (!Shape2D.Of(c).Contains(new Vector2(w.x, w.y))) continue;
                float depth = Vector3.Dot(c.transform.position - camPos, fwd);
                var sr = c.GetComponent<SpriteRenderer>();
                int order = sr != null ? sr.sortingOrder : 0;
                if (best == null || depth < bestDepth - 1e-4f || (Math.Abs(depth - bestDepth) <= 1e-4f && order >= bestOrder))
                {
                    best = c;
                    bestDepth = depth;
                    bestOrder = order;
                }
            }
            return best;
        }

        // 2D: enabled colliders on active objects. A pair counts when the colliders belong to different
        // bodies, at least one has a Rigidbody2D (on its object or a parent) and at least one isTrigger
        // (src has no OnCollision*). When a pair starts to
        // overlap, OnTriggerEnter2D(other) goes to each collider's object and, if different, to the object
        // holding its Rigidbody2D. 3D: enabled BoxColliders on active objects, at least one isTrigger, no
        // body needed; OnTriggerEnter(other) to both objects. Only Enter is sent (src defines no Exit/Stay).
        internal static void Triggers()
        {
            var cols = Physics2D.Colliders();
            var shapes = new Shape2D[cols.Count];
            var bodies = new Rigidbody2D[cols.Count];
            for (int i = 0; i < cols.Count; i++) { shapes[i] = Shape2D.Of(cols[i]); bodies[i] = cols[i].Body(); }
            var now2D = new HashSet<Pair>();
            var enter2D = new List<Pair>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if ((object)bodies[i] == null && (object)bodies[j] == null) continue;
                    if (!cols[i].isTrigger && !cols[j].isTrigger) continue;
                    if (ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (!shapes[i].Overlaps(shapes[j])) continue;
                    var p = new Pair(cols[i], cols[j]);
                    now2D.Add(p);
                    if (!pairs2D.Contains(p)) enter2D.Add(p);
                }
            pairs2D = now2D;
            foreach (var p in enter2D)
            {
                Enter2D((Collider2D)p.a, (Collider2D)p.b);
                Enter2D((Collider2D)p.b, (Collider2D)p.a);
            }

            var boxes = Engine.Active<BoxCollider>().FindAll(b => b.enabled);
            var now3D = new HashSet<Pair>();
            var enter3D = new List<Pair>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    if (!boxes[i].isTrigger && !boxes[j].isTrigger) continue;
                    if (!boxes[i].Overlaps(boxes[j])) continue;
                    var p = new Pair(boxes[i], boxes[j]);
                    now3D.Add(p);
                    if (!pairs3D.Contains(p)) enter3D.Add(p);
                }
            pairs3D = now3D;
            foreach (var p in enter3D)
            {
                Collider a = (Collider)p.a, b = (Collider)p.b;
                if (Live(a) && Live(b) && a.enabled && b.enabled) Engine.Send(a.gameObject, "OnTriggerEnter", b);
                if (Live(a) && Live(b) && a.enabled && b.enabled) Engine.Send(b.gameObject, "OnTriggerEnter", a);
            }
        }

        static void Enter2D(Collider2D self, Collider2D other)
        {
            if (!Live(self) || !Live(other) || !self.enabled || !other.enabled) return;
            Engine.Send(self.gameObject, "OnTriggerEnter2D", other);
            Rigidbody2D rb = self.Body();
            if (rb != null && !ReferenceEquals(rb.gameObject, self.gameObject) && Live(rb))
                Engine.Send(rb.gameObject, "OnTriggerEnter2D", other);
        }

        // Unordered pair of components, compared by reference.
        struct Pair : IEquatable<Pair>
        {
            internal readonly Component a, b;
            internal Pair(Component a, Component b) { this.a = a; this.b = b; }
            public bool Equals(Pair o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }
            public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }
    }
}
