/*
 * Builds, at construction, a lookup from split collection tag to per-run arrays of split
 * conditions, and answers queries by collection and run. The swirl-size collection gets one
 * SizeSplit for each size listed under each key of PModConstants.SWIRL_SIZES, while the custom
 * collection starts empty.
 */
using System.Collections.Generic;
using System.Linq;
using PMod.Category;

namespace PMod.Splits
{
    public class SplitConditionsDB : SingletonMonoBehaviour<SplitConditionsDB>
    {
        private Dictionary<SPLITS_COLL_TAG, Dictionary<RunID, SplitCondition[]>> splits;

        public SplitConditionsDB()
        {
            splits = new Dictionary<SPLITS_COLL_TAG, Dictionary<RunID, SplitCondition[]>>();
            InitSwirlSizeSplits();
            InitCustomSplits();
        }

        private void InitSwirlSizeSplits()
        {
            var counts = PModConstants.SWIRL_SIZES;
            var sizeSplitDict = new Dictionary<RunID, SplitCondition[]>();

            foreach (var keyValuePair in counts)
            {
                // Every split here uses IGT comparison, and one array instance is built per key
                // and reused by all five categories below, so changing an element changes it for
                // all of them.
                var sizeSplitsWithMissionIds = counts[keyValuePair.Key]
                    .Select(size => new SizeSplit(size, COMPARISON.IGT))
                    .ToArray();

                sizeSplitDict.Add(new RunID(keyValuePair.Key, CATEGORY_TAG.ANY), sizeSplitsWithMissionIds);
                sizeSplitDict.Add(new RunID(keyValuePair.Key, CATEGORY_TAG.NO_BOOST), sizeSplitsWithMissionIds);
                sizeSplitDict.Add(new RunID(keyValuePair.Key, CATEGORY_TAG.KEYBOARD), sizeSplitsWithMissionIds);
                sizeSplitDict.Add(new RunID(keyValuePair.Key, CATEGORY_TAG.ANY_POV), sizeSplitsWithMissionIds);
                sizeSplitDict.Add(new RunID(keyValuePair.Key, CATEGORY_TAG.ANY_HIDDEN), sizeSplitsWithMissionIds);
            }

            splits[SPLITS_COLL_TAG.SWIRL_SIZES] = sizeSplitDict;
        }

        private void InitCustomSplits()
        {
            var customSplitDict = new Dictionary<RunID, SplitCondition[]>();
            splits[SPLITS_COLL_TAG.CUSTOM] = customSplitDict;
        }

        public bool SplitsExist(SPLITS_COLL_TAG tag, RunID id)
        {
            // Lookups use the StatsId form of the run rather than the RunID as passed; a missing
            // tag or run yields false, and GetSplitConditions then returns null.
            return splits.ContainsKey(tag) && splits[tag].ContainsKey(id.StatsId());
        }

        public SplitCondition[] GetSplitConditions(SPLITS_COLL_TAG tag, RunID id)
        {
            var statsId = id.StatsId();
            var conditions = SplitsExist(tag, statsId)
                ? splits[tag][statsId]
                : null;
            
            return conditions;
        }

        public SplitCondition GetSplitCondition(SPLITS_COLL_TAG tag, RunID id, string splitID)
        {
            var statsId = id.StatsId();
            if (!SplitsExist(tag, statsId)) return null;

            // A linear scan that returns the first condition whose id matches; SizeSplit ids come
            // from floored centimetres, so two sizes with the same floor share an id and only the
            // first is found.
            foreach (var condition in splits[tag][statsId])
            {
                if (condition.id == splitID) return condition;
            }
            return null;
        }
    }
}
