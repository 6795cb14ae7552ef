using PMod.Debug;

namespace PMod.Console.Commands
{
    class DebugCommand : ConsoleCommand
    {
        private GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        // Change this to whatever anyone is busy testing that the command exists for.
        // Feel free to add cases to the switch.
        public string GetName()
        {
            return "debug";
        }

        public string GetHelp()
        {
            return "";
        }

        /// <summary>
        /// An unknown or empty argument does nothing and writes no output.
        /// </summary>
        public void Run(ConsoleOutput output, string argument)
        {
            switch (argument)
            {
                // Results go through DebugUtil, not the console output.
                case ("allgameobjects"): DebugUtil.LogAllGameObjectNames(); break;
                case ("textlocalizers"): DebugUtil.LogAllUiTextLocalizers(); break;
                default: break;
            }
        }
    }
}
