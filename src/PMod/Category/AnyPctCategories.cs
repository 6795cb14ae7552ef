using System;
using DefineEnum;
using PMod.Score;
using PMod.Stats;

namespace PMod.Category
{
    /// <summary>
    /// A category timed to the mission's own goal: the run is complete when the goal is reached,
    /// scored by its time, over the RTA missions unless a subclass says otherwise.
    /// </summary>
    public abstract class TimedGoalsizeCategory : AbstractCategory
    {
        public override SCORE_TAG GetScoreTag() { return SCORE_TAG.TIME; }

        public override AbstractScore GetScore() { return gameplay.CurrentTimeScore(); }

        public override GAMEINFO_MIS[] GetRelevantMissions() { return PModConstants.rtaMissions; }
    }

    public class AnyPct : TimedGoalsizeCategory
    {
        public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.ANY; }

        public override RUN_GROUP_TAG? GetPrimaryRunGroup(GAMEINFO_MIS mission) { return RUN_GROUP_TAG.ANY; }

        public override string GetName(RunID runId) { return GetBaseName(); }

        public override String GetBaseName() { return PModStrings.GetLocalString("PMOD_009"); }
    }

    /// <summary>
    /// Any% with the objects not yet rolled up hidden.
    /// </summary>
    public class AnyPctHidden : TimedGoalsizeCategory
    {
        public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.ANY_HIDDEN; }

        public override RUN_GROUP_TAG? GetPrimaryRunGroup(GAMEINFO_MIS mission) { return RUN_GROUP_TAG.ANY_HIDDEN; }

        public override string GetName(RunID runId) { return GetBaseName(); }

        public override String GetBaseName() { return PModStrings.GetLocalString("PMOD_074"); }

        public override void InitializeCategory() { gameplay.SetUnattachedPropsHidden(true); }
    }

    /// <summary>
    /// Any% seen from the prince's eyes.
    /// </summary>
    public class AnyPctPov : TimedGoalsizeCategory
    {
        public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.ANY_POV; }

        public override RUN_GROUP_TAG? GetPrimaryRunGroup(GAMEINFO_MIS mission) { return RUN_GROUP_TAG.ANY_POV; }

        public override string GetName(RunID runId) { return GetBaseName(); }

        public override String GetBaseName() { return PModStrings.GetLocalString("PMOD_075"); }

        public override void InitializeCategory() { gameplay.SetPrincePov(true); }
    }
}
