/*
 * Owns the single SaveData object that every save section reads and changes, and serialises it to
 * practice-mod-save.xml. The constructor builds the serializer and loads the file. If no readable
 * XML save was loaded, it tries to upgrade from the legacy save, and then it always writes the
 * file. An unreadable XML file is copied to a backup path and replaced with empty data. Other
 * sections call WriteSaveFile after each change, and mod option edits also emit a change event.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using PMod.Debug;
using PMod.Score;
using PMod.Splits;
using PMod.Stats;

namespace PMod.Save {
    public class XmlSaveFile : SingletonMonoBehaviour<XmlSaveFile> {
        public const string SAVE_FILE_PATH = "practice-mod-save.xml";
        public const string DEBUG_SAVE_FILE_PATH = "DEBUG-practice-mod-save.xml";
        public const string CORRUPTED_SAVE_PATH = "CORRUPTED-SAVE-BACKUP.xml";

        public SaveData saveData;
        XmlSerializer xmlSerializer;

        public string SaveFilePath() {
            return SAVE_FILE_PATH;
        }

        private LegacySaveFile legacySave = SingletonMonoBehaviour<LegacySaveFile>.Instance;

        public XmlSaveFile() {
            DebugUtil.ExceptionLog(() => {

                // XmlSerializer must be told about these concrete types to serialise them where
                // fields are declared by a base or general type. The score and split classes are
                // listed for that reason.
                Type[] extraTypes = new Type[] {
                    typeof(TimeScore),
                    typeof(CountScore),
                    typeof(SizeScore),
                    typeof(SplitTimes),
                    typeof(Split),
                    typeof(GameTime),
                    typeof(ILStat),
                    typeof(AttemptStreak),
                    typeof(List<int>),
                };

                xmlSerializer = new XmlSerializer(typeof(SaveData), extraTypes);
            });

            CheckForMissingDebugSave();

            // Legacy upgrade is tried both when the file is missing and when it failed to parse.
            // The check inside CheckForLegacySave skips it whenever the XML file exists.
            if (!ReadSaveFile()) {
                CheckForLegacySave();
            }

            WriteSaveFile();
        }

        /// <summary>
        /// Overwrites the whole file each time. Errors during serialisation are logged, not thrown.
        /// </summary>
        public void WriteSaveFile() {
            var stringWriter = new StreamWriter(SaveFilePath(), /*append=*/ false);
            try {
                xmlSerializer.Serialize(stringWriter, saveData);
                stringWriter.Close();
            }
            catch (Exception e) {
                DebugUtil.DebugLog($"error writing save file: \n\n{e}\n\n");
            }
        }

        /// <summary>
        /// Applies the optional edit, writes the file, then emits MOD_OPTIONS_CHANGED with the
        /// options object so listeners see the saved state.
        /// </summary>
        public void UpdateModOptions(Action<ModOptionsSaveData> editor = null) { 
            if (editor != null) {
                editor(saveData.modOptions);
            }

            WriteSaveFile();
            var eventBus = SingletonMonoBehaviour<EventBus>.Instance;
            eventBus.Emit(MOD_OPTIONS_EVENT.MOD_OPTIONS_CHANGED, saveData.modOptions);
        }

        private void CheckForLegacySave() {
            // implicitly upgrades by creating the new xml file on serialize
            try {
                // After InitSaveFile, each section manager's non-null legacySaveData replaces that
                // section of a fresh SaveData. Sections without legacy data stay empty.
                if (File.Exists(legacySave.SaveFilePath()) && !File.Exists(SaveFilePath())) {
                    legacySave.InitSaveFile();

                    saveData = new SaveData();

                    var ilStats = SingletonMonoBehaviour<ILStatsSave>.Instance;
                    if (ilStats.legacySaveData != null) {
                        saveData.pbs = ilStats.legacySaveData;
                    }

                    var splits = SingletonMonoBehaviour<SplitsSave>.Instance;
                    if (splits.legacySaveData != null) {
                        saveData.splits = splits.legacySaveData;
                    }

                    var pbHistory = SingletonMonoBehaviour<PBHistorySave>.Instance;
                    if (pbHistory.legacySaveData != null) {
                        saveData.pbHistory = pbHistory.legacySaveData;
                    }
                }
            }
            catch (Exception e) {
                DebugUtil.DebugLog($"uncaught exception parsing legacy save file:\n\n{e}\n");
            }
        }

        private void CheckForMissingDebugSave() {
        }

        /// <summary>
        /// Returns false with empty data when the file is missing or fails to deserialise, and true
        /// only after a successful read.
        /// </summary>
        bool ReadSaveFile() {
            string saveFilePath = SaveFilePath();

            bool saveFound = false;

            if (!File.Exists(saveFilePath)) {
                saveData = new SaveData();
                return false;
            }

            var stringReader = new StreamReader(saveFilePath);

            try {
                saveData = (SaveData) xmlSerializer.Deserialize(stringReader);
                saveFound = true;
            }
            catch (Exception e) {
                saveFound = false;

                DebugUtil.TempForcedDebugLog($"XmlSaveFile deserialize exception:\n\n {e}\n\n");
                // File.Copy throws if the destination exists, so the old backup is deleted first
                // and each failure keeps only the latest corrupted file.
                File.Delete(CORRUPTED_SAVE_PATH);
                File.Copy(saveFilePath, CORRUPTED_SAVE_PATH);

                DebugUtil.DebugLog($"corrupted save file copied to {CORRUPTED_SAVE_PATH}");

                saveData = new SaveData();
            }
            finally {
                if (stringReader != null) {
                    stringReader.Close();
                }
            }

            return saveFound;
        }

        void BackupCorruptedSave() {
            File.Copy(SaveFilePath(), CORRUPTED_SAVE_PATH);
        }
    }
}
