/*
 * Stores console text as separate lines so that the oldest can be dropped by count. Every write is
 * split at '\n', and GetString joins the lines back together.
 */
using System.Collections.Generic;
using System.Linq;

namespace PMod.Console
{
    /// <summary>
    /// The console's output text, a list of lines.
    /// </summary>
    public class ConsoleOutput
    {
        private readonly List<string> lines = new List<string>();

        public void WriteLine(string text)
        {
            // "a\nb" adds two lines, and an empty string adds one empty line.
            lines.AddRange(text.Split('\n'));
        }

        public void WriteError(string text)
        {
            WriteLine(PModStrings.AddColor(Colors.RED, "Error: ") + text);
        }

        public string GetString()
        {
            return string.Join("\n", lines);
        }

        public void TrimLeadingLines(int count)
        {
            // The count is clamped to 0..lines.Count, so a negative count removes nothing and an
            // oversized count removes every line, without throwing.
            lines.RemoveRange(0, System.Math.Min(System.Math.Max(count, 0), lines.Count));
        }

        public void Clear()
        {
            lines.Clear();
        }
    }
}
