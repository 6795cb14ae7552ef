using UnityEngine;
using UnityEngine.UI;
using PMod.UI;
using PMod.Stats;

namespace PMod.Overworld.UI {
    /// <summary>
    /// Five by two stats grid under the mission title. During PB import it shows the candidate
    /// values in place of the saved ones.
    /// </summary>
    internal class MissionStatsUI : OverworldUI, ImportPbUI {
        EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
        UIHelper ui = SingletonMonoBehaviour<UIHelper>.Instance;
        ScoreRecorder scoreRecorder = SingletonMonoBehaviour<ScoreRecorder>.Instance;

        TextTable statsTable;

        public MissionStatsUI() {
            Init();
            string name = GetType().ToString();
        }

        void Init() {
            Vector2 overworldDimensions = ui.GetOverworldBoundaryRect().GetDimensions();
            int width = 5;
            int height = 2;
            Vector3 position = ui.GetOverworldPosition(0, .93f);
            // Rows are spaced at a thirtieth of the overworld height and columns at a sixth of its
            // width.
            float dy = overworldDimensions.y / 30;
            float dx = overworldDimensions.x / 6;

            Text textComponent = ui.CreateOverworldText();
            textComponent.fontSize = 24;
            textComponent.alignment = TextAnchor.MiddleLeft;

            statsTable = new TextTable(position, textComponent, width, height, dy, dx);
        }

        public void Show(RunID runId) {
            statsTable.SetEntryValues(scoreRecorder.MissionStatsTable(runId));
            statsTable.SetVisibility(true);
        }

        public void Hide() {
            statsTable.SetVisibility(false);
        }

        // The PB import stats the user is currently considering

        public void StartPbImport(RunID runId) {
            // Starts from an empty, invalid value, so the table shows the import placeholders
            // before any input arrives.
            var data = new StringEventData{ valid = false, value = "" };
            foreach (var kvp in scoreRecorder.PbImportTableUpdates(data)) {
                // Updates only the cells the recorder returns; other cells keep their current
                // values.
                statsTable.SetEntryValue(kvp.Key, kvp.Value);
            }
        }

        public void PbImportValueChange(StringEventData data) {
            foreach (var kvp in scoreRecorder.PbImportTableUpdates(data)) {
                statsTable.SetEntryValue(kvp.Key, kvp.Value);
            }
        }

        // The above stat values can be saved and reflected onto the official stat table,
        // or saved over and refleted onto the official stat table.

        public void CancelPbImport(RunID runId) {
            // Revert to stats from before importing
            statsTable.SetEntryValues(scoreRecorder.MissionStatsTable(runId));
        }

        /// <summary>
        /// Rereads the saved stats, which the import has already written by this point.
        /// </summary>
        public void ConfirmPbImport(RunID runId) {
            // Set unofficial import values to official values
            statsTable.SetEntryValues(scoreRecorder.MissionStatsTable(runId));
        }
    }
}
