// Stand-in for the engine's Debug log: writes each message as a line to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(Text(message));

        /// <summary>Writes the message prefixed with "Error: ".</summary>
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + Text(message));

        private static string Text(object message) => message?.ToString() ?? "Null";
    }
}
