// The start (stubs/Player): plays the scripts as the Unity player would, without a screen. It
// loads the boot scene (or --scene NAME), then reads commands from standard input, one a line:
// key NAME, hold NAME, release NAME, type TEXT, frames N, quit. Each line steps one frame but
// "frames N", which steps N. Logs, scene loads and the text the screen shows go to standard output.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandIn.Player
{
    public static class Program
    {
        const int FramesAtEnd = 60;

        public static int Main(string[] args)
        {
            string scene = SceneContent.BootScene;
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "--scene") scene = args[i + 1];
            SceneContent.Install();
            // A scene started directly gets first what the boot scenes prepare: the asset bundles
            // and the planet characters (the splash), the king's message object (the title).
            if (scene != SceneContent.BootScene) SceneContent.PrepareAsBoot();
            SceneManager.LoadNow(scene, LoadSceneMode.Single);
            Engine.Step();
            string line;
            while (!Application.quitRequested && (line = Console.In.ReadLine()) != null)
            {
                if (!Run(line.Trim())) break;
            }
            for (int i = 0; i < FramesAtEnd && !Application.quitRequested; i++) Engine.Step();
            return 0;
        }

        /// <summary>Runs one command line; false for quit.</summary>
        public static bool Run(string line)
        {
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string argument = space < 0 ? "" : line.Substring(space + 1);
            switch (command)
            {
                case "quit":
                    return false;
                case "frames":
                    int n;
                    Engine.Step(int.TryParse(argument, out n) ? n : 1);
                    return true;
                case "key":
                    HostInput.Press(Key(argument));
                    break;
                case "hold":
                    HostInput.Hold(Key(argument));
                    break;
                case "release":
                    HostInput.Release(Key(argument));
                    break;
                case "type":
                    HostInput.Type(argument);
                    break;
                case "":
                    break;
                default:
                    Console.Out.WriteLine("[player] unknown command: " + line);
                    break;
            }
            Engine.Step();
            return true;
        }

        static KeyCode Key(string name)
        {
            KeyCode key;
            if (Enum.TryParse(name, true, out key)) return key;
            Console.Out.WriteLine("[player] unknown key: " + name);
            return KeyCode.None;
        }
    }
}
