/*
 * Asks SaveStateManager to store the current game state as the active savestate. The result of
 * SaveActiveState chooses between the confirmation and the error, and any argument is ignored.
 */
using PMod.SaveState;

namespace PMod.Console.Commands
{
    class SaveStateCommand : ConsoleCommand
    {
        private static SaveStateManager saveStateManager = SingletonMonoBehaviour<SaveStateManager>.Instance;

        public string GetName()
        {
            return "savestate";
        }

        public string GetHelp()
        {
            return C.Hi("savestate") + ": Saves the game's current state as the active savestate.";
        }

        public void Run(ConsoleOutput output, string argument)
        {
            if (saveStateManager.SaveActiveState())
            {
                output.WriteLine("Saved active state.");
            }
            else
            {
                output.WriteError("Failed saving active state (it is locked, or the game physics are inactive).");
            }
        }
    }
}
