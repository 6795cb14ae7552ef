/*
 * Keeps one best set of split times per run in the save file and replaces it only when a new
 * completed, non-disqualified run finishes in fewer in-game frames. The replaced set is held in
 * memory as the comparison for that run until ResetLastComparison clears it. Reading splits checks
 * them against the swirl-size split conditions in SplitConditionsDB and deletes saved splits whose
 * split ids no longer match. LegacyParseSectionBody reads fixed-size line blocks from the old
 * format into legacySaveData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PMod.Debug;
using PMod.Splits;
using PMod.Gameplay;

namespace PMod.Save {
    public class SplitsSaveData {
        public List<SplitTimes> splits = new List<SplitTimes>();
    }

    public class SplitsSave : SingletonMonoBehaviour<SplitsSave>, LegacySaveSectionManager {
        private XmlSaveFile saveFile = SingletonMonoBehaviour<XmlSaveFile>.Instance;
        private SplitConditionsDB splitConditionsDb = SingletonMonoBehaviour<SplitConditionsDB>.Instance;
        private SplitTimes overwrittenComparison;

        public SplitsSaveData legacySaveData = null;

        public void RecordSplitTimes(SplitTimes newSplits, RunState runState) { 

            // Null splits and runs that are incomplete or disqualified are never recorded.
            if (newSplits == null || !runState.completed || runState.dq) { 
                return;
            }

            var splitsList= GetAllSavedSplits();
            int i = splitsList.FindIndex(s => s.runId.Equals(newSplits.runId));

            bool save = false;

            if (i == -1) {
                splitsList.Add(newSplits);
                save = true;
            }
            else {
                var existingSplits = splitsList[i];

                // Strictly fewer frames are needed to replace the saved set. A tie keeps the old
                // one and skips the write.
                if (newSplits.FinalTime().igtFrames < existingSplits.FinalTime().igtFrames) {
                    overwrittenComparison = existingSplits;
                    splitsList[i] = newSplits;
                    save = true;
                }
            }

            if (save) {
                saveFile.WriteSaveFile();
            }
        }

        public void ResetLastComparison() {
            overwrittenComparison = null;
        }

        /// <summary>
        /// Right after a new best, this returns the set it beat rather than the one just saved, so
        /// the comparison still shows the previous best.
        /// </summary>
        public SplitTimes GetLastComparisonSplits(RunID runId) {
            return (overwrittenComparison != null && overwrittenComparison.runId.Equals(runId)) ? overwrittenComparison : GetSavedSplits(runId);
        }

        public SplitTimes GetSavedSplits(RunID runId) {
            var splitsList = GetAllSavedSplits();
            int s = splitsList.FindIndex(_splits => _splits.runId.Equals(runId));

            if (s == -1) { 
                return null;
            }

            var savedSplits = splitsList[s];

            // if conditions don't match, delete old save
            bool outdatedSplits = false;

            // Swirl Size splits have custom conditions
            var splitsCollTag = SPLITS_COLL_TAG.SWIRL_SIZES;

            // Only runs with swirl-size conditions are checked. Other runs return their saved
            // splits unchanged.
            if (splitConditionsDb.SplitsExist(splitsCollTag, runId)) {
                var knownConditions = splitConditionsDb.GetSplitConditions(splitsCollTag, runId);
                var splitsConditions = savedSplits.splits.Select(split => split.id).ToArray();

                // Splits are outdated when the count differs or any id differs at the same
                // position, so reordered conditions also count as outdated.
                outdatedSplits = knownConditions.Length != splitsConditions.Length;
                if (!outdatedSplits) {
                    for (var i = 0; i < splitsConditions.Length; i++) {
                        if (splitsConditions[i] != knownConditions[i].id) {
                            outdatedSplits = true;
                            break;
                        }
                    }
                }
            }

            // Outdated splits are removed from the save right away, so the caller sees null as if
            // none existed.
            if (outdatedSplits){
                splitsList.RemoveAt(s);
                saveFile.WriteSaveFile();
                return null;
            }
            else {
                return savedSplits;
            }
        }

        private List<SplitTimes> GetAllSavedSplits() {
            return saveFile.saveData.splits.splits;
        }

        /// <summary>
        /// Leading blank lines are skipped. Then each block of SplitTimes.LINES lines becomes one
        /// SplitTimes, and blank lines between blocks are skipped. Blocks that FromLines rejects
        /// are dropped.
        /// </summary>
        public void LegacyParseSectionBody(string[] lines) {
            legacySaveData = new SplitsSaveData();

            var splitLines = new string[SplitTimes.LINES];

            int i = 0;
            while (i < lines.Length && lines[i].Length == 0) {
                i++;
            }

            while (i < lines.Length) {
                for (int j = 0; j < SplitTimes.LINES; j++) {
                    splitLines[j] = lines[i + j];
                }

                var splits = SplitTimes.FromLines(splitLines);
                if (splits != null) { 
                    legacySaveData.splits.Add(splits);
                }
                i += SplitTimes.LINES;

                while (i < lines.Length && lines[i].Length == 0) {
                    i++;
                }
            }
        }
    }
}
