// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the life cycle as Unity orders it,
// coroutines, Invoke and the Unity 4 shortcut properties.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public Camera camera { get { return m_GameObject.GetComponent<Camera>(); } }
        /// <summary>
        /// Finds only a BoxCollider, where Unity's collider gives a collider of any kind.
        /// </summary>
        public BoxCollider collider { get { return (BoxCollider)m_GameObject.Find(typeof(BoxCollider)); } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;
        [NonSerialized] internal bool m_Awoken, m_Started;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Awoken && !m_Destroyed && gameObject.activeInHierarchy)
                    EngineLoop.CallMethod(this, value ? "OnEnable" : "OnDisable", null);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal object waiting;
        internal float resumeAt;
        internal string methodName;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator e = EngineLoop.Invoke(this, methodName, value) as IEnumerator;
            return e == null ? null : EngineLoop.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { EngineLoop.ScheduleInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.ScheduleInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
