/*
 * Console command that loads the active savestate, optionally followed by a freeze whose length is
 * given in milliseconds.
 */
using PMod.SaveState;

namespace PMod.Console.Commands
{
    class LoadStateCommand : ConsoleCommand
    {
        private static SaveStateManager saveStateManager = SingletonMonoBehaviour<SaveStateManager>.Instance;

        public string GetName()
        {
            return "loadstate";
        }

        public string GetHelp()
        {
            var helpLines = new string[] {
                C.Hi("loadstate") + ": Loads the current savestate.",
                C.Hi("loadstate [s]") + $": Loads the current savestate and freezes the game for {C.Hi("[n]")} milliseconds.",
            };
            return string.Join("\n", helpLines);
        }
        public void Run(ConsoleOutput output, string argument)
        {
            int timeMilli = 0;
            // Only a literally empty argument skips parsing. Whitespace or text makes int.Parse
            // throw, which ends the command before any load is attempted.
            if (argument != "")
            {
                try
                {
                    timeMilli = int.Parse(argument);
                }
                catch
                {
                    output.WriteLine("Failed parsing freeze time: " + C.Hi(argument));
                    return;
                }
            }
            // Milliseconds are converted to float seconds, so "250" becomes 0.25. With no argument
            // this passes 0.
            bool loaded = saveStateManager.LoadActiveState(timeMilli / 1000f);
            // The manager's return value decides between the success line and the error.
            if (loaded)
            {
                output.WriteLine("Loaded active state.");
            }
            else
            {
                output.WriteError("Failed loading active state.");
            }
        }
    }
}
