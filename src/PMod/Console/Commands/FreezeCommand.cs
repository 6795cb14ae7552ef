/*
 * Console command that flips the gameplay's physics freeze and reports the new state.
 */
using PMod.Gameplay;
using UnityEngine;

namespace PMod.Console.Commands
{
    class FreezeCommand : ConsoleCommand
    {
        private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

        private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        public string GetName()
        {
            return "freeze";
        }

        public string GetHelp()
        {
            var helpLines = new string[] {
                C.Hi("freeze") + ": Freezes the game physics, or unfreezes if the game is frozen.",
            };
            return string.Join("\n", helpLines);
        }

        public void Run(ConsoleOutput output, string argument)
        {
            // Unlike frameadvance, this only warns outside Endless and does not return, so the
            // freeze still toggles.
            if (!gameplay.IsEndlessCategoryActive())
            {
                C.EndlessModeWarning(output);
            }

            // The new state is the inverse of the current one, read fresh on each run, so repeated
            // runs alternate.
            bool frozen = !gameplay.IsFreezeEnabled();
            gameplay.SetPhysicsFreeze(frozen);
            output.WriteLine(frozen ? "Physics frozen." : "Physics unfrozen.");
        }
    }
}
