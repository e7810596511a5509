// Stand-in for the Unity engine (UnityEngine): the copy behind Object.Instantiate. A GameObject tree is copied
// node by node; each component becomes a new instance of its type with every instance field copied, and every
// reference into the copied tree (also inside arrays, lists and serializable plain classes) points at the copy.
// Delegate fields stay null; a UnityEvent keeps only listeners that are methods of engine objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        enum Scope { Component, PlainClass, Event }

        static readonly Dictionary<(Type, bool), FieldInfo[]> s_fields = new Dictionary<(Type, bool), FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                return original.CloneAsset();

            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject copy;
            Engine.s_deferDepth++;
            try
            {
                copy = CopyNode(source, null, map, pairs);
                copy.name = source.name + "(Clone)";
                foreach (var (from, to) in pairs)
                    CopyFields(from, to, map);

                Transform t = copy.transform, st = source.transform;
                if (position.HasValue)
                {
                    if (parent != null)
                        t.SetParent(parent, false);
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else
                {
                    if (parent == null || worldPositionStays)
                    {
                        t.localPosition = st.position;
                        t.localRotation = st.rotation;
                    }
                    if (parent != null)
                        t.SetParent(parent, worldPositionStays);
                }
            }
            finally { Engine.s_deferDepth--; }
            Engine.FlushAwake();
            return original is Component c ? map[c] : copy;
        }

        static GameObject CopyNode(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.m_activeSelf = source.m_activeSelf;
            var st = (RectTransform)source.transform;
            var t = (RectTransform)go.transform;
            map[source] = go;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            t.anchorMin = st.anchorMin;
            t.anchorMax = st.anchorMax;
            t.pivot = st.pivot;
            t.sizeDelta = st.sizeDelta;
            if (parent != null)
            {
                Engine.s_roots.Remove(go);
                t.m_parent = parent;
                parent.m_children.Add(t);
            }
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed)
                    continue;
                Component copy = Engine.CreateComponent(go, c.GetType());
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in st.m_children)
                CopyNode(child.gameObject, t, map, pairs);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b)
                ((Behaviour)to).m_enabled = b.m_enabled;
            // Every instance field is copied, including private ones without SerializeField and
            // NonSerialized ones; Unity does not serialize such fields, so a Unity clone keeps
            // their field initializer values instead.
            foreach (FieldInfo f in Fields(from.GetType(), true))
                f.SetValue(to, typeof(Delegate).IsAssignableFrom(f.FieldType) ? null : Map(f.GetValue(from), map, Scope.Component));
        }

        // Instance fields of every class below the engine's own base classes.
        static FieldInfo[] Fields(Type type, bool stopAtEngine)
        {
            if (s_fields.TryGetValue((type, stopAtEngine), out FieldInfo[] cached))
                return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (stopAtEngine && (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Transform)))
                    break;
                list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
            }
            return s_fields[(type, stopAtEngine)] = list.ToArray();
        }

        static object Map(object value, Dictionary<Object, Object> map, Scope scope)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Delegate d:
                    return scope == Scope.Event ? Retarget(d, map) : null;
                case string _:
                    return value;
            }
            Type type = value.GetType();
            // Structs are returned as they are, so an engine reference inside a struct keeps
            // pointing into the original tree; Unity also remaps references inside serializable
            // structs.
            if (type.IsValueType)
                return value;
            if (value is Array array && type.GetArrayRank() == 1)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    result.SetValue(Map(array.GetValue(i), map, scope), i);
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var result = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object mapped = Map(item, map, scope);
                    if (mapped != null || !(item is Delegate))
                        result.Add(mapped);
                }
                return result;
            }
            bool isEvent = type.Namespace == "UnityEngine.Events";
            if ((isEvent || (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))) && scope == Scope.Component)
                return CopyPlain(value, type, map, isEvent ? Scope.Event : Scope.PlainClass);
            // Any other reference, such as a Dictionary, a HashSet or a multi-dimensional array,
            // is shared by the original and the clone; Unity does not serialize these, so its
            // clone gets the field initializer's value or null.
            return value;
        }

        // A serializable class copies its serialized fields into a fresh instance; an event copies them all.
        static object CopyPlain(object value, Type type, Dictionary<Object, Object> map, Scope scope)
        {
            object copy;
            try { copy = Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(type); }
            foreach (FieldInfo f in Fields(type, false))
            {
                if (scope == Scope.PlainClass && (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)
                    || (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))))
                    continue;
                f.SetValue(copy, Map(f.GetValue(value), map, scope));
            }
            return copy;
        }

        // Keeps the calls whose target is an engine object (pointed at its copy); drops closures.
        static Delegate Retarget(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate call in d.GetInvocationList())
                if (call.Target is Object target)
                {
                    object newTarget = map.TryGetValue(target, out Object copy) ? copy : target;
                    result = Delegate.Combine(result, Delegate.CreateDelegate(d.GetType(), newTarget, call.Method));
                }
            return result;
        }
    }
}
