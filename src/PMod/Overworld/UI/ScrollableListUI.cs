/*
 * Shows a titled list of up to 27 rows to the side of the overworld, filled with list data from
 * the shown run's category. Show passes the previously rendered list tag so the same kind of list
 * stays selected across runs. Advance switches lists and SyncToTable copies the new title and tag
 * back. When the recent-scores list is showing, stick scrolling past an end changes how many
 * recent scores are shown. That count is stored in the save options and clamped to the run's
 * history length, capped at 20.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PMod.UI;
using PMod.Category;
using PMod.Save;

namespace PMod.Overworld.UI {
    internal class ScrollableListUI : OverworldUI {
        SoundController soundController = SingletonMonoBehaviour<SoundController>.Instance;
        XmlSaveFile saveFile = SingletonMonoBehaviour<XmlSaveFile>.Instance;
        PModOverworld overworld = SingletonMonoBehaviour<PModOverworld>.Instance;
        UIHelper ui = SingletonMonoBehaviour<UIHelper>.Instance;
        EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
        ScoreHistorySave scoreHistory = SingletonMonoBehaviour<ScoreHistorySave>.Instance;
        
        Text tableTitle;
        MultiTextTable table;
        /// <summary>
        /// Set by Show; the recent-scores update reads it to pick whose history to use.
        /// </summary>
        RunID lastShownRunId;
        /// <summary>
        /// Null until the first SyncToTable; it carries the list selection from one Show to the
        /// next.
        /// </summary>
        LIST_TAG? lastListTag = null;
        
        public ScrollableListUI() {
            InitTable();
        }
        
        public void Show(RunID runId) {
            IEnumerable<ScrollableListData> scrollableListData = 
                CategoryHelper
                    .GetCategoryInstance(runId
                    .category)
                    .GetEarthScrollableListData(runId.mission);
            
            lastShownRunId = runId;

            // Null or empty data hides the panel; Count() enumerates the sequence to check it.
            if (scrollableListData != null && scrollableListData.Count() > 0) {
                table.RenderDataList(scrollableListData, lastListTag);
                SyncToTable();
            } else {
                Hide();
            }
        }
        
        public void Hide() {
            table.SetVisibility(false);
            tableTitle.enabled = false;
        }

        public void Scroll(float stickY) {
            // A positive stick value counts as scrolling up.
            bool up = stickY > 0;

            if (table == null) {
                return;
            }

            var showingRecentScores = ShowingRecentScores();
            
            if (showingRecentScores) {
                // When StickScroll reports a restart, the count moves: up removes one score and
                // down adds one.
                bool scrollRestart = table.StickScroll(stickY);

                if (scrollRestart) {
                    UpdateRecentScoresShown(up ? -1 : +1); 
                }
            } else {
                table.StickScroll(stickY);
            }
        }
        
        public void Advance() {
            table.Advance();
            SyncToTable();
        }

        void InitTable() {
            // Position in overworld coordinates; the table sits 0.05 below the title, the same
            // offset SetListPosition uses.
            Vector2 tableTitleUIPosition = new Vector2(1.27f, 0.92f);
            tableTitle = ui.CreateOverworldText();
            tableTitle.alignment = TextAnchor.MiddleCenter;
            tableTitle.fontSize = 35;
            tableTitle.transform.position = ui.GetOverworldPosition(tableTitleUIPosition.x, tableTitleUIPosition.y);
            tableTitle.enabled = true;

            Text textComponent = ui.CreateOverworldText();
            textComponent.alignment = TextAnchor.MiddleCenter;
            textComponent.fontSize = 24;

            Vector2 overworldDimensions = ui.GetOverworldBoundaryRect().GetDimensions();
            // Row spacing is 3% of the overworld height.
            float tableDy = overworldDimensions.y * 0.03f;

            Vector3 tablePosition = ui.GetOverworldPosition(
                tableTitleUIPosition.x, 
                tableTitleUIPosition.y - 0.05f
            );
            
            int numEntries = 27;
            
            table = new MultiTextTable(tablePosition, textComponent, numEntries, 1, tableDy, 
                0f, true
            );
        }

        void SyncToTable() {
            ScrollableListData renderedData = table.RenderedData();
            tableTitle.enabled = true;
            // A list without a title shows an empty title.
            tableTitle.text = renderedData.title ?? "";
            lastListTag = renderedData.tag;
        }

        bool ShowingRecentScores() {
            ScrollableListData renderedData = table.RenderedData();
            // No rendered data counts as not showing recent scores.
            bool showingRecentScores = renderedData != null && renderedData.tag == LIST_TAG.RECENT_SCORES;
            return showingRecentScores;
        }

        int GetRecentScoresShown() {
            return saveFile.saveData.modOptions.recentScoresShown;
        }
        
        // Updates the number of recent scores to show in the list, and redraws
        void UpdateRecentScoresShown(int delta) {
            int recentScoresShown = GetRecentScoresShown();
            int scoreHistoryLength = scoreHistory.GetScoreHistoryLength(lastShownRunId);
            // The count is capped at 20 and floored at 1. With 5 scores in history and 5 shown,
            // delta +1 gives 6, which is clamped to 5. With no history, the only allowed count is
            // 1.
            int possibleScores = System.Math.Min(scoreHistoryLength, 20);
            if (possibleScores <= 0) {
                possibleScores = 1;
            }
            
            int uiBoundedValue = recentScoresShown + delta;
            saveFile.saveData.modOptions.recentScoresShown = Mathf.Clamp(uiBoundedValue, 1, possibleScores);
            // The recent-scores list is rebuilt after the option changes, so the table reflects
            // the new count.
            table.SetData(LIST_TAG.RECENT_SCORES, scoreHistory.GetRecentScoresList(lastShownRunId));
        }

        public void SetListPosition(float x, float y) {
            tableTitle.transform.position = ui.GetOverworldPosition(x, y);
            table.SetTablePosition(ui.GetOverworldPosition(x, y - 0.05f));
        }
    }
}
