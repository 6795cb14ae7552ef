/*
 * Flips Randomizer's SHOULD_RANDOMIZE flag and reports its new value. Only the flag changes here;
 * this command does not call Randomize itself.
 */
using PMod.Cursed;

namespace PMod.Console.Commands
{
    class RandomLevelCommand : ConsoleCommand
    {
        private static Randomizer randomizer = SingletonMonoBehaviour<Randomizer>.Instance;

        public string GetName()
        {
            return "randomlevel";
        }

        public string GetHelp()
        {
            return C.Hi("randomlevel") + ": From the next mission on, shuffles where the objects are, or stops shuffling.";
        }

        public void Run(ConsoleOutput output, string argument)
        {
            randomizer.SHOULD_RANDOMIZE = !randomizer.SHOULD_RANDOMIZE;
            output.WriteLine(randomizer.SHOULD_RANDOMIZE ? "Random levels on." : "Random levels off.");
        }
    }
}
