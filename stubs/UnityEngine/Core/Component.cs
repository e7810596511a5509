// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (coroutines, Invoke by
// name). The player loop (Engine) calls the scripts' Awake, OnEnable, Start, Update, LateUpdate, OnDisable and
// OnDestroy by name, whatever their access level.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken, m_enableCalled, m_started;

        protected Component() { m_gameObject = Engine.s_pendingOwner; }

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.transform;

        internal override string GetName() => m_gameObject != null ? m_gameObject.name : base.GetName();
        internal override void SetName(string value)
        {
            if (m_gameObject != null) m_gameObject.name = value;
            else base.SetName(value);
        }

        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
        public bool CompareTag(string tag) => m_gameObject.CompareTag(tag);

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
        public Component GetComponent(string type) => m_gameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public Component[] GetComponents(Type type) => m_gameObject.GetComponents(type);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => m_gameObject.GetComponentInParent<T>(includeInactive);
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName) => m_gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => m_gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => m_gameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) =>
            m_gameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                Engine.Refresh(this);
            }
        }

        public bool isActiveAndEnabled => m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Engine.s_coroutines.ToArray())
                if (co.m_owner == this && co.m_root == routine)
                    Engine.StopCoroutine(co);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_owner == this)
                Engine.StopCoroutine(routine);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in Engine.s_coroutines.ToArray())
                if (co.m_owner == this && co.m_methodName == methodName)
                    Engine.StopCoroutine(co);
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        // Calls the named method (any access level) after time seconds of scaled time.
        public void Invoke(string methodName, float time) => Engine.s_invokes.Add(new Engine.DelayedCall
        {
            owner = this,
            methodName = methodName,
            due = Time.time + time,
            frame = Engine.frameCount,
        });

        /// <summary>
        /// Only one-shot Invoke is offered here; Unity's MonoBehaviour also has InvokeRepeating and
        /// a parameterless IsInvoking.
        /// </summary>
        public void CancelInvoke() => Engine.s_invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => Engine.s_invokes.RemoveAll(i => i.owner == this && i.methodName == methodName);
        public bool IsInvoking(string methodName) => Engine.s_invokes.Exists(i => i.owner == this && i.methodName == methodName);
    }
}
