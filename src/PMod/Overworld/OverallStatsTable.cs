/*
 * An empty class with only a constructor that does nothing.
 */
using PMod.Category;
using PMod.Save;
using PMod.UI;
using UnityEngine;


namespace PMod.Overworld {
    class OverallStatsTable {

        public OverallStatsTable () {
        }

    }
}
