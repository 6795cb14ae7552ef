using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PMod.Save {
    /// <summary>
    /// The text save of the mod's earlier versions, read once to carry its data into the XML save.
    /// It is made of sections, each a line "[NAME]" followed by its body lines; IL stats, splits and
    /// PB history each go to their manager's LegacyParseSectionBody.
    /// </summary>
    public class LegacySaveFile : SingletonMonoBehaviour<LegacySaveFile> {
        public const string SAVE_FILE_PATH = "practice-mod-save.txt";

        public string SaveFilePath() {
            return SAVE_FILE_PATH;
        }

        public void InitSaveFile() {
            var managers = new Dictionary<string, LegacySaveSectionManager> {
                { "IL_STATS", SingletonMonoBehaviour<ILStatsSave>.Instance },
                { "SPLITS", SingletonMonoBehaviour<SplitsSave>.Instance },
                { "PB_HISTORY", SingletonMonoBehaviour<PBHistorySave>.Instance },
            };

            string section = null;
            var body = new List<string>();
            foreach (var line in File.ReadAllLines(SaveFilePath()).Append("[END]")) {
                if (line.StartsWith("[") && line.EndsWith("]")) {
                    if (section != null && managers.ContainsKey(section)) {
                        managers[section].LegacyParseSectionBody(body.ToArray());
                    }
                    section = line.Substring(1, line.Length - 2);
                    body.Clear();
                }
                else {
                    body.Add(line.TrimEnd('\r'));
                }
            }
        }
    }
}
