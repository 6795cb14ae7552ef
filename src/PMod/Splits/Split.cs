/*
 * Split definitions: comparison modes, split collection kinds, the condition kinds a split can
 * use, and a split record made of an id and a GameTime.
 */
using PMod.Score;
using PMod.Overworld;
using PMod.Save;
using PMod.Routes;
using PMod.Category;
using PMod.Overworld.UI;

namespace PMod.Splits
{
    public enum COMPARISON
    {
        IGT,
        CONTROL
    }

    public enum SPLITS_COLL_TAG
    {
        SWIRL_SIZES,
        CUSTOM
    }

    public enum SPLIT_CONDITION_TAG
    {
        SIZE,
        OBJECT_TYPE,
        OBJECT_INDEX,
        POSITION
    }

    public struct Split
    {
        public string id;
        public GameTime time;
    }
}
