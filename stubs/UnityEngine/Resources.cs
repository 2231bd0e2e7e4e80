// Stand-in for Unity's Resources and asset types. A prefab loads as a blank object named after it,
// carrying its scripts from the scripts table, as an asset (its scripts run nothing until
// Instantiate copies it into the scene); an atlas, texture or sound loads as a blank placeholder
// (a texture of the size of its PNG under Resources/, where there is one: a blank image);
// a text asset is the file under Resources/ (.txt, .xml, .json), or null where there is none.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_Bytes;
        public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }
    }
    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class AudioClip : Object { }
    public class AsyncOperation : YieldInstruction { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv" };

        internal static void ClearCache() { cache.Clear(); }

        static string TextFile(string path)
        {
            foreach (string ext in textExtensions)
            {
                string f = Path.Combine(EngineLoop.ResourcesRoot, path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        public static Object Load(string path)
        {
            // Without a type: a text file, a picture of the images folder, else a prefab.
            if (TextFile(path) != null) return Load(path, typeof(TextAsset));
            return Load(path, path.StartsWith("S_Images/") ? typeof(Texture2D) : typeof(GameObject));
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(Object)) return Load(path);
            string key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out Object o) && o != null) return o;
            o = Make(path, type);
            if (o != null) cache[key] = o;
            return o;
        }

        static Object Make(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset))
            {
                string f = TextFile(path);
                return f == null ? null : new TextAsset { name = name, m_Bytes = File.ReadAllBytes(f) };
            }
            if (type == typeof(GameObject)) return Prefab(path, name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name, true);
                go.m_IsAsset = true;
                return go.AddComponent(type);
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            string png = Path.Combine(EngineLoop.ResourcesRoot, path + ".png");
            if (asset is Texture && File.Exists(png))
            {
                // A blank image of the sheet's size: the width and height of its PNG header.
                byte[] h = File.ReadAllBytes(png);
                ((Texture)asset).width = h[16] << 24 | h[17] << 16 | h[18] << 8 | h[19];
                ((Texture)asset).height = h[20] << 24 | h[21] << 16 | h[22] << 8 | h[23];
            }
            return asset;
        }

        static GameObject Prefab(string path, string name)
        {
            GameObject go = new GameObject(name, true);
            go.m_IsAsset = true;
            foreach (ScriptsTable.Entry e in ScriptsTable.ForPrefab(path))
            {
                Transform t = e.Path.Length == 0 ? go.transform : go.transform.Find(e.Path);
                foreach (string s in e.Scripts) EngineLoop.Attach(t.gameObject, s);
            }
            return go;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }
        /// <summary>The text assets in this folder (placeholders have no files to list).</summary>
        public static Object[] LoadAll(string path, Type type)
        {
            List<Object> list = new List<Object>();
            string dir = Path.Combine(EngineLoop.ResourcesRoot, path);
            if (Directory.Exists(dir) && (type == typeof(Object) || type == typeof(TextAsset)))
                foreach (string f in Directory.GetFiles(dir))
                    if (Array.IndexOf(textExtensions, Path.GetExtension(f)) >= 0)
                        list.Add(Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'), typeof(TextAsset)));
            return list.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
