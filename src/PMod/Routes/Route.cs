/*
 * Holds a per-run route, an ordered list of numeric ids for each mission of each run, and converts
 * it to and from a tab-separated text form. Serialize writes a header line per run and mission,
 * then one indented line per id with its display name. LoadInput reads that form back into the
 * copied dictionaries and ignores the name column. Loading empties each run's missions first, but
 * the set of runs stays as given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PMod.Routes {
    public abstract class Route {
        
        /// <summary>
        /// Table filled in the constructor, mapping three missions to a run; nothing in this class
        /// reads it.
        /// </summary>
        public readonly Dictionary<DefineEnum.GAMEINFO_MIS, RUN> runsUnlockingEternal;

        /// <summary>
        /// A copy of the given runs, so that LoadInput, which clears and refills these inner
        /// dictionaries, leaves the caller's dictionaries as they are.
        /// </summary>
        private Dictionary<RUN, Dictionary<DefineEnum.GAMEINFO_MIS, int[]>> route;

        public Route(Dictionary<RUN, Dictionary<DefineEnum.GAMEINFO_MIS, int[]>> route) {

            runsUnlockingEternal = new Dictionary<DefineEnum.GAMEINFO_MIS, RUN>();
            runsUnlockingEternal.Add(DefineEnum.GAMEINFO_MIS.MAS4, RUN.RUN_2);
            runsUnlockingEternal.Add(DefineEnum.GAMEINFO_MIS.MAS8, RUN.RUN_1);
            runsUnlockingEternal.Add(DefineEnum.GAMEINFO_MIS.MTM, RUN.RUN_1);

            this.route = route.ToDictionary(run => run.Key, run => new Dictionary<DefineEnum.GAMEINFO_MIS, int[]>(run.Value));
        }

        /// <summary>
        /// Throws KeyNotFoundException for a run not given to the constructor; the returned
        /// dictionary is the live one, so changes made through it change this route.
        /// </summary>
        public Dictionary<DefineEnum.GAMEINFO_MIS, int[]> GetRunRoute(RUN run) {
            return this.route[run];   
        }


        /// <summary>
        /// For run RUN_1 and mission MAS1 with ids 5 and 7, this gives a header "RUN_1", tab,
        /// "MAS1", followed by two lines, each a tab, the id, a tab and that id's name.
        /// </summary>
        private List<string> RenderDictToLines(RUN run, Dictionary<DefineEnum.GAMEINFO_MIS, int[]> dict) {
            List<string> lines = new List<string>();

            foreach (KeyValuePair<DefineEnum.GAMEINFO_MIS, int[]> entry in dict) {
                lines.Add(run.ToString() + "\t" + entry.Key.ToString());
                foreach (int item in entry.Value) {
                    lines.Add(String.Format("\t{0}\t{1}", item, PModStrings.GetLocalPropUniqueName(item)));
                }
                
            }
            return lines;
        }

        public string Serialize() {
            var lines = new List<string>();
            foreach (KeyValuePair<RUN, Dictionary<DefineEnum.GAMEINFO_MIS, int[]>> entry in this.route) {
                lines.AddRange(this.RenderDictToLines(entry.Key, entry.Value));
            }

            // Lines follow dictionary enumeration order; a run with no missions contributes no
            // lines.
            return String.Join("\n", lines.ToArray());
        }

        public void LoadInput(string input) {

            // Clear current state.
            foreach (KeyValuePair<RUN, Dictionary<DefineEnum.GAMEINFO_MIS, int[]>> entry in this.route) {
                entry.Value.Clear();
            }


            string[] lines = input.Split('\n');
            Dictionary<DefineEnum.GAMEINFO_MIS, int[]> currentPart = null;
            DefineEnum.GAMEINFO_MIS currentPartEnum = DefineEnum.GAMEINFO_MIS.MAS1;
            List<int> currentIds = null;


            for (int i = 0; i < lines.Length; i++) {
                string line = lines[i];
                if (line.Trim().Length == 0) {
                    continue;
                }
                // A line not starting with a tab is a header: its first field is the run name and
                // its second the mission name, both read with Enum.Parse, which throws on an
                // unknown name.
                if (!line.StartsWith("\t")) {
                    if (currentPart != null) {
                        // Save the old list.
                        currentPart[currentPartEnum] = currentIds.ToArray();
                    }

                    string[] split = line.Split('\t');
                    RUN run = (RUN)Enum.Parse(typeof(RUN), split[0]);
                    // The run must be one the constructor was given, or GetRunRoute throws.
                    currentPart = this.GetRunRoute(run);
                    // A header repeated for the same run and mission replaces the earlier ids
                    // instead of adding to them.
                    currentPartEnum = (DefineEnum.GAMEINFO_MIS)Enum.Parse(typeof(DefineEnum.GAMEINFO_MIS), split[1]);
                    currentIds = new List<int>();
                }
                else {
                    // An id line needs a tab after the id, as Serialize writes it: the text
                    // between the two tabs is the id, and a line with no second tab makes
                    // Substring throw.
                    line = line.Substring(1);
                    string id = line.Substring(0, line.IndexOf('\t'));
                    // Id lines must come after a header, which creates currentIds.
                    currentIds.Add(int.Parse(id));
                }

            }

            // Save the trailing one.
            if (currentPart != null) {
                currentPart[currentPartEnum] = currentIds.ToArray();
            }
        }

    }
}
