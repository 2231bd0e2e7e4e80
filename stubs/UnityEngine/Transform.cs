// Stand-in for UnityEngine.Transform: the object tree and local/world placement. Find of a path
// that isn't there makes the missing children, blank (the placeholder rule for prefab contents),
// except the numbered items the code adds under a grid or table and those the scripts table says
// the prefab lacks.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition = Vector3.zero;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
        public void Rotate(Vector3 axis, float angle) { m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            GameObject go = gameObject;
            List<GameObject> tree = go.Tree(true);
            List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            if (m_Parent != null) m_Parent.m_Children.Remove(this); else EngineLoop.RemoveRoot(go);
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
                if (p.gameObject.m_IsAsset) foreach (GameObject g in tree) g.m_IsAsset = true;
            }
            else EngineLoop.AddRoot(go);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            for (int i = 0; i < tree.Count; i++)
                if (before[i] != tree[i].activeInHierarchy) EngineLoop.ActiveChanged(tree[i], !before[i]);
        }

        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        /// <summary>The child at this path, made (blank) where it is missing (null for a numbered item under a grid).</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = t.Child(part);
                // Here a missing part is made as a blank child and the walk goes on, unlike Unity,
                // whose Transform.Find returns null when any part of the path is absent. Only
                // numbered items under a UIGrid or UITable, and names in m_Without, give null in
                // this stub.
                if (next == null)
                {
                    // Under a grid or table, children named by a number are items the code adds:
                    // a missing one is null, as in Unity.
                    if (char.IsDigit(part[part.Length - 1]) && (t.gameObject.Find(typeof(global::UIGrid)) != null || t.gameObject.Find(typeof(global::UITable)) != null)) return null;
                    if (t.gameObject.m_Without.Contains(part)) return null;
                    GameObject go = new GameObject(part, true);
                    go.m_IsAsset = gameObject.m_IsAsset;
                    go.transform.m_Parent = t;
                    t.m_Children.Add(go.transform);
                    if (go.activeInHierarchy) EngineLoop.Activate(go);
                    next = go.transform;
                }
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        /// <summary>The child at this path if it exists, else null.</summary>
        internal Transform FindExisting(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.Child(part);
                if (t == null) return null;
            }
            return t;
        }

        Transform Child(string name)
        {
            foreach (Transform c in m_Children)
                if (c.gameObject.name == name && !c.gameObject.m_Destroyed) return c;
            return null;
        }
    }
}
