/*
 * Handles a console command that shifts the gameplay's loaded area by a signed count read from the
 * argument. It then reports the area it ended on.
 */
using PMod.Gameplay;
using UnityEngine;

namespace PMod.Console.Commands
{
    class AreaCommand : ConsoleCommand
    {
        private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

        public string GetName()
        {
            return "area";
        }

        public string GetHelp()
        {
            var helpLines = new string[] {
                C.Hi("area +[n]") + $": Moves forward by {C.Hi("[n]")} load areas."
            };
            return string.Join("\n", helpLines);
        }

        public void Run(ConsoleOutput output, string argument)
        {
            argument = argument.Trim();
            int delta = 0;
            // The argument must begin with '+' or '-'. A bare number such as "3" leaves delta at 0
            // and is rejected below.
            if (argument.StartsWith("+"))
            {
                int.TryParse(argument.Substring(1), out delta);
            }
            else if (argument.StartsWith("-"))
            {
                int.TryParse(argument.Substring(1), out delta);
                // For "-2" the digits parse to 2 and are negated here to -2.
                delta = -delta;
            }

            // Zero also covers digits that fail to parse, since int.TryParse writes 0 on failure,
            // so "+abc" and "+0" both end here.
            if (delta == 0)
            {
                output.WriteError("invalid delta");
                return;
            }

            gameplay.ChangeLoadedArea(delta);
            output.WriteLine($"Changed load area to {gameplay.CurrentLoadArea()}.");
        }
    }
}
