// Stand-in for the Unity engine (UnityEngine.dll): UI (UnityEngine.UI graphics, Button, layout groups), Canvas, RectTransformUtility, UnityEvent. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Runtime listeners (AddListener) live only on this instance and are not cloned. Persistent listeners are what the
    /// Inspector wires: a target object and a method name, kept as serialized data, so Instantiate copies them and
    /// points targets inside the cloned hierarchy at the clones. Invoke runs persistent listeners, then runtime ones.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [Serializable]
        internal class PersistentCall
        {
            public Object target;
            public string methodName;
        }

        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction> runtime = new List<UnityAction>();
        List<UnityAction> listeners { get { return runtime ?? (runtime = new List<UnityAction>()); } }
        List<PersistentCall> persistent { get { return persistentCalls ?? (persistentCalls = new List<PersistentCall>()); } }

        public void AddListener(UnityAction call) { if (call != null) listeners.Add(call); }
        // Removes the runtime listeners only; the Inspector-wired ones stay, as in Unity.
        public void RemoveAllListeners() { listeners.Clear(); }

        /// <summary>What the Inspector does: wires `call` (a public method of a UnityEngine.Object) as a persistent listener.</summary>
        internal void AddPersistentListener(UnityAction call)
        {
            var target = call.Target as Object;
            if (ReferenceEquals(target, null)) throw new ArgumentException("A persistent listener must be a method of a UnityEngine.Object");
            persistent.Add(new PersistentCall { target = target, methodName = call.Method.Name });
        }

        public void Invoke()
        {
            foreach (var pc in persistent.ToArray())
            {
                if (pc.target == null) continue; // destroyed or missing target: Unity skips the call
                MethodInfo m = pc.target.GetType().GetMethod(pc.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(pc.target, null); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            foreach (var l in listeners.ToArray()) l();
        }
    }
}

namespace UnityEngine
{
    /// <summary>A screen-space canvas. The stand-in computes no layout: children keep the RectTransforms they are given.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        // Unity rebuilds pending layouts here; the stand-in has no layout pass, so sizes are already what was set.
        public static void ForceUpdateCanvases() { }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Screen-space canvas (see EventSystems.cs for the geometry): the local point is the screen point minus the
        /// rect's screen position (its world x, y), divided by the rect's accumulated scale. The camera is not needed.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (rect == null) return false;
            Vector3 p = rect.position, s = rect.lossyScale;
            localPoint = new Vector2(s.x == 0f ? 0f : (screenPoint.x - p.x) / s.x, s.y == 0f ? 0f : (screenPoint.y - p.y) / s.y);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }

        // Size of the sprite in canvas units: its pixel rect scaled by the canvas reference (100) over its pixels per unit.
        public void SetNativeSize()
        {
            if (sprite == null || rectTransform == null) return;
            float k = 100f / sprite.pixelsPerUnit;
            rectTransform.sizeDelta = new Vector2(sprite.rect.width * k, sprite.rect.height * k);
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1f;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    /// <summary>Clicks come from the host (it calls onClick.Invoke(), as a press on the button would).</summary>
    public class Button : Behaviour
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public SpriteState spriteState { get; set; }
    }

    public class LayoutGroup : Behaviour
    {
        public TextAnchor childAlignment { get; set; } = TextAnchor.UpperLeft;
    }

    public class VerticalLayoutGroup : LayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }
}
