// Stand-in for the Unity engine (UnityEngine.dll): Debug, logging to standard output and EngineHost.Log. Not Unity's code.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write(Text(message)); }
        public static void LogError(object message) { Write("Error: " + Text(message)); }

        // The log keeps one line; standard output also gets the stack trace.
        public static void LogException(Exception exception)
        {
            string line = "Exception: " + exception.GetType().Name + ": " + exception.Message;
            EngineHost.Log.Add(line);
            Console.Out.WriteLine("Exception: " + exception);
        }

        // Scene-view gizmo lines exist only in the editor; a player build draws nothing.
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        static void Write(string line)
        {
            EngineHost.Log.Add(line);
            Console.Out.WriteLine(line);
        }
    }
}
