// Stand-in for the Unity engine (UnityEngine): Application. The data folder is GAME_DATA_DIR when set, else
// ~/.local/share/salon-game; StreamingAssets sit in the output's Assets folder. OpenURL prints the address.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor => false;

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets");

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "salon-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) => Console.Out.WriteLine("[url] " + url);
    }
}
