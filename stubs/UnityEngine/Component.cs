// Stand-in for the Unity engine (UnityEngine.dll): Component, the base of everything attached to a GameObject. Not Unity's code.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

        // Hooks for the built-in parts: right after attaching (and after a clone's fields are copied), once per frame
        // after the Updates while active (and enabled, for a Behaviour), and when destroyed.
        internal virtual void EngineAwake() { }
        internal virtual void EngineUpdate() { }
        internal virtual void EngineDestroy() { }
    }
}
