/*
 * Holds the list of personal-best history entries. RecordPb appends one timestamped entry and
 * rewrites the save file. LegacyParseSectionBody parses one entry per line from the old text
 * format into legacySaveData, which the XML save loader can adopt during an upgrade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PMod.Debug;
using PMod.Score;
using PMod.Stats;

namespace PMod.Save {
    public class PBHistorySaveData {
        public List<PBHistoryEntry> entries = new List<PBHistoryEntry>();
    }

    public class PBHistorySave : SingletonMonoBehaviour<PBHistorySave>, LegacySaveSectionManager {
        private XmlSaveFile saveFile = SingletonMonoBehaviour<XmlSaveFile>.Instance;

        public PBHistorySaveData legacySaveData = null;

        /// <summary>
        /// Blank lines are skipped. Lines that PBHistoryEntry.FromString turns into null are
        /// dropped rather than failing the whole section.
        /// </summary>
        public void LegacyParseSectionBody(string[] bodyLines) {
            var saveData = new PBHistorySaveData();
            foreach (var line in bodyLines) {
                if (line.Length > 0) {
                    var pbHistoryEntry = PBHistoryEntry.FromString(line);
                    if (pbHistoryEntry != null) {
                        saveData.entries.Add(pbHistoryEntry);
                    }
                }
            }

            legacySaveData = saveData;
        }

        /// <summary>
        /// The entry is stamped with the current local time and offset. The save is written on
        /// every call.
        /// </summary>
        public void RecordPb(RunID id, AbstractScore score, int attempt, bool imported = false) {
            GetSavedPBHistory().entries.Add(
                new PBHistoryEntry(id, score, DateTimeOffset.Now, attempt, imported)
            );
            saveFile.WriteSaveFile();
        }

        private PBHistorySaveData GetSavedPBHistory() {
            return saveFile.saveData.pbHistory;
        }
    }
}
