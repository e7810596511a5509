using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>SceneLaunch: the launcher that brings up the home screen, and the lasting messenger cleanup.</summary>
    public static class LaunchScene
    {
        public static void Register()
        {
            SceneManager.RegisterScene("SceneLaunch", Make);
        }

        static void Make()
        {
            Build.SceneBasics();
            Build.Go("SceneLaunchManager").AddComponent<SceneLaunchManager>();
            Build.Go("MessengerHelper").AddComponent<MessengerHelper>();
        }
    }
}
