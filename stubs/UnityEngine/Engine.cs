// Stand-in for the Unity engine (UnityEngine.dll): the internal Engine (object registry, frame loop, messages, destroy, cloning, field filling). Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> comps = new List<Component>();
        static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        internal static string ResourcesPath = DefaultResourcesPath();
        internal static int assetDepth;   // > 0 while a prefab builder runs: new objects are assets
        internal static int deferDepth;   // > 0 while a scene builder runs: Awake/OnEnable wait for the end of the build
        internal static string pendingScene;
        internal static string activeScene = "";

        // ---- registry ----

        internal static IEnumerable<GameObject> SceneObjects
        {
            get { return objects.Where(g => !g.isAsset && !g.destroyed).ToList(); }
        }

        internal static List<T> Active<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var c in comps)
            {
                var t = c as T;
                if (t != null && !c.destroyed && c.go.activeInHierarchy) list.Add(t);
            }
            return list;
        }

        internal static void Register(GameObject go) { go.isAsset = assetDepth > 0; objects.Add(go); }
        internal static void Register(Component c) { comps.Add(c); }
        internal static void Replace(Component old, Component now) { comps[comps.IndexOf(old)] = now; }

        static MonoBehaviour[] Behaviours() { return comps.OfType<MonoBehaviour>().ToArray(); }

        // ---- messages ----

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // A method by name with argc parameters, any visibility, on the type or its bases below MonoBehaviour.
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            Dictionary<string, MethodInfo> byName;
            if (!methodCache.TryGetValue(type, out byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo>();
            string key = name + "/" + argc;
            MethodInfo found;
            if (byName.TryGetValue(key, out found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
            byName[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        static object Message(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : Call(mb, m, null);
        }

        internal static void Send(GameObject go, string message, object arg = null)
        {
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed || !mb.enabled) continue;
                if (arg != null)
                {
                    var m1 = FindMethod(mb.GetType(), message, 1);
                    if (m1 != null && m1.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) { Call(mb, m1, new[] { arg }); continue; }
                }
                var m0 = FindMethod(mb.GetType(), message, 0);
                if (m0 != null) Call(mb, m0, null);
            }
        }

        // ---- lifecycle ----

        internal static void Added(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null) Fill(mb, 0);
            EngineAwake(c);
            if (mb != null) RefreshOne(mb);
        }

        static void EngineAwake(Component c)
        {
            try { c.EngineAwake(); } catch (Exception e) { Debug.LogException(e); }
        }

        // Brings the behaviours of go and its descendants in line with their activity: Awake, OnEnable, OnDisable.
        internal static void Refresh(GameObject go)
        {
            foreach (var g in go.Hierarchy())
                foreach (var c in g.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null) RefreshOne(mb);
                }
        }

        internal static void RefreshOne(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            bool act = mb.go.activeInHierarchy;
            if (act && !mb.awoken && deferDepth == 0)
            {
                mb.awoken = true;
                Message(mb, "Awake");
                if (mb.destroyed) return;
                act = mb.go.activeInHierarchy;
            }
            bool want = act && mb.enabled && mb.awoken;
            if (want && !mb.running) { mb.running = true; Message(mb, "OnEnable"); }
            else if (!want && mb.running) { mb.running = false; Message(mb, "OnDisable"); }
            // Deactivating the object (not disabling the behaviour) ends its coroutines and invokes.
            if (!mb.go.activeInHierarchy) { Coroutine.StopAll(mb); Invocation.CancelAll(mb); }
        }

        // ---- frame ----

        internal static void Step(float dt)
        {
            Time.Advance(dt);
            foreach (var mb in Behaviours())
            {
                if (mb.destroyed || !mb.running || mb.started) continue;
                mb.started = true;
                var routine = Message(mb, "Start") as IEnumerator;
                if (routine != null && !mb.destroyed && mb.go.activeInHierarchy) mb.StartCoroutine(routine);
            }
            PhysicsEvents.Mouse();
            Pass("FixedUpdate");
            PhysicsEvents.Triggers();
            Pass("Update");
            foreach (var c in comps.ToArray())
            {
                var b = c as Behaviour;
                if (c.destroyed || !c.go.activeInHierarchy || (b != null && !b.enabled)) continue;
                try { c.EngineUpdate(); } catch (Exception e) { Debug.LogException(e); }
            }
            Coroutine.Tick();
            Invocation.Tick();
            Pass("OnGUI");
            Coroutine.EndOfFrame();
            FlushDestroyed();
            if (pendingScene != null) LoadScene(pendingScene);
            Input.EndFrame();
        }

        static void Pass(string message)
        {
            foreach (var mb in Behaviours())
            {
                if (mb.destroyed || !mb.running || !mb.started) continue;
                var m = FindMethod(mb.GetType(), message, 0);
                if (m != null) Call(mb, m, null);
            }
        }

        // Destroys the scene, runs the builder with Awake/OnEnable held back, then Awake all, then OnEnable all.
        internal static void LoadScene(string name)
        {
            pendingScene = null;
            Action build;
            if (!Scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered");
                return;
            }
            foreach (var go in SceneObjects) if (go.transform.parent == null) DestroyNow(go);
            destroyQueue.Clear();
            activeScene = name;
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            if (deferDepth > 0) return;
            foreach (var mb in Behaviours())
                if (!mb.destroyed && !mb.awoken && mb.go.activeInHierarchy) { mb.awoken = true; Message(mb, "Awake"); }
            foreach (var mb in Behaviours()) RefreshOne(mb);
        }

        // ---- destroy ----

        static bool IsAsset(Object o)
        {
            var go = o as GameObject ?? (o is Component ? ((Component)o).go : null);
            return go != null && go.isAsset && assetDepth == 0;
        }

        internal static void QueueDestroy(Object o)
        {
            if (IsAsset(o)) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
        }

        static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (IsAsset(o)) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            var go = o as GameObject;
            var comp = o as Component;
            if (go != null) DestroyObject(go);
            else if (comp is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (comp != null) DestroyComponent(comp);
            else o.destroyed = true;
        }

        static void Retire(MonoBehaviour mb)
        {
            if (mb.running) { mb.running = false; Message(mb, "OnDisable"); }
            Coroutine.StopAll(mb);
            Invocation.CancelAll(mb);
        }

        static void DestroyObject(GameObject root)
        {
            var all = root.Hierarchy();
            var parts = all.SelectMany(g => g.components).ToArray();
            var mbs = parts.OfType<MonoBehaviour>().ToArray();
            foreach (var mb in mbs) if (!mb.destroyed) Retire(mb);
            foreach (var mb in mbs) if (!mb.destroyed && mb.awoken) Message(mb, "OnDestroy");
            foreach (var c in parts)
                if (!c.destroyed) try { c.EngineDestroy(); } catch (Exception e) { Debug.LogException(e); }
            foreach (var c in parts) c.destroyed = true;
            foreach (var g in all) g.destroyed = true;
            root.transform.Unlink();
            comps.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        static void DestroyComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                Retire(mb);
                if (mb.awoken) Message(mb, "OnDestroy");
            }
            try { c.EngineDestroy(); } catch (Exception e) { Debug.LogException(e); }
            c.destroyed = true;
            c.go.components.Remove(c);
            comps.Remove(c);
        }

        // ---- reset ----

        static List<MethodInfo> resetters;

        internal static void Reset()
        {
            foreach (var c in comps.ToArray())
            {
                c.destroyed = true;
                try { c.EngineDestroy(); } catch (Exception) { }
            }
            foreach (var g in objects) g.destroyed = true;
            objects.Clear();
            comps.Clear();
            destroyQueue.Clear();
            Coroutine.ResetAll();
            Invocation.ResetAll();
            Prefabs.Clear();
            Scenes.Clear();
            pendingScene = null;
            activeScene = "";
            assetDepth = deferDepth = 0;
            ResourcesPath = DefaultResourcesPath();
            Time.Reset();
            Screen.Reset();
            Application.Reset();
            Input.Reset();
            // Other parts reset their statics in `internal static void ResetStatics()`.
            if (resetters == null)
                resetters = typeof(Engine).Assembly.GetTypes()
                    .Where(t => !t.ContainsGenericParameters)
                    .Select(t => t.GetMethod("ResetStatics", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null))
                    .Where(m => m != null).ToList();
            foreach (var m in resetters) m.Invoke(null, null);
            EngineHost.Log.Clear();
        }

        // The nearest Resources folder at or above the program's folder.
        static string DefaultResourcesPath()
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                var r = Path.Combine(d.FullName, "Resources");
                if (Directory.Exists(r)) return r;
            }
            return null;
        }

        // ---- cloning (Instantiate) ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool keepLocal)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcRoot = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            if (srcRoot == null) throw new NotSupportedException("Instantiate: only GameObjects and components can be cloned here (" + original.GetType().Name + ")");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CloneTree(srcRoot, null, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
            root.name = srcRoot.name + "(Clone)";
            var rt = root.transform;
            var st = srcRoot.transform;
            if (parent != null) rt.RawParent(parent);
            if (!keepLocal || parent == null)
            {
                rt.position = position ?? st.position;
                rt.rotation = rotation ?? st.rotation;
            }
            foreach (var p in pairs)
            {
                var mb = p.Value as MonoBehaviour;
                if (mb != null) Fill(mb, 0);
            }
            foreach (var p in pairs) EngineAwake(p.Value);
            if (deferDepth == 0) Refresh(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(src.name, src.transform is RectTransform);
            g.layer = src.layer;
            g.tag = src.tag;
            g.active = src.active;
            map[src] = g;
            map[src.transform] = g.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, g.transform));
            if (parent != null) g.transform.RawParent(parent.transform);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                Register(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (var child in src.transform.children.ToArray())
                if (!child.destroyed) CloneTree(child.gameObject, g, map, pairs);
            return g;
        }

        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static bool IsBuiltin(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        // A [Serializable] class or struct of the game (or a built-in one) that is deep-copied by value.
        static bool IsSerializableType(Type t)
        {
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsInterface && !t.IsPrimitive && !t.IsEnum
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                && !(t.Namespace != null && t.Namespace.StartsWith("System"));
        }

        // What the engine's serializer stores for a field of the game.
        static bool Storable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && StorableElement(t.GetElementType());
            if (IsList(t)) return StorableElement(t.GetGenericArguments()[0]);
            return IsBuiltin(t) || IsSerializableType(t);
        }

        static bool StorableElement(Type e) { return !e.IsArray && !IsList(e) && Storable(e); }

        // Copied fields: in built-in types every instance field not [NonSerialized]; in game types the public or
        // [SerializeField] ones, not readonly, of a storable type.
        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] cached;
            if (fieldCache.TryGetValue(type, out cached)) return cached;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool builtin = IsBuiltin(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized) continue;
                    if (!builtin && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Storable(f.FieldType))) continue;
                    list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            var o = v as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            var arr = v as Array;
            if (arr != null)
            {
                if (arr.Rank != 1) return v;
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth), i);
                return copy;
            }
            if (IsList(t))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) copy.Add(CopyValue(e, map, depth));
                return copy;
            }
            if (depth >= MaxDepth || !IsSerializableType(t)) return v;
            if (t.IsValueType)
            {
                if (IsBuiltin(t)) return v;
                foreach (var f in Fields(t)) f.SetValue(v, CopyValue(f.GetValue(v), map, depth + 1)); // v is our own box
                return v;
            }
            var n = New(t);
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
        }

        // ---- field filling (what the serializer gives a new component) ----

        // Null stored fields of the game's types become "", an empty array or list, or a new filled instance.
        static void Fill(object o, int depth)
        {
            foreach (var f in Fields(o.GetType()))
            {
                if (IsBuiltin(f.DeclaringType)) continue;
                var v = f.GetValue(o);
                if (v == null)
                {
                    v = Empty(f.FieldType, depth + 1);
                    if (v != null) f.SetValue(o, v);
                }
                else if (FillInside(v, depth + 1) && f.FieldType.IsValueType) f.SetValue(o, v);
            }
        }

        static object Empty(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            if (depth > MaxDepth || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return null;
            if (IsBuiltin(t))
                return !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
            if (!IsSerializableType(t) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var n = Activator.CreateInstance(t, true);
            Fill(n, depth);
            return n;
        }

        // Fills inside a stored value of a game type (class, struct, or array/list of them); true if it is one.
        static bool FillInside(object v, int depth)
        {
            if (depth > MaxDepth) return false;
            var t = v.GetType();
            var list = v as IList;
            if (list != null && (t.IsArray || IsList(t)))
            {
                var e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                if (IsBuiltin(e) || !IsSerializableType(e)) return false;
                for (int i = 0; i < list.Count; i++)
                {
                    var x = list[i];
                    if (x == null) x = Empty(e, depth);
                    else FillInside(x, depth);
                    if (x != null) list[i] = x;
                }
                return true;
            }
            if (IsBuiltin(t) || !IsSerializableType(t)) return false;
            Fill(v, depth);
            return true;
        }
    }
}
