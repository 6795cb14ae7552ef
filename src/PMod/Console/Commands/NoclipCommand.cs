/*
 * Toggles the noclip camera through PModGameplay. When no Endless category is active it first
 * writes a warning, but the toggle still happens. The reply reads the new state back from
 * IsNoclipEnabled.
 */
using PMod.Gameplay;

namespace PMod.Console.Commands
{
    class NoclipCommand : ConsoleCommand
    {
        private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

        public string GetName()
        {
            return "noclip";
        }

        public string GetHelp()
        {
            return C.Hi("noclip") + ": Lets the camera fly free of the katamari, or ends it.";
        }

        public void Run(ConsoleOutput output, string argument)
        {
            if (!gameplay.IsEndlessCategoryActive())
            {
                C.EndlessModeWarning(output);
            }
            gameplay.ToggleNoclipMode();
            output.WriteLine(gameplay.IsNoclipEnabled() ? "Noclip enabled." : "Noclip disabled.");
        }
    }
}
