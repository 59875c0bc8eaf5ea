// Stand-in for the Unity engine (UnityEngine.dll): GameObject, its activity and its components. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool active = true;

        /// <summary>
        /// This stub keeps any int as the layer, while Unity accepts only layers 0 to 31 and logs
        /// an error for any other value.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            var t = rect ? new RectTransform() : new Transform();
            Attach(t);
            Engine.Register(this);
            Engine.Register(t);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return active; } }
        // An asset (prefab held by Resources) is never active in the scene.
        public bool activeInHierarchy { get { return !isAsset && activeChain; } }

        internal bool activeChain
        {
            get
            {
                for (var t = transform; t != null; t = t.parent) if (!t.gameObject.active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: " + type + " is not a component type that can be added.");
            // For a plain Transform this stub returns the object's existing transform, while Unity
            // logs that such a component is already added and returns null.
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) EnsureRectTransform();
                return transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0 })
                {
                    if (rt == null || rt == type) continue;
                    if (rt == typeof(RectTransform)) EnsureRectTransform();
                    else if (GetComponent(rt) == null) AddComponent(rt);
                }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Register(c);
            Engine.Added(c);
            return c;
        }

        // Replaces the Transform by a RectTransform that keeps parent, sibling index, children and local values.
        void EnsureRectTransform()
        {
            var old = transform;
            if (old is RectTransform) return;
            var rt = new RectTransform();
            rt.go = this;
            rt.TakeOver(old);
            components[0] = rt;
            Engine.Replace(old, rt);
            old.destroyed = true;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (!c.destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            foreach (var go in Hierarchy(false))
            {
                var c = go.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var go in Hierarchy(includeInactive)) list.AddRange(go.GetComponents<T>());
            return list.ToArray();
        }

        internal T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeChain) continue;
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        // This object and its descendants depth first; without includeInactive only those active in the hierarchy.
        internal List<GameObject> Hierarchy(bool includeInactive = true)
        {
            var list = new List<GameObject>();
            Collect(this, list, includeInactive);
            return list;
        }

        static void Collect(GameObject go, List<GameObject> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeChain) return;
            list.Add(go);
            foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, list, includeInactive);
        }

        public static GameObject Find(string name)
        {
            var path = name.Trim('/').Split('/');
            foreach (var go in Engine.SceneObjects)
            {
                if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                var t = go.transform.parent;
                int i = path.Length - 2;
                for (; i >= 0 && t != null && t.name == path[i]; i--) t = t.parent;
                if (i < 0 && (!name.StartsWith("/") || t == null)) return go;
            }
            return null;
        }
    }
}
