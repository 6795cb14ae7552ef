/*
 * Builds tab- and newline-separated text from saved data and places it on the Windows clipboard
 * for pasting into a spreadsheet. The argument picks one of two targets: the IL table of a run
 * group named by a short keyword, or the saved splits of the run currently active in the
 * overworld. Each path confirms the copied item in the console output. Any other input is reported
 * as an invalid target.
 */
using PMod.Overworld;
using PMod.Save;
using PMod.Splits;
using PMod.Stats;

namespace PMod.Console.Commands
{
    class CopyCommand : ConsoleCommand
    {
        private ILStatsSave ilStatsSave = SingletonMonoBehaviour<ILStatsSave>.Instance;
        private PModOverworld overworld = SingletonMonoBehaviour<PModOverworld>.Instance;
        private SplitsSave splitsSave = SingletonMonoBehaviour<SplitsSave>.Instance;

        public string GetName()
        {
            return "copy";
        }

        public string GetHelp()
        {
            var helpLines = new string[] {
                C.Hi("copy ils [any|nb|kb]") + ": Saves a category's IL table to the clipboard.",
                C.Hi("copy splits") + ": Copies the currently viewed splits to the clipboard."
            };
            return string.Join("\n", helpLines);
        }

        public void Run(ConsoleOutput output, string argument)
        {
            // An empty separator array with RemoveEmptyEntries splits on any whitespace, so "ils
            // nb" still yields exactly two words.
            var args = argument.Split(new string[0], System.StringSplitOptions.RemoveEmptyEntries);

            // IL table copies.
            if (args.Length == 2 && args[0] == "ils")
            {
                // Keywords are matched case-sensitively, so "NB" is rejected here.
                var maybeGroup = ParseRunGroup(args[1]);
                if (!maybeGroup.HasValue)
                {
                    output.WriteError($"invalid category: {C.Hi(args[1])}");
                    return;
                }

                // Converting the nullable here relies on the HasValue check just above.
                RunGroup group = RunGroupHelper.GetInstance((RUN_GROUP_TAG)maybeGroup);
                var pastedTableBuilder = "";
                // One row per run in the group's order. Runs without a PB (or never played) get an empty row, so the
                // row count always equals the run count and positions stay fixed.
                foreach (var runID in group.Runs())
                {
                    var stat = ilStatsSave.FindILStat(runID);
                    var ilString = stat != null && stat.HasPB() ? stat.pbScore.ToSpreadsheetString() : "";
                    pastedTableBuilder += $"{ilString}\n";
                }
                WindowsClipboard.SetText(pastedTableBuilder);

                // Copy confirmation.
                var groupTitle = C.Hi(group.GroupTitle());
                output.WriteLine($"{groupTitle} IL table copied to clipboard.");
            }

            // Splits copies.
            else if (args.Length == 1 && args[0] == "splits")
            {
                RunID rid = overworld.ActiveRunID();
                SplitTimes splitTimes = splitsSave.GetSavedSplits(rid);
                var pastedSplitsBuilder = "";
                // Each split becomes one line holding its id, a tab, and its in-game time
                // converted from frames, giving two spreadsheet columns.
                foreach (var split in splitTimes.splits)
                {
                    string time = PModStrings.ConvertFramesToSpreadsheetString(split.time.igtFrames);
                    pastedSplitsBuilder += $"{split.id}\t{time}\n";
                }
                WindowsClipboard.SetText(pastedSplitsBuilder);

                // Copy confirmation.
                var groupTitle = C.Hi(PModStrings.GetLocalRunIDName(rid));
                output.WriteLine($"Splits for {groupTitle} copied to clipboard.");
            }

            // Unrecognized arg.
            else
            {
                // With no words at all, the raw argument is echoed instead. A wrong word count,
                // such as "ils" alone, also lands here and names "ils".
                var target = args.Length > 0 ? args[0] : argument;
                output.WriteError($"invalid copy target: {C.Hi(target)}");
            }
        }

        /// <summary>
        /// Maps the three category keywords to run-group tags. Any other word returns null so the
        /// caller can report it.
        /// </summary>
        private RUN_GROUP_TAG? ParseRunGroup(string runGroupWord)
        {
            switch (runGroupWord)
            {
                case "any":
                    return RUN_GROUP_TAG.ANY;
                case "nb":
                    return RUN_GROUP_TAG.ANY_NO_BOOST;
                case "kb":
                    return RUN_GROUP_TAG.ANY_KEYBOARD;
                default:
                    return null;
            }
        }
    }
}
