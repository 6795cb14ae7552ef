/*
 * Lays out rows × cols Text clones of a prototype in a grid, stored row-major so that entry index
 * equals row * cols + col. Each constructor clones the cells through UIHelper and positions them
 * at once. Later changes to column widths or root position run the same layout again. Values are
 * written by flat index, in bulk, or by column.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace PMod.UI
{
    // Positions and formats a table of text on a UIHelper canvas.
    class TextTable
    {
        /// <summary>
        /// Read from the singleton when the table is constructed.
        /// </summary>
        private UIHelper ui = UIHelper.Instance;
        public Vector3 position;
        public Text[] entries;
        private Text entryPrototype;

        protected int rows;
        protected int cols;
        /// <summary>
        /// These arrays drive the layout loops, so their lengths must be rows and cols to match the
        /// entries array.
        /// </summary>
        private float[] rowHeights;
        private float[] colWidths;

        public TextTable(
            Vector3 rootPosition,
            Text entryPrototype,
            int rows,
            int cols,
            float[] rowHeights,
            float[] colWidths) {

            this.position = rootPosition;
            this.entryPrototype = entryPrototype;

            this.rows = rows;
            this.cols = cols;
            this.colWidths = colWidths;
            this.rowHeights = rowHeights;
            this.entries = new Text[rows * cols];
            for (int i = 0; i < this.entries.Length; i++) {
                // Each clone is parented beside the prototype and copies its position, so the
                // layout call below moves it into place.
                this.entries[i] = ui.CloneText(entryPrototype);
            }

            UpdateEntryPositions();
        }

        public TextTable(
            Vector3 rootPosition,
            Text entryPrototype,
            int rows,
            int cols,
            float rowHeight,
            float colWidth) {

            this.position = rootPosition;
            this.entryPrototype = entryPrototype;

            this.rows = rows;
            // Uniform variant: every row height and every column width gets the single value
            // given.
            this.rowHeights = new float[rows];
            for (int i = 0; i < rowHeights.Length; i++) {
                rowHeights[i] = rowHeight;
            }
            this.cols = cols;
            this.colWidths = new float[cols];
            for (int i = 0; i < colWidths.Length; i++) {
                colWidths[i] = colWidth;
            }

            this.entries = new Text[rows * cols];
            for (int i = 0; i < this.entries.Length; i++) {
                this.entries[i] = ui.CloneText(entryPrototype);
            }

            UpdateEntryPositions();
        }

        /// <summary>
        /// The new array replaces the old one by reference and must hold exactly cols values, since
        /// the layout loop indexes entries by its length.
        /// </summary>
        public void SetColumnWidths(float[] colWidths) {
            this.colWidths = colWidths;
            UpdateEntryPositions();
        }

        public void SetVisibility(bool visibility) {
            foreach (Text it in entries) {
                it.gameObject.SetActive(visibility);
            }
        }

        public void SetTablePosition(Vector3 position) {
            this.position = position;
            UpdateEntryPositions();
        }

        /// <summary>
        /// Values fill the entries in row-major order; extra values are ignored, and entries past
        /// the last value are cleared. Example: a 2×2 table given three strings leaves entry 3
        /// empty.
        /// </summary>
        public void SetEntryValues(string[] values) {
            for (int i = 0; i < values.Length && i < entries.Length; ++i) {
                entries[i].text = values[i];
            }

            for (int i = values.Length; i < entries.Length; ++i) {
                entries[i].text = "";
            }
        }

        public void SetEntryValue(int index, string value) {
            if (entries[index] != null) {
                entries[index].text = value;
            }
        }

        public void ForEachInColumn(int colIndex, Action<Text> action) {
            // Starts at the column's index and steps by cols; in a 3-column table, column 1 visits
            // 1, 4, 7 and so on.
            for (int i = colIndex; i < entries.Length; i += cols) {
                if (entries[i] != null) {
                    action(entries[i]);
                }
            }
        }

        /// <summary>
        /// Each row starts at the root x and moves right by each column width; after a row, y drops
        /// by that row's height, so rows go downward. Example: root (10, 100), widths [50, 80] and
        /// heights [20, 20] place cells at (10,100), (60,100), (10,80) and (60,80).
        /// </summary>
        private void UpdateEntryPositions() {
            float x, y = this.position.y;
            int index = 0;

            for (int row = 0; row < rowHeights.Length; row++) {
                x = this.position.x;
                for (int col = 0; col < colWidths.Length; col++) {
                    ui.SetTextPosition(entries[index++], x, y);
                    x += colWidths[col];
                }
                y -= rowHeights[row];
            }
        }
    }
}
