/*
 * Console command that inverts whether unattached objects are hidden.
 */
using PMod.Gameplay;
using UnityEngine;

namespace PMod.Console.Commands
{
    class HideObjectsCommand : ConsoleCommand
    {
        PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

        public string GetName()
        {
            return "hideobjects";
        }

        public string GetHelp()
        {
            var helpLines = new string[] {
                C.Hi("hideobjects") + ": Toggle the visibility of unattached objects."
            };
            return string.Join("\n", helpLines);
        }

        public void Run(ConsoleOutput output, string argument)
        {
            // Reads the current hidden state and writes its opposite. The argument is ignored and
            // nothing is written to the console output.
            bool hideState = gameplay.AreUnattachedPropsHidden();
            gameplay.SetUnattachedPropsHidden(!hideState);
        }
    }
}
