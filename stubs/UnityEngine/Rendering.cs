// Stand-in for the Unity engine (UnityEngine.dll): rendering components (Renderer, SpriteRenderer, LineRenderer, ParticleSystem, TextMesh), TextAnchor, Gizmos, GUI. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Nothing is drawn: these components keep the state the game sets, for the host and tests to read.
    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 position) { } // nothing reads the line back
    }

    public class ParticleSystem : Component
    {
        bool looping = true;

        // A view on the system: writes through a copy of the struct reach the system itself.
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public bool loop { get { return system.looping; } set { system.looping = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public enum TextAnchor { UpperLeft = 0, UpperRight = 2 }

    // Gizmos draw only in the Unity editor's scene view; the stand-in has no editor, so they draw nothing.
    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        static readonly List<string> labels = new List<string>();
        static int labelsFrame = -1;

        /// <summary>The texts drawn by GUI.Label during the current frame's OnGUI pass (older frames' labels are dropped).</summary>
        internal static List<string> Labels
        {
            get { if (labelsFrame != Time.frameCount) { labels.Clear(); labelsFrame = Time.frameCount; } return labels; }
        }

        public static void Label(Rect position, string text, GUIStyle style) { Labels.Add(text ?? ""); }
    }
}
