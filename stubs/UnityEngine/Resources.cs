// Stand-in for the Unity engine's Resources and TextAsset. A text file under the program's
// Resources folder (the path plus .txt, .json or .bytes) loads as a TextAsset; any other asset the
// code asks for (prefab, sprite, texture, sound) is not written, so it loads as a blank placeholder of
// the asked type, named after the path's last part. The same path and type give the same asset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes" };
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (s_Loaded.TryGetValue(key, out asset) && asset != null)
            {
                return asset;
            }
            asset = null;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))
            {
                foreach (string extension in s_TextExtensions)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                    if (File.Exists(file))
                    {
                        asset = new TextAsset { m_Name = name, m_Text = File.ReadAllText(file) };
                        break;
                    }
                }
                if (asset == null && systemTypeInstance == typeof(TextAsset))
                {
                    return null;
                }
            }
            if (asset == null)
            {
                asset = EngineHost.PlaceholderAsset(systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance, name);
            }
            s_Loaded[key] = asset;
            return asset;
        }

        internal static void ClearCache()
        {
            s_Loaded.Clear();
        }
    }

    public class TextAsset : Object
    {
        internal string m_Text = "";

        public string text
        {
            get { return m_Text; }
        }
    }
}
