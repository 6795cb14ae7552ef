/*
 * Console command that either empties the console output or drops a given number of lines from its
 * start.
 */
namespace PMod.Console.Commands
{
    class ClearCommand : ConsoleCommand
    {
        public string GetName()
        {
            return "clear";
        }

        public string GetHelp()
        {
            var helpLines = new string[] {
                C.Hi("clear") + ": Clears the entire terminal.",
                C.Hi("clear [n]") + ": Clears the first [n] lines of the terminal."
            };
            return string.Join("\n", helpLines);
        }

        public void Run(ConsoleOutput output, string argument)
        {
            int lines;
            // Empty or non-numeric input fails the parse and clears everything. int.TryParse
            // accepts surrounding spaces, so " 4" trims four lines.
            if (int.TryParse(argument, out lines))
            {
                output.TrimLeadingLines(lines);
            }
            else
            {
                output.Clear();
            }
        }
    }
}
