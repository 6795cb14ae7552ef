/*
 * Keeps one shared RunGroup per group tag in a static table. It answers lookups by tag, and
 * reverse lookups from a run to every group that lists it.
 */
using System.Collections.Generic;
using System.Linq;
using PMod.Category;

namespace PMod.Stats
{
    static class RunGroupHelper
    {
        /// <summary>
        /// Five single-category groups and one multi-category RBA group. The table is built once at
        /// type initialization, so the RBA title string is resolved at that point.
        /// </summary>
        private static readonly Dictionary<RUN_GROUP_TAG, RunGroup> INSTANCES = new Dictionary<RUN_GROUP_TAG, RunGroup> {
            {RUN_GROUP_TAG.ANY, new CategoryRunGroup(RUN_GROUP_TAG.ANY, CATEGORY_TAG.ANY)},
            {
              RUN_GROUP_TAG.ANY_NO_BOOST,
              new CategoryRunGroup(RUN_GROUP_TAG.ANY_NO_BOOST, CATEGORY_TAG.NO_BOOST)
            },
            {
              RUN_GROUP_TAG.ANY_KEYBOARD,
              new CategoryRunGroup(RUN_GROUP_TAG.ANY_KEYBOARD, CATEGORY_TAG.KEYBOARD)
            },
            {
              RUN_GROUP_TAG.ANY_HIDDEN,
              new CategoryRunGroup(RUN_GROUP_TAG.ANY_HIDDEN, CATEGORY_TAG.ANY_HIDDEN)
            },
            {
              RUN_GROUP_TAG.ANY_POV,
              new CategoryRunGroup(RUN_GROUP_TAG.ANY_POV, CATEGORY_TAG.ANY_POV)
            },
            {
              RUN_GROUP_TAG.RBA,
              new _1438RunGroup(
                RUN_GROUP_TAG.RBA,
                CategoryHelper.categoryGroupRba,
                PModStrings.GetLocalString("PMOD_031"))
            },
        };

        public static RunGroup GetInstance(RUN_GROUP_TAG tag) {
            // A tag missing from the table gives null instead of a KeyNotFoundException.
            return INSTANCES.ContainsKey(tag) ? INSTANCES[tag] : null;
        }

        /// <summary>
        /// Enumerates every group's runs in full and tests membership with RunID's equality, so a
        /// run found in several groups yields several tags. The cost grows with the total number of
        /// runs across all groups.
        /// </summary>
        public static IEnumerable<RUN_GROUP_TAG> GetContainingGroups(RunID runId) {
            var res = new List<RUN_GROUP_TAG>();
            foreach (var kvp in INSTANCES) {
                if (kvp.Value.Runs().Contains(runId)) {
                    res.Add(kvp.Key);
                }
            }

            return res;
        }
    }
}
