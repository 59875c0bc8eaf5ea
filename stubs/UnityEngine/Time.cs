// Stand-in for the Unity engine (UnityEngine.dll): Time, advanced by the host's frame step. Not Unity's code.
using System;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        // Kept in double so long runs and waits don't drift; the public values are floats as in Unity.
        internal static double timeD, unscaledD;

        public static float deltaTime { get; private set; }
        public static float time { get { return (float)timeD; } }
        public static float unscaledTime { get { return (float)unscaledD; } }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { if (value < 0f) throw new ArgumentException("Time.timeScale can't be negative"); scale = value; }
        }

        internal static void Advance(float dt)
        {
            deltaTime = dt * scale;
            timeD += deltaTime;
            unscaledD += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            scale = 1f;
            timeD = unscaledD = 0;
            deltaTime = 0f;
            frameCount = 0;
        }
    }
}
