// Stand-in for the Unity engine (UnityEngine.dll): UnityEngine.EventSystems (EventSystem, PointerEventData, RaycastResult). Not Unity's code.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// UI geometry in the stand-in: every canvas is a screen-space overlay. A RectTransform's world x, y are screen
    /// pixels and it is centred on them (pivot 0.5, 0.5): its screen rectangle is position ± sizeDelta × lossy scale / 2
    /// (localScale multiplied up the parents; rotation ignored). A Graphic is drawn, and can be hit, when its object is
    /// active, it is enabled, and it sits under an enabled Canvas; later in hierarchy order (depth-first, siblings in
    /// order) draws on top.
    /// </summary>
    internal static class UIGeometry
    {
        internal static bool Contains(RectTransform rt, Vector2 p)
        {
            Vector3 c = rt.position, s = rt.lossyScale;
            Vector2 size = rt.sizeDelta;
            float hw = Mathf.Abs(size.x * s.x) / 2f, hh = Mathf.Abs(size.y * s.y) / 2f;
            return p.x >= c.x - hw && p.x <= c.x + hw && p.y >= c.y - hh && p.y <= c.y + hh;
        }

        // Graphics that are drawn, bottom first.
        internal static List<Graphic> DrawOrder()
        {
            var result = new List<Graphic>();
            foreach (GameObject go in Engine.SceneObjects)
                if (go.transform.parent == null) Visit(go.transform, false, result);
            return result;
        }

        static void Visit(Transform t, bool underCanvas, List<Graphic> result)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf) return;
            Canvas canvas = go.GetComponent<Canvas>();
            if (canvas != null) underCanvas = canvas.enabled;
            if (underCanvas)
                foreach (Graphic g in go.GetComponents<Graphic>()) if (g.enabled) result.Add(g);
            for (int i = 0; i < t.childCount; i++) Visit(t.GetChild(i), underCanvas, result);
        }
    }

    public class EventSystem : Behaviour
    {
        /// <summary>The most recently created enabled EventSystem on an active object.</summary>
        public static EventSystem current
        {
            get
            {
                List<EventSystem> all = Engine.Active<EventSystem>();
                for (int i = all.Count - 1; i >= 0; i--) if (all[i].enabled) return all[i];
                return null;
            }
        }

        /// <summary>Clears raycastResults and fills it with every drawn Graphic with raycastTarget under eventData.position, topmost first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            List<Graphic> order = UIGeometry.DrawOrder();
            for (int i = order.Count - 1; i >= 0; i--)
            {
                Graphic g = order[i];
                RectTransform rt = g.rectTransform;
                if (g.raycastTarget && rt != null && UIGeometry.Contains(rt, eventData.position))
                    raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
