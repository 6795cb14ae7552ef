/*
 * Console command that queues a number of frame advances on the gameplay. It runs only while
 * physics is active and an Endless category is running.
 */
using PMod.Gameplay;

namespace PMod.Console.Commands
{
    class FrameAdvanceCommand : ConsoleCommand
    {
        private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

        public string GetName()
        {
            return "frameadvance";
        }

        public string GetHelp()
        {
            var helpLines = new string[] {
                C.Hi("frameadvance") + $": Queues {C.Hi("1")} frame advance.",
                C.Hi("frameadvance [n]") + $": Queues {C.Hi("[n]")} frame advances."
            };
            return string.Join("\n", helpLines);
        }

        public void Run(ConsoleOutput output, string argument)
        {
            // Both checks run before the argument is parsed, so a bad count goes unreported while
            // either check fails.
            if (!gameplay.ArePhysicsActive())
            {
                output.WriteError("game physics inactive.");
                return;
            }
            if (!gameplay.IsEndlessCategoryActive())
            {
                C.EndlessModeWarning(output);
                return;
            }

            int count = 0;
            // No argument means one advance. " " is not empty here, trims to "", fails to parse,
            // and is rejected as a count of 0.
            if (argument.Length == 0)
            {
                count = 1;
            }
            else
            {
                int.TryParse(argument.Trim(), out count);
            }

            // Non-numeric input parses to 0 and negatives stay negative, so both are refused here.
            if (count <= 0)
            {
                output.WriteError($"That's really clever. You must watch {C.Hi("Rick and Morty")}.");
                return;
            }

            gameplay.QueueFrameAdvances(count);
            var s = count == 1 ? "" : "s";
            output.WriteLine($"Queueing {C.Hi(count.ToString())} frame advance{s}.");
        }
    }
}
