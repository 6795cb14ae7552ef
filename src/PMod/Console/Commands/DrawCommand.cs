/*
 * Console command that toggles debug visualizations. Each whitespace-separated word is matched to
 * one viewer's toggle and executed at once, in the order given. Recognized and unrecognized words
 * are collected separately, so one command can switch several overlays and still report bad words
 * without skipping the rest.
 */
using PMod.Simulation;
using System.Linq;

namespace PMod.Console.Commands
{
    class DrawCommand : ConsoleCommand
    {
        private GeometryViewer geometryViewer = SingletonMonoBehaviour<GeometryViewer>.Instance;
        private PropInfoViewer propInfoViewer = SingletonMonoBehaviour<PropInfoViewer>.Instance;
        private PropMotionViewer propMotionViewer = SingletonMonoBehaviour<PropMotionViewer>.Instance;
        private PropZoneViewer propZoneViewer = SingletonMonoBehaviour<PropZoneViewer>.Instance;

        public string GetName()
        {
            return "draw";
        }

        public string GetHelp()
        {
            var helpLines = new string[] {
                C.Hi("draw katamaricollision") + ": Draws the katamari's collision rays.",
                C.Hi("draw objectboxes") + ": Draws the bounding boxes of unattached objects.",
                C.Hi("draw vaultpoints") + ": Draws the vault points of objects that have them.",
                C.Hi("draw objectinfo") + ": Draws the IDs (and motion types) of (moving) objects.",
                C.Hi("draw objectpaths") + ": Draws the paths followed by objects which follow a path.",
                C.Hi("draw objectzones") + ": Draws the zones confining randomly roaming objects.",
                C.Hi("draw objectroam") + ": Draws movement state of randomly roaming objects.",
                $"Multiple arguments can be used in the same command: {C.Hi("draw objectboxes vaultpoints")}.",
            };
            return string.Join("\n", helpLines);
        }

        public void Run(ConsoleOutput output, string argument)
        {
            // The lists keep input order and duplicates. "draw objectboxes objectboxes" toggles
            // the boxes twice, leaving them as they were, yet reports both words as executed.
            var validWords = new System.Collections.Generic.List<string>();
            var invalidWords = new System.Collections.Generic.List<string>();

            // Splitting on whitespace with empty entries removed means an empty argument produces
            // no words, and the command then prints nothing at all.
            var words = argument.Split(new string[0], System.StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < words.Length; i++)
            {
                var word = words[i];
                // The toggle runs inside this call, so a valid word has already taken effect
                // before any output is written.
                bool valid = ExecuteArgumentWord(word);
                if (valid)
                {
                    validWords.Add(word);
                }
                else
                {
                    invalidWords.Add(word);
                }
            }

            // Successes and failures are reported independently, so "draw vaultpoints foo" prints
            // both the executed line and the error.
            if (validWords.Count > 0)
            {
                // Each word is wrapped in double quotes and joined with ", ", as in "vaultpoints",
                // "objectinfo".
                string delimValid = string.Join(", ", validWords.Select(w => "\"" + w + "\"").ToArray());
                output.WriteLine($"Executed draw commands: {C.Hi(delimValid)}");
            }
            if (invalidWords.Count > 0)
            {
                string delimInvalid = string.Join(", ", invalidWords.Select(w => "\"" + w + "\"").ToArray());
                output.WriteError($"unrecognized arguments {C.Hi(delimInvalid)}");
            }
        }

        /// <summary>
        /// Returns true only for a recognized word, after toggling the matching viewer. Matching is
        /// exact and case-sensitive, and unknown words change nothing.
        /// </summary>
        private bool ExecuteArgumentWord(string word)
        {
            switch (word)
            {
                case ("katamaricollision"): geometryViewer.ToggleDrawKatamariMesh(); return true;
                case ("objectboxes"): geometryViewer.ToggleDrawUnattachedBbox(); return true;
                case ("vaultpoints"): geometryViewer.ToggleDrawPropVaultPoints(); return true;
                case ("objectinfo"): propInfoViewer.ToggleDrawPropInfo(); return true;
                case ("objectpaths"): propMotionViewer.ToggleDrawPropPaths(); return true;
                case ("objectzones"): propZoneViewer.ToggleDrawZones(); return true;
                case ("objectroam"): propMotionViewer.ToggleDrawRoamMotion(); return true;
                default: return false;
            }
        }
    }
}
