// Stand-in for the Unity engine (UnityEngine): GameObject, a named node holding components, whose transform
// is always a RectTransform. Objects made while a prefab builder runs stay out of the world.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal readonly bool m_isPrefab;
        internal bool m_keepOnLoad;
        internal bool m_activeSelf = true;
        internal bool m_dying;
        readonly Transform m_transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_isPrefab = Engine.s_prefabDepth > 0;
            // Each new object gets a RectTransform here, even one outside any canvas; in Unity a
            // new GameObject gets a plain Transform.
            m_transform = (Transform)Engine.CreateComponent(this, typeof(RectTransform));
            Engine.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;

        /// <summary>
        /// Any string can be set as a tag here, and CompareTag is a plain string comparison; Unity
        /// throws when a tag that is not defined in the project is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) => this.tag == tag;

        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.gameObject.m_activeSelf)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            bool before = activeInHierarchy;
            m_activeSelf = value;
            if (before != activeInHierarchy)
                Engine.HierarchyActiveChanged(this);
        }

        // The first active object in the world with that name; a path "A/B" starts at a root.
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in Engine.s_roots)
                {
                    if (root.name != rootName || !root.m_activeSelf)
                        continue;
                    Transform t = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Engine.s_objects)
                if (!go.m_destroyed && !go.m_isPrefab && go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes<RequireComponent>(true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null)
                        AddComponent(t);
            Component c = Engine.CreateComponent(this, componentType);
            Engine.Refresh(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (c is T t && !c.m_destroyed)
                    return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                    return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
                if (c.GetType().Name == type && !c.m_destroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_components)
                if (c is T t && !c.m_destroyed)
                    list.Add(t);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                    list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy)
                    continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(m_transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
                return;
            foreach (Component c in t.gameObject.m_components)
                if (c is T found && !c.m_destroyed)
                    list.Add(found);
            foreach (Transform child in t.m_children)
                Collect(child, includeInactive, list);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        // Calls the named method (any access level) on every MonoBehaviour of an active object.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (m_destroyed || !activeInHierarchy)
                return;
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_destroyed)
                    continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName, value != null);
                if (m == null)
                    continue;
                received = true;
                object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
                Engine.Invoke(c, m, args);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
