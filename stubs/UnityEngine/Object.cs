// Stand-in for UnityEngine.Object: Unity's null rule for destroyed objects, Instantiate (a deep copy
// of a game object's tree and components), Destroy and the scene-wide searches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";
        static int nextId = 1;
        readonly int m_Id = nextId++;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
        public override int GetHashCode() { return m_Id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject) return Cloner.Clone((GameObject)original);
            if (original is Component)
            {
                Component c = (Component)original;
                GameObject copy = Cloner.Clone(c.gameObject, out Dictionary<object, object> map);
                return (Object)map[c];
            }
            // A shallow copy that keeps the original's name and id, so its hash code matches and
            // reference fields are shared; Unity builds a new object through serialization and
            // adds (Clone) to the name.
            Object o = (Object)original.MemberwiseClone();
            return o;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
            // Marks the root of the object's tree; Unity applies DontDestroyOnLoad only to root
            // objects and warns for a child.
            if (go != null) go.transform.root.gameObject.m_KeepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in EngineLoop.AllComponents(false))
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Component c in EngineLoop.AllComponents(false))
                if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }
    }

    /// <summary>Copies a game object's tree as Unity does: new components whose serialized fields
    /// are copied, references into the copied tree pointing at the copies.</summary>
    static class Cloner
    {
        public static GameObject Clone(GameObject src)
        {
            return Clone(src, out Dictionary<object, object> map);
        }

        public static GameObject Clone(GameObject src, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(src, null, map, pairs);
            copy.name = src.name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            copy.transform.localPosition = src.transform.localPosition;
            copy.transform.localRotation = src.transform.localRotation;
            copy.transform.localScale = src.transform.localScale;
            EngineLoop.AddRoot(copy);
            EngineLoop.Activate(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            go.m_Without = src.m_Without;
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, go.transform));
            if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = go;
                go.m_Components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in src.transform.m_Children.ToArray())
                if (!child.gameObject.m_Destroyed) CopyTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static readonly Assembly engine = typeof(Object).Assembly;

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engineType && !Serializable(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            // Every value type passes here; Unity serializes a custom struct only when it is
            // marked [Serializable], and it does not serialize nested lists or jagged arrays,
            // which the recursion below allows.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsSerializable && t.Assembly != typeof(string).Assembly;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
            if (v is Array)
            {
                Array a = (Array)v, b = Array.CreateInstance(v.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map), i);
                return b;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                IList b = (IList)Activator.CreateInstance(v.GetType());
                foreach (object o in (IList)v) b.Add(CopyValue(o, map));
                return b;
            }
            // Instances of serializable classes are returned as they are, so the clone shares them
            // with the original; Unity's copy gives the clone its own instances.
            return v;
        }
    }
}
