// Engine stand-in: the console log, written to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogError(object message, Object context) { Log(message); }

        /// <summary>Pauses the editor; there is no editor here.</summary>
        public static void Break() { }

        /// <summary>Draws in the editor's scene view; nothing is drawn here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
