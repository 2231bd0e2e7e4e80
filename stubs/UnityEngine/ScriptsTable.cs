// Not a Unity type: reads Resources/scripts.txt, which says which of the game's scripts sit on a
// scene's or a prefab's objects, since the scene and prefab files themselves are not here.
//   scene NAME[#ROOT/CHILD/PATH]: Script Script ...   (without a path the root is named after the scene)
//   prefab RESOURCE/PATH[#CHILD/PATH]: Script ...
// A script may name the references its inspector would set: Script[field=child/path,field2=other].
// A number, text or enum field takes a value instead: UIGrid[maxPerLine=5]. The word (none) says
// the object is not in the prefab: a lookup of it is null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    static class ScriptsTable
    {
        internal class Entry { public string Kind, Name, Path; public string[] Scripts; }
        static List<Entry> entries;

        static List<Entry> All()
        {
            if (entries != null) return entries;
            entries = new List<Entry>();
            string file = System.IO.Path.Combine(EngineLoop.ResourcesRoot, "scripts.txt");
            if (!File.Exists(file)) return entries;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int colon = line.IndexOf(':'), space = line.IndexOf(' ');
                if (colon < 0 || space < 0 || space > colon) continue;
                string key = line.Substring(space + 1, colon - space - 1).Trim();
                int hash = key.IndexOf('#');
                Entry e = new Entry
                {
                    Kind = line.Substring(0, space),
                    Name = hash < 0 ? key : key.Substring(0, hash),
                    Path = hash < 0 ? "" : key.Substring(hash + 1),
                    Scripts = line.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                };
                entries.Add(e);
            }
            return entries;
        }

        internal static IEnumerable<Entry> ForScene(string scene)
        {
            foreach (Entry e in All())
                if (e.Kind == "scene" && string.Equals(e.Name, scene, StringComparison.OrdinalIgnoreCase))
                    yield return new Entry { Kind = e.Kind, Name = e.Name, Path = e.Path.Length == 0 ? e.Name : e.Path, Scripts = e.Scripts };
        }

        internal static IEnumerable<Entry> ForPrefab(string path)
        {
            foreach (Entry e in All())
                if (e.Kind == "prefab" && e.Name == path) yield return e;
        }
    }
}
