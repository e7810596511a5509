// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object and asset.
// A destroyed object compares equal to null and converts to false; Instantiate copies a GameObject tree.

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;

        int m_id = --s_nextId;
        string m_name = string.Empty;
        internal bool m_destroyed;

        public string name { get => GetName(); set => SetName(value); }

        internal virtual string GetName() => m_name;
        internal virtual void SetName(string value) => m_name = value;

        public int GetInstanceID() => m_id;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_destroyed;

        public static implicit operator bool(Object o) => IsAlive(o);

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = IsAlive(a), bAlive = IsAlive(b);
            if (!aAlive || !bAlive)
                return aAlive == bAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        // A shallow copy with a fresh id, for assets that are not part of a GameObject tree.
        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_id = --s_nextId;
            copy.m_destroyed = false;
            copy.m_name = m_name + "(Clone)";
            return copy;
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Clone(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            Cloner.Clone(original, parent, false, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Instantiate((Object)original, position, rotation, parent);

        // Takes effect at the end of the frame (after t seconds of scaled time).
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsAlive(obj))
                Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored here, so an asset is destroyed like any other live
        /// object; Unity refuses to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsAlive(obj))
                Engine.DestroyNow(obj);
        }

        /// <summary>
        /// The flag is set on any live object or on a component's owner, root or not, with no
        /// warning; Unity honours only root objects and warns for the rest.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsAlive(go))
                go.m_keepOnLoad = true;
        }
    }
}
