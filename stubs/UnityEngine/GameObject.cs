// Stand-in for UnityEngine.GameObject: components, activation and messages. GetComponent<T>() of a
// component type the object lacks adds it (the placeholder rule for the missing prefab contents).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_KeepOnLoad;
        /// <summary>Names of children the prefab lacks (the scripts table's `(none)`).</summary>
        internal List<string> m_Without = new List<string>();
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { EngineLoop.AddRoot(this); }
        internal GameObject(string name, bool detached)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || m_IsAsset) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.gameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            List<GameObject> tree = Tree(true);
            List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
            m_ActiveSelf = value;
            for (int i = 0; i < tree.Count; i++)
                if (before[i] != tree[i].activeInHierarchy) EngineLoop.ActiveChanged(tree[i], !before[i]);
        }

        /// <summary>This object and every object under it, parents first.</summary>
        internal List<GameObject> Tree(bool includeInactive)
        {
            List<GameObject> list = new List<GameObject>();
            Collect(list, includeInactive);
            return list;
        }
        void Collect(List<GameObject> list, bool includeInactive)
        {
            if (m_Destroyed || (!includeInactive && !m_ActiveSelf)) return;
            list.Add(this);
            foreach (Transform c in m_Transform.m_Children.ToArray()) c.gameObject.Collect(list, includeInactive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (activeInHierarchy) EngineLoop.Awaken(c);
            return c;
        }
        public Component AddComponent(string className) { Type t = EngineLoop.FindType(className); return t == null ? null : AddComponent(t); }

        internal Component Find(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        /// <summary>Engine and NGUI parts only: the game's own scripts come from the scripts table or
        /// AddComponent, so its `GetComponent&lt;T&gt;() == null` checks see what Unity would.</summary>
        static bool CanPlaceholder(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t.Assembly == typeof(GameObject).Assembly
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            Component c = Find(type);
            if (c == null && !m_Destroyed && CanPlaceholder(type)) c = AddComponent(type);
            return c;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components) if (!c.m_Destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public Component GetComponentInChildren(Type type)
        {
            foreach (GameObject g in Tree(false))
            {
                Component c = g.Find(type);
                if (c != null) return c;
            }
            // When no object in the tree has the type, this falls back to GetComponent. A type
            // that CanPlaceholder accepts is then added to this object and returned, where Unity
            // would give null.
            return GetComponent(type);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (GameObject g in Tree(includeInactive)) list.AddRange(g.GetComponents<T>());
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            // Parents are searched whether or not they are active. Unity's GetComponentInParent
            // without arguments returns components only from active objects.
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                Component c = t.gameObject.Find(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // There is no activeInHierarchy check, so an inactive object still receives the
            // message here. Unity sends no messages to inactive objects.
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed && EngineLoop.CallMethod((MonoBehaviour)c, methodName, value))
                    received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public Camera camera { get { return GetComponent<Camera>(); } }

        /// <summary>The active object with this name, or at this path from a root; null if none.</summary>
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            if (rooted) name = name.Substring(1);
            if (name.Contains("/"))
            {
                // Without a leading '/', the path's first object may have a parent, as in Unity.
                int i = name.IndexOf('/');
                foreach (GameObject root in EngineLoop.Roots())
                    foreach (GameObject g in rooted ? new List<GameObject> { root } : root.Tree(false))
                        if (g.name == name.Substring(0, i) && g.activeInHierarchy)
                        {
                            Transform t = g.transform.FindExisting(name.Substring(i + 1));
                            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                        }
                return null;
            }
            foreach (GameObject root in EngineLoop.Roots())
                foreach (GameObject g in root.Tree(false))
                    if (g.name == name) return g;
            return null;
        }
    }
}
