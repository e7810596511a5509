using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// A game started for one test: its own saved-data folder, a clean engine and game state, the scenes registered
    /// and SceneLaunch loaded. Restart starts it again on the same saved data.
    /// </summary>
    public sealed class Harness : IDisposable
    {
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>Starts the game; with launch, steps until the home screen is up.</summary>
        public Harness(bool launch = true)
        {
            Directory.CreateDirectory(DataDir);
            Start(launch);
        }

        public void Restart(bool launch = true)
        {
            Start(launch);
        }

        void Start(bool launch)
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Engine.Reset();
            ResetStatics(typeof(GameManager).Assembly);
            ResetStatics(typeof(Build).Assembly);
            Scenes.RegisterAll();
            SceneManager.LoadScene("SceneLaunch");
            if (launch)
                Run("wait " + Program.LaunchSeconds);
        }

        /// <summary>Static fields back to default, then each static constructor run again, as on a fresh start.</summary>
        static void ResetStatics(Assembly assembly)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsGenericTypeDefinition)
                    continue;
                foreach (FieldInfo f in type.GetFields(flags))
                {
                    if (!f.IsLiteral && !f.IsInitOnly)
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
                if (null != type.TypeInitializer)
                    RunAgain(type.TypeInitializer);
            }
        }

        /// <summary>Runs a static constructor once more (reflection's Invoke skips one that has run).</summary>
        static void RunAgain(ConstructorInfo cctor)
        {
            DynamicMethod dm = new DynamicMethod("RunAgain", null, Type.EmptyTypes, cctor.Module, true);
            ILGenerator il = dm.GetILGenerator();
            il.Emit(OpCodes.Call, cctor);
            il.Emit(OpCodes.Ret);
            ((Action)dm.CreateDelegate(typeof(Action)))();
        }

        /// <summary>A typed command, as the host follows it; returns what was printed.</summary>
        public string Run(string line)
        {
            return Commands.Run(line);
        }

        /// <summary>Several commands; returns all that was printed.</summary>
        public string RunAll(params string[] lines)
        {
            string all = string.Empty;
            foreach (string line in lines)
                all += Run(line);
            return all;
        }

        public string Scene
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        public GameObject Find(string path)
        {
            return Commands.Find(path);
        }

        public T Get<T>(string path) where T : Component
        {
            return Commands.Find(path).GetComponent<T>();
        }

        /// <summary>From the home screen to role select.</summary>
        public void ToRole()
        {
            RunAll("tap HomeCanvas/BtnPlay", "wait 3");
        }

        /// <summary>From the home screen through role select (an unlocked role) to the map.</summary>
        public void ToMap(string role = "HarryStyles")
        {
            ToRole();
            RunAll("tap RoleCanvas/Areas/" + role, "wait 3");
        }

        public void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
