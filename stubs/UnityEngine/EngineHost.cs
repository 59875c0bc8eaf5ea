// Stand-in for the Unity engine (UnityEngine.dll): EngineHost, the host-facing control of the stand-in (not a Unity class). Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // For the example and the tests: frames, input, screen, folders, prefabs and scenes.
    public static class EngineHost
    {
        public static readonly List<string> Log = new List<string>();

        // Destroys everything (no messages) and clears prefabs, scenes, time, input, logs; screen 1920x1080.
        public static void Reset() { Engine.Reset(); }

        public static void SetScreen(int w, int h) { Screen.Set(w, h); }
        public static void SetDataPath(string persistentDataPath) { Application.persistentPath = persistentDataPath; }
        public static void SetResourcesPath(string folder) { Engine.ResourcesPath = folder; }
        // Random's sequence from a fixed seed, so a run repeats (Unity seeds it anew at each launch).
        public static void SeedRandom(int seed) { Random.rng = new System.Random(seed); }
        // A project layer's name (Unity's Tags and Layers settings); kept through Reset.
        public static void NameLayer(int layer, string name) { LayerMask.layers[name] = layer; }

        // Objects made inside build are assets: out of the scene, without lifecycle; Instantiate makes live clones.
        public static void RegisterPrefab(string resourcesPath, Func<GameObject> build)
        {
            Engine.assetDepth++;
            GameObject go;
            try { go = build(); }
            finally { Engine.assetDepth--; }
            Engine.Prefabs[resourcesPath] = go;
        }

        public static void RegisterScene(string name, Action build) { Engine.Scenes[name] = build; }
        public static void LoadScene(string name) { Engine.LoadScene(name); }

        public static void Step(float dt = 1f / 30f) { Engine.Step(dt); }

        public static void Run(float seconds, float dt = 1f / 30f)
        {
            int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < frames; i++) Engine.Step(dt);
        }

        public static void MouseDown(Vector2 screen) { Input.SetMousePosition(screen); Input.SetMouseButton(true); }
        public static void MouseMove(Vector2 screen) { Input.SetMousePosition(screen); }
        public static void MouseUp(Vector2 screen) { Input.SetMousePosition(screen); Input.SetMouseButton(false); }

        // A press and release at one point, as mouse and as touch, over two frames.
        public static void Tap(Vector2 screen)
        {
            MouseDown(screen);
            Touches(new Touch { position = screen, phase = TouchPhase.Began });
            Step();
            MouseUp(screen);
            Touches(new Touch { position = screen, phase = TouchPhase.Ended });
            Step();
            Touches();
        }

        public static void Touches(params Touch[] t) { Input.SetTouches(t); }

        // The texts GUI.Label drew in the last frame's OnGUI pass (what an immediate-mode overlay shows).
        public static string[] GuiLabels() { return GUI.Labels.ToArray(); }
        public static void Key(KeyCode k) { Input.PressKey(k); }

        // What the Inspector does for an event in a prefab (a Button's onClick): a persistent call, kept by Instantiate.
        public static void Wire(Events.UnityEvent e, Events.UnityAction call) { e.AddPersistentListener(call); }
    }
}
