// Stand-in for the Unity engine (UnityEngine): the player loop that the host steps one fixed frame at a time.
// A frame: pending scene load, Awake/OnEnable of new objects, Start, Update, LateUpdate, Invoke calls,
// coroutines, end-of-frame coroutines, tweens, scheduled actions, then pending Destroy calls and OnDestroy.
// A fault in a script's callback is printed ("Exception: ...") and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        const double Epsilon = 1e-5;

        public static int frameCount { get; private set; }

        internal static GameObject s_pendingOwner;
        internal static int s_prefabDepth, s_deferDepth;
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        static readonly List<Component> s_pendingAwake = new List<Component>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<DelayedCall> s_invokes = new List<DelayedCall>();
        static readonly List<(double due, Object obj)> s_destroys = new List<(double, Object)>();
        static readonly List<(double due, Action action)> s_schedules = new List<(double, Action)>();
        static int s_endOfFramePass;

        internal sealed class DelayedCall
        {
            public MonoBehaviour owner;
            public string methodName;
            public double due;
            public int frame;
        }

        public static void Step()
        {
            s_objects.RemoveAll(o => o.m_destroyed);
            s_components.RemoveAll(c => c.m_destroyed);

            frameCount++;
            Time.Advance(FrameTime);
            Input.BeginFrame();

            SceneManager.RunPendingLoad();
            FlushAwake();

            foreach (Component c in s_components.ToArray())
                if (!c.m_destroyed && c.m_enableCalled && !c.m_started)
                {
                    c.m_started = true;
                    Call(c, "Start");
                }
            // No FixedUpdate or physics step runs in this loop, unlike Unity, where fixed steps
            // come before Update.
            foreach (Component c in s_components.ToArray())
                if (!c.m_destroyed && c.m_enableCalled && c.m_started)
                    Call(c, "Update");
            foreach (Component c in s_components.ToArray())
                if (!c.m_destroyed && c.m_enableCalled && c.m_started)
                    Call(c, "LateUpdate");

            RunInvokes();
            // Coroutines waiting on null or WaitForSeconds resume here after LateUpdate and the
            // Invoke calls; in Unity they resume after Update and before LateUpdate.
            RunCoroutines(false);
            s_endOfFramePass++;
            RunCoroutines(true);

            try { DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime); }
            catch (Exception e) { Report(e); }

            foreach (var entry in s_schedules.ToArray())
                if (Time.s_unscaledTime >= entry.due - Epsilon && s_schedules.Remove(entry))
                {
                    try { entry.action(); }
                    catch (Exception e) { Report(e); }
                }

            foreach (var entry in s_destroys.ToArray())
                if (Time.s_time >= entry.due - Epsilon && s_destroys.Remove(entry) && Object.IsAlive(entry.obj))
                    DestroyNow(entry.obj);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < frames; i++)
                Step();
        }

        public static void Schedule(float unscaledSeconds, Action action) =>
            s_schedules.Add((Time.s_unscaledTime + unscaledSeconds, action));

        // Forgets the whole world (no lifecycle calls), the registrations and the clocks.
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components)
                    c.m_destroyed = true;
            }
            s_objects.Clear();
            s_roots.Clear();
            s_components.Clear();
            s_pendingAwake.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            s_schedules.Clear();
            s_prefabDepth = s_deferDepth = 0;
            s_pendingOwner = null;
            frameCount = 0;
            SceneManager.ResetState();
            Resources.ResetState();
            Time.ResetState();
            Input.ResetState();
            PlayerPrefs.Reload();
            DG.Tweening.DOTween.KillAll();
            Plugins.Reset();
            EventSystem.current = null;
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
            if (!go.m_isPrefab)
                s_roots.Add(go);
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            GameObject previous = s_pendingOwner;
            s_pendingOwner = go;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            finally { s_pendingOwner = previous; }
            c.m_gameObject = go;
            go.m_components.Add(c);
            if (!go.m_isPrefab)
            {
                s_components.Add(c);
                s_pendingAwake.Add(c);
            }
            return c;
        }

        // Brings a component's callbacks in line with its state: Awake once its object is active in the world
        // (unless deferred), then OnEnable/OnDisable as it becomes enabled-and-active or stops being so.
        internal static void Refresh(Component c)
        {
            GameObject go = c.m_gameObject;
            if (c.m_destroyed || go == null || go.m_isPrefab)
                return;
            if (!c.m_awoken)
            {
                if (s_deferDepth > 0 || !go.activeInHierarchy)
                    return;
                c.m_awoken = true;
                Call(c, "Awake");
                if (c.m_destroyed)
                    return;
            }
            bool active = go.activeInHierarchy;
            bool want = active && (!(c is Behaviour b) || b.m_enabled);
            if (want && !c.m_enableCalled)
            {
                c.m_enableCalled = true;
                Call(c, "OnEnable");
            }
            else if (!want && c.m_enableCalled)
            {
                c.m_enableCalled = false;
                Call(c, "OnDisable");
            }
            if (!active && c is MonoBehaviour mb)
                StopCoroutines(mb);
        }

        internal static void FlushAwake()
        {
            if (s_deferDepth > 0)
                return;
            foreach (Component c in s_pendingAwake.ToArray())
                if (!c.m_awoken)
                    Refresh(c);
            s_pendingAwake.RemoveAll(c => c.m_awoken || c.m_destroyed);
        }

        internal static void HierarchyActiveChanged(GameObject go)
        {
            var components = new List<Component>();
            CollectComponents(go.transform, components);
            foreach (Component c in components)
                Refresh(c);
        }

        static void CollectComponents(Transform t, List<Component> list)
        {
            list.AddRange(t.gameObject.m_components);
            foreach (Transform child in t.m_children)
                CollectComponents(child, list);
        }

        internal static void QueueDestroy(Object obj, float t) => s_destroys.Add((Time.s_time + t, obj));

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c.m_enableCalled)
                    {
                        c.m_enableCalled = false;
                        Call(c, "OnDisable");
                    }
                    if (c.m_awoken && !c.m_destroyed)
                        Call(c, "OnDestroy");
                    c.m_gameObject.m_components.Remove(c);
                    Forget(c);
                    break;
                default:
                    obj.m_destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_dying)
                return;
            var nodes = new List<GameObject>();
            CollectNodes(go.transform, nodes);
            foreach (GameObject node in nodes)
                node.m_dying = true;
            foreach (GameObject node in nodes)
                foreach (Component c in node.m_components.ToArray())
                    if (c.m_enableCalled && !c.m_destroyed)
                    {
                        c.m_enableCalled = false;
                        Call(c, "OnDisable");
                    }
            foreach (GameObject node in nodes)
                foreach (Component c in node.m_components.ToArray())
                    if (c.m_awoken && !c.m_destroyed)
                        Call(c, "OnDestroy");

            Transform t = go.transform;
            if (t.m_parent != null)
                t.m_parent.m_children.Remove(t);
            else
                s_roots.Remove(go);
            foreach (GameObject node in nodes)
            {
                node.m_destroyed = true;
                foreach (Component c in node.m_components)
                    Forget(c);
            }
        }

        static void CollectNodes(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.m_children)
                CollectNodes(child, list);
        }

        static void Forget(Component c)
        {
            c.m_destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                s_invokes.RemoveAll(i => i.owner == mb);
            }
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static bool IsCoreType(Type t) =>
            t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object);

        static void Call(Component c, string message)
        {
            var key = (c.GetType(), message);
            if (!s_messages.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = c.GetType(); m == null && t != null && !IsCoreType(t); t = t.BaseType)
                    m = t.GetMethod(message, Declared, null, Type.EmptyTypes, null);
                s_messages[key] = m;
            }
            if (m == null)
                return;
            // Here any callback that returns IEnumerator is started as a coroutine, Update and
            // LateUpdate included; Unity accepts a coroutine for Start but reports an error for
            // Awake, Update and LateUpdate.
            if (Invoke(c, m, null) is IEnumerator routine && c is MonoBehaviour mb)
                StartCoroutine(mb, routine, null);
        }

        // A method by name at any access level, preferring the one whose parameter count fits.
        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            MethodInfo fallback = null;
            for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != name)
                        continue;
                    int count = m.GetParameters().Length;
                    if (count == (withArgument ? 1 : 0))
                        return m;
                    if (count <= 1 && fallback == null)
                        fallback = m;
                }
            return fallback;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            if (args == null && m.GetParameters().Length == 1)
                args = new object[1];
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Console.Out.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
            string trace = e.StackTrace;
            if (!string.IsNullOrEmpty(trace))
                Console.Out.WriteLine("  " + trace.Split('\n')[0].Trim());
        }

        static void RunInvokes()
        {
            foreach (DelayedCall call in s_invokes.ToArray())
            {
                if (call.frame >= frameCount || Time.s_time < call.due - Epsilon || !s_invokes.Remove(call))
                    continue;
                if (!Object.IsAlive(call.owner))
                    continue;
                MethodInfo m = FindMethod(call.owner.GetType(), call.methodName, false);
                if (m == null)
                    Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.methodName + " couldn't be called.");
                else
                    Invoke(call.owner, m, null);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (!Object.IsAlive(owner) || owner.m_gameObject.m_isPrefab || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_owner = owner, m_root = routine, m_methodName = methodName };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            co.m_done = true;
            s_coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (co.m_owner == owner)
                    StopCoroutine(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done || !IsReady(co, endOfFrame))
                    continue;
                if (!Object.IsAlive(co.m_owner) || !co.m_owner.m_gameObject.activeInHierarchy)
                    StopCoroutine(co);
                else
                    Advance(co);
            }
        }

        static bool IsReady(Coroutine co, bool endOfFrame)
        {
            if (co.m_wait is WaitForEndOfFrame)
                return endOfFrame && co.m_waitPass < s_endOfFramePass;
            if (endOfFrame || co.m_waitFrame >= frameCount)
                return false;
            switch (co.m_wait)
            {
                case WaitForSeconds _: return Time.s_time >= co.m_waitUntil - Epsilon;
                case AsyncOperation op: return op.isDone;
                case Coroutine inner: return inner.m_done;
                default: return true;
            }
        }

        // Runs the coroutine to its next wait; a yielded IEnumerator runs nested, at once.
        static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Report(e);
                    StopCoroutine(co);
                    return;
                }
                if (co.m_done)
                    return;
                if (!moved)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0)
                    {
                        StopCoroutine(co);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                co.m_wait = yielded;
                co.m_waitFrame = frameCount;
                co.m_waitPass = s_endOfFramePass;
                if (yielded is WaitForSeconds w)
                    co.m_waitUntil = Time.s_time + w.m_Seconds;
                return;
            }
        }
    }
}
