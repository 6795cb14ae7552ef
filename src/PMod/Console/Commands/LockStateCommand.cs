/*
 * Console command that toggles read-only mode on the active savestate and takes no arguments.
 */
using PMod.SaveState;

namespace PMod.Console.Commands
{
    class LockStateCommand : ConsoleCommand
    {
        private static SaveStateManager saveStateManager = SingletonMonoBehaviour<SaveStateManager>.Instance;

        public string GetName()
        {
            return "lockstate";
        }

        public string GetHelp()
        {
            var helpLines = new string[] {
                C.Hi("lockstate") + ": Toggles a lock on making savestates.",
            };
            return string.Join("\n", helpLines);
        }

        public void Run(ConsoleOutput output, string argument)
        {
            // The check is against an exact empty string, so any other text, even a single space,
            // goes to the error branch.
            if (argument == "")
            {
                // The manager returns the state after toggling, with true meaning locked, and that
                // value picks the reported word.
                bool locked = saveStateManager.ToggleActiveStateReadOnly();
                string verb = locked ? "locked" : "unlocked";
                output.WriteLine($"Save state {C.Hi(verb)}.");
            }
            else
            {
                output.WriteError($"unrecognized argument: {C.Hi(argument)}.");
            }
        }
    }
}
