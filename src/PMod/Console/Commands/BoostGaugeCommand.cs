/*
 * Console command that flips the gameplay's boost-gauge display flag and reports whether it is now
 * on or off.
 */
using PMod.Gameplay;
using UnityEngine;

namespace PMod.Console.Commands
{
    class BoostGaugeCommand : ConsoleCommand
    {
        public PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

        public string GetName()
        {
            return "boostgauge";
        }

        public string GetHelp()
        {
            var helpLines = new string[] {
                C.Hi("boostgauge") + ": Toggle the boost gauge. Only appears in Endless categories."
            };
            return string.Join("\n", helpLines);
        }

        public void Run(ConsoleOutput output, string argument)
        {
            // The argument is ignored, and each run inverts the current flag, so two runs in a row
            // restore it.
            gameplay.showBoostGauge = !gameplay.showBoostGauge;
            var verb = gameplay.showBoostGauge ? "Enabled" : "Disabled";
            output.WriteLine($"{verb} boost gauge.");
        }
    }
}
