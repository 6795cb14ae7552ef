/*
 * Root object that XmlSerializer writes and reads as the whole save file. Every section is
 * initialised, so a fresh SaveData has empty sections. The field names become XML element names,
 * so renaming one stops existing saves from filling it.
 */
using PMod.Score;
using PMod.Stats;
using PMod.Splits;

namespace PMod.Save {
    public class SaveData {
        public ModOptionsSaveData modOptions = new ModOptionsSaveData();
        public HotkeyMacrosSaveData console = new HotkeyMacrosSaveData();
        public GameOptionsSaveData gameOptions = new GameOptionsSaveData();

        public ILStatsSaveData pbs = new ILStatsSaveData();
        public PBHistorySaveData pbHistory = new PBHistorySaveData();
        public SplitsSaveData splits = new SplitsSaveData();
        public ObjectCountsSaveData objectCounts = new ObjectCountsSaveData();
        public ScoreHistorySaveData scoreHistory = new ScoreHistorySaveData();
        public OverallStatsSaveData overallStats = new OverallStatsSaveData();
    }
}
