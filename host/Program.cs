using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Starts the game as the engine would: registers the scenes and prefabs, loads SceneLaunch, steps the player
    /// loop, then follows typed commands from standard input until it ends.
    /// </summary>
    public static class Program
    {
        /// <summary>Seconds stepped at the start, enough for the launch to bring up the home screen.</summary>
        public const float LaunchSeconds = 5f;

        public static void Main(string[] args)
        {
            Scenes.RegisterAll();
            SceneManager.LoadScene("SceneLaunch");
            Console.Write(Commands.Run("wait " + LaunchSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            string line;
            while (null != (line = Console.ReadLine()))
            {
                Console.Write(Commands.Run(line));
                Console.Out.Flush();
            }
        }
    }
}
