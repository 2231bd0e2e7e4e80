// Not a Unity type: the stand-in's own frame loop, which the player and the tests drive. It keeps
// the scene's root objects, runs the life cycle, coroutines, Invoke and Destroy on a fixed game
// clock, loads scenes from the scripts table and collects what the game logs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Game time that one frame advances.</summary>
        public const float FrameTime = 1f / 30f;
        /// <summary>Whether what the game logs is also printed to standard output.</summary>
        public static bool Echo = true;
        public static readonly List<string> Logs = new List<string>();
        /// <summary>Errors and exceptions the game logged, as Unity's console would show them.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Action> posted = new List<Action>();
        class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }
        static readonly List<Invocation> invokes = new List<Invocation>();
        static string pendingLevel;
        internal static float time;

        public static void Log(LogType type, string message)
        {
            string line = (type == LogType.Log ? "" : "[" + type.ToString().ToLower() + "] ") + message;
            // Unity's log may be written from any thread (the chat screen's socket callbacks do).
            lock (Logs)
            {
                Logs.Add(line);
                if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) Errors.Add(message);
            }
            if (Echo) Console.WriteLine(line);
        }

        /// <summary>Runs an action at the start of the next frame (messages from the Android side).</summary>
        public static void Post(Action action) { lock (posted) posted.Add(action); }

        // ---- the scene -------------------------------------------------------------------------
        internal static void AddRoot(GameObject go) { if (!go.m_IsAsset && !roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        public static GameObject[] Roots() { return roots.Where(g => !g.m_Destroyed).ToArray(); }

        internal static IEnumerable<Component> AllComponents(bool includeInactive)
        {
            foreach (GameObject root in Roots())
                foreach (GameObject g in root.Tree(includeInactive))
                    foreach (Component c in g.m_Components.ToArray())
                        if (!c.m_Destroyed) yield return c;
        }

        static IEnumerable<Behaviour> LiveBehaviours()
        {
            foreach (Component c in AllComponents(false))
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.m_Enabled && b.m_Awoken && b.gameObject.activeInHierarchy) yield return b;
            }
        }

        // ---- life cycle ------------------------------------------------------------------------
        internal static void Awaken(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.m_Awoken || b.m_Destroyed) return;
            b.m_Awoken = true;
            CallMethod(b, "Awake", null);
            if (b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy) CallMethod(b, "OnEnable", null);
        }

        /// <summary>Wakes the components of an object tree that has come into the scene.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (GameObject g in go.Tree(false))
                if (g.activeInHierarchy)
                    foreach (Component c in g.m_Components.ToArray()) Awaken(c);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.m_Destroyed) continue;
                if (nowActive)
                {
                    if (!b.m_Awoken) Awaken(b);
                    else if (b.m_Enabled) CallMethod(b, "OnEnable", null);
                }
                else if (b.m_Awoken)
                {
                    if (b.m_Enabled) CallMethod(b, "OnDisable", null);
                    if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, x => true);
                }
            }
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            time += FrameTime;
            Input.BeginFrame();
            Action[] actions;
            lock (posted) { actions = posted.ToArray(); posted.Clear(); }
            foreach (Action a in actions) Guard(a);

            foreach (Behaviour b in LiveBehaviours().ToArray())
                if (!b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled) { b.m_Started = true; CallMethod(b, "Start", null); }
            foreach (Behaviour b in LiveBehaviours().ToArray())
                if (b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled) CallMethod(b, "Update", null);

            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.at > time + 1e-4f) continue;
                if (inv.owner.m_Destroyed) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
                if (inv.owner.gameObject.activeInHierarchy) CallMethod(inv.owner, inv.method, null);
            }

            foreach (Coroutine c in coroutines.ToArray()) if (Ready(c)) Advance(c);

            foreach (Behaviour b in LiveBehaviours().ToArray())
                if (b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled) CallMethod(b, "LateUpdate", null);

            foreach (var d in destroys.ToArray())
                if (d.Value <= time + 1e-4f) { destroys.Remove(d); DestroyNow(d.Key); }

            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                PerformLoad(level);
            }
        }

        /// <summary>Runs frames for this much game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-3));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Clears the scene, kept objects too, and every queue (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots()) DestroyNow(go);
            roots.Clear(); coroutines.Clear(); destroys.Clear(); invokes.Clear();
            lock (posted) posted.Clear();
            pendingLevel = null;
            Application.loadedLevelName = "";
            Resources.ClearCache();
            Logs.Clear(); Errors.Clear();
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- messages ----------------------------------------------------------------------------
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        static MethodInfo FindMethod(Type type, string name, object arg)
        {
            string key = type.FullName + "." + name + (arg == null ? "" : ":1");
            if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethod) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 || (n == 1 && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))))
                        if (found == null || (arg != null && n == 1)) found = m;
                }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a method by name, as SendMessage does; false when there is none.</summary>
        internal static bool CallMethod(Behaviour target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name, arg);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(target, m.GetParameters().Length == 1 ? new object[] { arg } : null);
                if (r is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)r, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static object Invoke(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name, arg);
            if (m == null) { Debug.LogError("Coroutine '" + name + "' couldn't be started!"); return null; }
            return m.Invoke(target, m.GetParameters().Length == 1 ? new object[] { arg } : null);
        }

        internal static Type FindType(string name)
        {
            foreach (Assembly a in GameAssemblies())
            {
                Type t = a.GetType(name, false);
                if (t != null) return t;
            }
            return null;
        }

        static Assembly[] gameAssemblies;
        static IEnumerable<Assembly> GameAssemblies()
        {
            if (gameAssemblies == null)
            {
                List<Assembly> list = new List<Assembly>();
                try { list.Add(Assembly.Load("Assembly-CSharp")); } catch (Exception) { }
                list.Add(typeof(EngineLoop).Assembly);
                gameAssemblies = list.ToArray();
            }
            return gameAssemblies;
        }

        // ---- coroutines ----------------------------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { routine = routine, owner = owner, methodName = methodName };
            if (routine == null) { c.done = true; return c; }
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static bool Ready(Coroutine c)
        {
            if (c.done) { coroutines.Remove(c); return false; }
            if (c.owner.m_Destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); return false; }
            if (c.waiting is Coroutine) return ((Coroutine)c.waiting).done;
            return c.resumeAt <= time + 1e-4f;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            object y = c.routine.Current;
            c.waiting = null;
            if (y is WaitForSeconds) c.resumeAt = time + ((WaitForSeconds)y).seconds;
            else if (y is Coroutine) c.waiting = y;
            else if (y is IEnumerator) c.waiting = StartCoroutine(c.owner, (IEnumerator)y, null);
            else c.resumeAt = time + FrameTime * 0.5f;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && match(c)) { c.done = true; coroutines.Remove(c); }
        }

        internal static void ScheduleInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = time + Math.Max(delay, FrameTime * 0.5f), repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        // ---- destroy ---------------------------------------------------------------------------------
        internal static void ScheduleDestroy(Object obj, float delay) { destroys.Add(new KeyValuePair<Object, float>(obj, time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            // Destroying a Transform here destroys its whole object. Unity refuses to destroy a
            // Transform component and only logs an error.
            if (obj is Transform) obj = ((Transform)obj).gameObject;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                List<GameObject> tree = go.Tree(true);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray()) Teardown(c);
                foreach (GameObject g in tree) g.m_Destroyed = true;
                Transform p = go.transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.transform); else roots.Remove(go);
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                Teardown(c);
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void Teardown(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.m_Awoken && !b.m_Destroyed)
            {
                if (b.m_Enabled && b.gameObject.activeInHierarchy) CallMethod(b, "OnDisable", null);
                CallMethod(b, "OnDestroy", null);
                if (b is MonoBehaviour) { StopCoroutines((MonoBehaviour)b, x => true); CancelInvoke((MonoBehaviour)b, null); }
            }
            c.m_Destroyed = true;
        }

        // ---- scenes ----------------------------------------------------------------------------------
        internal static void RequestLoad(string level) { pendingLevel = level; }

        /// <summary>Destroys what isn't kept and builds the scene's objects from the scripts table.</summary>
        public static void PerformLoad(string level)
        {
            foreach (GameObject go in Roots()) if (!go.m_KeepOnLoad) DestroyNow(go);
            Application.loadedLevelName = level;
            List<GameObject> made = new List<GameObject>();
            foreach (ScriptsTable.Entry e in ScriptsTable.ForScene(level))
            {
                string[] path = e.Path.Split(new[] { '/' }, 2);
                GameObject root = made.Find(g => g.name == path[0]);
                if (root == null) { root = new GameObject(path[0], true); root.m_IsAsset = true; made.Add(root); }
                Transform t = path.Length > 1 ? root.transform.Find(path[1]) : root.transform;
                foreach (string s in e.Scripts) Attach(t.gameObject, s);
            }
            foreach (GameObject go in made) foreach (GameObject g in go.Tree(true)) g.m_IsAsset = false;
            foreach (GameObject go in made) roots.Add(go);
            foreach (GameObject go in made) Activate(go);
            Debug.Log("Loaded scene " + level);
        }

        /// <summary>Adds a script from the scripts table: `Name` or `Name[field=child/path,...]`, the
        /// fields being the references that the prefab's inspector would have set (a number or text
        /// field takes the value itself). The word `(inactive)` leaves the object inactive; `(none)`
        /// says the prefab has no such object, so a lookup of it is null.</summary>
        internal static void Attach(GameObject go, string script)
        {
            if (script == "(inactive)") { go.SetActive(false); return; }
            if (script == "(none)") { go.transform.m_Parent.gameObject.m_Without.Add(go.name); go.transform.m_Parent.m_Children.Remove(go.transform); return; }
            int b = script.IndexOf('[');
            string name = b < 0 ? script : script.Substring(0, b);
            Type t = FindType(name);
            if (t == null) { Debug.LogError("The scripts table names a missing script: " + name); return; }
            Component c = go.Find(t) ?? go.AddComponent(t);
            if (b < 0) return;
            foreach (string pair in script.Substring(b + 1).TrimEnd(']').Split(','))
            {
                string[] kv = pair.Split('=');
                FieldInfo f = t.GetField(kv[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null) { Debug.LogError("The scripts table names a missing field: " + name + "." + kv[0]); continue; }
                // A number, text or enum field takes the value as written; any other field a child's reference.
                if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string))
                {
                    f.SetValue(c, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, kv[1]) : Convert.ChangeType(kv[1], f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                    continue;
                }
                Transform child = go.transform.Find(kv[1]);
                f.SetValue(c, f.FieldType == typeof(GameObject) ? child.gameObject : f.FieldType == typeof(Transform) ? (object)child : child.gameObject.GetComponent(f.FieldType));
            }
        }
    }
}
