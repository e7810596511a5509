// Stand-in for the Unity engine (UnityEngine): Resources. A path names a prefab that the host registered (built
// on its first Load, out of the world), else a file under <output>/Assets/Resources: <path>.png for a Texture2D
// or Sprite, <path>.wav for an AudioClip. A missing asset gives null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Action<GameObject>> s_builders = new Dictionary<string, Action<GameObject>>();
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(string, Type), Object> s_assets = new Dictionary<(string, Type), Object>();

        public static void RegisterPrefab(string path, Action<GameObject> build) => s_builders[path] = build;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab = Prefab(path);
            if (prefab != null)
            {
                if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
                    return prefab;
                return typeof(Component).IsAssignableFrom(systemTypeInstance) ? prefab.GetComponent(systemTypeInstance) : null;
            }
            if (systemTypeInstance == typeof(Sprite))
                return Cached(path, typeof(Sprite), () =>
                {
                    var texture = (Texture2D)Load(path, typeof(Texture2D));
                    if (texture == null)
                        return null;
                    // Any png loads as a Sprite that covers the whole texture, with its pivot at
                    // the centre and 100 pixels per unit; in Unity a Sprite loads only from a
                    // texture imported as one, with that texture's import settings.
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
                    sprite.name = texture.name;
                    return sprite;
                });
            if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D)))
            {
                Object texture = Cached(path, typeof(Texture2D), () =>
                {
                    string file = FilePath(path) + ".png";
                    if (!File.Exists(file))
                        return null;
                    var t = new Texture2D(2, 2);
                    t.LoadImage(File.ReadAllBytes(file));
                    t.name = Path.GetFileName(path);
                    return t;
                });
                if (texture != null)
                    return texture;
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(AudioClip)))
                return Cached(path, typeof(AudioClip), () =>
                {
                    string file = FilePath(path) + ".wav";
                    return File.Exists(file) ? AudioClip.FromWav(Path.GetFileName(path), File.ReadAllBytes(file)) : null;
                });
            return null;
        }

        // Every asset of type T at path: the one file, or each file of the folder.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            string file = FilePath(path);
            if (Directory.Exists(file))
            {
                var names = new SortedSet<string>(StringComparer.Ordinal);
                foreach (string f in Directory.GetFiles(file))
                    names.Add(Path.GetFileNameWithoutExtension(f));
                foreach (string name in names)
                    if (Load<T>(path.TrimEnd('/') + "/" + name) is T asset)
                        list.Add(asset);
            }
            else if (Load<T>(path) is T asset)
                list.Add(asset);
            return list.ToArray();
        }

        /// <summary>
        /// The request is already complete when it is returned, because the load runs at once; in
        /// Unity the load finishes on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object =>
            new ResourceRequest { m_asset = Load(path, typeof(T)), m_done = true };

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var entry in new List<KeyValuePair<(string, Type), Object>>(s_assets))
                if (ReferenceEquals(entry.Value, assetToUnload))
                    s_assets.Remove(entry.Key);
        }

        /// <summary>
        /// Nothing is unloaded and the operation is complete at once; Unity frees assets that
        /// nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { m_done = true };

        static string FilePath(string path) => Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path);

        static Object Cached(string path, Type type, Func<Object> load)
        {
            if (s_assets.TryGetValue((path, type), out Object asset) && asset)
                return asset;
            asset = load();
            if (asset != null)
                s_assets[(path, type)] = asset;
            return asset;
        }

        static GameObject Prefab(string path)
        {
            if (s_prefabs.TryGetValue(path, out GameObject root) && root)
                return root;
            if (!s_builders.TryGetValue(path, out Action<GameObject> build))
                return null;
            Engine.s_prefabDepth++;
            try
            {
                root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                try { build(root); }
                catch (Exception e) { Engine.Report(e); }
            }
            finally { Engine.s_prefabDepth--; }
            return s_prefabs[path] = root;
        }

        internal static void ResetState()
        {
            s_builders.Clear();
            s_prefabs.Clear();
            s_assets.Clear();
        }
    }
}
