using System;
using System.IO;
using UnityEngine.SceneManagement;
using UnityStandIn.Player;

namespace Game.Tests
{
    /// <summary>
    /// The one engine world of the test run, driven as the Player drives it: its scene loader, its
    /// input lines, and the text the screen shows (standard output), captured per test.
    /// </summary>
    static class World
    {
        static readonly StringWriter screen = new StringWriter();
        static bool installed;

        /// <summary>Starts a test in its own working directory (the mod's save goes there) with a clear screen log.</summary>
        public static string Begin()
        {
            if (!installed)
            {
                SceneContent.Install();
                SceneContent.PrepareAsBoot();
                Console.SetOut(screen);
                installed = true;
            }
            string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            screen.GetStringBuilder().Clear();
            // The practice tools a test may leave on: the console open, the physics frozen.
            var console = SingletonMonoBehaviour<PMod.Console.PModConsole>.Instance;
            if (console.IsActive()) console.ToggleActive();
            SingletonMonoBehaviour<PMod.Gameplay.PModGameplay>.Instance.SetPhysicsFreeze(false);
            return dir;
        }

        public static void Load(string scene, LoadSceneMode mode = LoadSceneMode.Single)
        {
            SceneManager.LoadNow(scene, mode);
            Run("frames 2");
        }

        /// <summary>Input lines as the Player reads them.</summary>
        public static void Run(params string[] lines)
        {
            foreach (var line in lines) Program.Run(line);
        }

        public static string Screen { get { return screen.ToString(); } }
    }
}
