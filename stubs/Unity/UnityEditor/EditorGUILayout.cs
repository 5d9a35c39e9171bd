// Stand-in for the editor's EditorGUILayout and MessageType: a help box is shown as one console line.
using System;

namespace UnityEditor
{
    public enum MessageType
    {
        None,
        Info,
        Warning,
        Error
    }

    public static class EditorGUILayout
    {
        /// <summary>Writes "[&lt;type&gt;] &lt;message&gt;" as one line to the console.</summary>
        public static void HelpBox(string message, MessageType type) => Console.Out.WriteLine("[" + type + "] " + message);
    }
}
