// Stand-in for the engine's Resources and TextAsset: text files read from a Resources folder beside the program.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>
        /// For a TextAsset: the first file (by name order) in AppContext.BaseDirectory/Resources/&lt;folder of path&gt; whose
        /// name without extension is the last part of path, any extension; null when none, or for other asset types.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset)))
                return null;
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string wanted = Path.GetFileName(path);
            if (!Directory.Exists(folder))
                return null;
            string[] files = Directory.GetFiles(folder);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (Path.GetFileNameWithoutExtension(file) == wanted)
                    return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = wanted };
            }
            return null;
        }
    }
}
