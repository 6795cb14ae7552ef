/*
 * Builds a hidden two-column text table once. On Show it fills the table from PModOverworld's last
 * played splits, but only when their run id equals the given run. Entries are passed as one flat
 * array that alternates split id and in-game time, and at most MAX_ROWS splits are shown.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PMod.Splits;
using PMod.UI;

namespace PMod.Overworld.UI {
    /// <summary>
    /// The splits of the run played last (split and time, one row a split), shown while that run
    /// is the one selected.
    /// </summary>
    internal class SplitsTableUI : OverworldUI {
        const int MAX_ROWS = 12;

        UIHelper ui = SingletonMonoBehaviour<UIHelper>.Instance;
        PModOverworld overworld = SingletonMonoBehaviour<PModOverworld>.Instance;

        TextTable splitsTable;

        public SplitsTableUI() {
            Vector2 overworldDimensions = ui.GetOverworldBoundaryRect().GetDimensions();
            Text textComponent = ui.CreateOverworldText();
            textComponent.fontSize = 20;
            textComponent.alignment = TextAnchor.MiddleLeft;
            // The table has MAX_ROWS rows and 2 columns, and its last two sizes come from the
            // overworld area: a thirtieth of its height and a tenth of its width.
            splitsTable = new TextTable(ui.GetOverworldPosition(0.7f, .6f), textComponent, MAX_ROWS, 2, overworldDimensions.y / 30, overworldDimensions.x / 10);
            splitsTable.SetVisibility(false);
        }

        public void Show(RunID runId) {
            var splits = overworld.LastPlayedSplits();
            // The table is hidden when no splits exist or when they belong to another run, so
            // stale splits never show beside a different run.
            if (splits == null || !runId.Equals(splits.runId)) {
                Hide();
                return;
            }
            // Each split becomes an id and time pair. For example, 15 splits give the first 12,
            // which is 24 entries in id, time, id, time order.
            splitsTable.SetEntryValues(splits.splits.Take(MAX_ROWS).SelectMany(split => new[] { split.id, split.time.IGTString() }).ToArray());
            splitsTable.SetVisibility(true);
        }

        public void Hide() {
            splitsTable.SetVisibility(false);
        }
    }
}
