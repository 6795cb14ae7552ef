/*
 * Moves the DebugOverlay singleton on to its next set of shown values. The argument is ignored,
 * and the reply is the same every time.
 */
using PMod.Debug;

namespace PMod.Console.Commands
{
    class OverlayCommand : ConsoleCommand
    {
        private static DebugOverlay overlay = SingletonMonoBehaviour<DebugOverlay>.Instance;

        public string GetName()
        {
            return "overlay";
        }

        public string GetHelp()
        {
            return C.Hi("overlay") + ": Shows the next set of values in the debug overlay.";
        }

        public void Run(ConsoleOutput output, string argument)
        {
            overlay.AdvanceValueSet();
            output.WriteLine("Debug overlay advanced.");
        }
    }
}
