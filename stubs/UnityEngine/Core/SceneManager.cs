// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are builders that the host registers.
// A load marked by LoadScene happens at the start of the next frame: every root not kept by DontDestroyOnLoad
// is destroyed, then the builder runs with Awake/OnEnable held back until it returns.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> s_operations = new List<AsyncOperation>();
        static string s_active = string.Empty;
        static string s_pending;

        public static void RegisterScene(string name, Action build) => s_builders[name] = build;

        public static void LoadScene(string sceneName)
        {
            if (!s_builders.ContainsKey(sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            s_pending = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            var operation = new AsyncOperation();
            s_operations.Add(operation);
            return operation;
        }

        public static Scene GetActiveScene() => new Scene { name = s_active };

        internal static void RunPendingLoad()
        {
            if (s_pending == null)
                return;
            string name = s_pending;
            s_pending = null;
            foreach (GameObject root in Engine.s_roots.ToArray())
                if (!root.m_keepOnLoad && root)
                    Engine.DestroyNow(root);
            s_active = name;
            Engine.s_deferDepth++;
            try { s_builders[name](); }
            catch (Exception e) { Engine.Report(e); }
            finally { Engine.s_deferDepth--; }
            foreach (AsyncOperation operation in s_operations)
                operation.m_done = true;
            s_operations.Clear();
            Engine.FlushAwake();
        }

        internal static void ResetState()
        {
            s_builders.Clear();
            s_operations.Clear();
            s_active = string.Empty;
            s_pending = null;
        }
    }
}
