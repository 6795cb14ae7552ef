using System.Linq;
using DefineEnum;
using PMod.Score;

namespace PMod.Category
{
    /// <summary>
    /// The biggest katamari by the end of the mission.
    /// </summary>
    public class MaxSize : AbstractCategory
    {
        public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.MAX_SIZE; }

        public override SCORE_TAG GetScoreTag() { return SCORE_TAG.SIZE; }

        public override string GetName(RunID runId) { return PModStrings.GetLocalString("PMOD_015"); }

        public override AbstractScore GetScore() { return gameplay.CurrentSizeScore(); }

        public override GAMEINFO_MIS[] GetRelevantMissions() { return PModConstants.rtaMissions; }
    }

    /// <summary>
    /// The most objects rolled up by the end of the mission.
    /// </summary>
    public class MaxObjects : AbstractCategory
    {
        public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.MAX_OBJECTS; }

        public override SCORE_TAG GetScoreTag() { return SCORE_TAG.COUNT_MAX; }

        public override string GetName(RunID runId) { return PModStrings.GetLocalString("PMOD_016"); }

        public override AbstractScore GetScore() { return gameplay.CurrentMaxObjectsScore(); }

        public override GAMEINFO_MIS[] GetRelevantMissions() { return PModConstants.rtaMissions; }
    }

    /// <summary>
    /// The theme missions timed to their goal count of theme objects ("Any% (goal)").
    /// </summary>
    public class ThemeObjectsGoal : TimedGoalsizeCategory
    {
        public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.THEME_OBJECTS_GOAL; }

        public override string GetName(RunID runId)
        {
            return string.Format(PModStrings.GetLocalString("PMOD_039"), PModConstants.themeObjectGoals[runId.mission]);
        }

        public override GAMEINFO_MIS[] GetRelevantMissions() { return PModConstants.themeObjectGoals.Keys.ToArray(); }

        public override GI_GAMETYPE? GetGameType() { return GI_GAMETYPE.THEME_OBJECTS; }

        public override int? GetHudCounterValue() { return gameplay.AttachedThemeObjectCount(); }
    }

    /// <summary>
    /// The theme missions timed to every theme object of the mission ("100% (count)").
    /// </summary>
    public class ThemeObjectsAll : TimedGoalsizeCategory
    {
        public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.THEME_OBJECTS_ALL; }

        public override string GetName(RunID runId)
        {
            return string.Format(PModStrings.GetLocalString("PMOD_040"), GlobalManager.GetConstellationMaximum(runId.mission));
        }

        public override GAMEINFO_MIS[] GetRelevantMissions() { return PModConstants.themeObjectGoals.Keys.ToArray(); }

        public override bool CheckCompleted()
        {
            return gameplay.AttachedThemeObjectCount() >= GlobalManager.GetConstellationMaximum(gameplay.ActiveMission());
        }

        public override bool ReEnforceCompletion() { return true; }

        public override GI_GAMETYPE? GetGameType() { return GI_GAMETYPE.THEME_OBJECTS; }

        public override int? GetHudCounterValue() { return gameplay.AttachedThemeObjectCount(); }
    }

    /// <summary>
    /// Every mission of the game, eternal ones included, each to its goal.
    /// </summary>
    public class AllCountries : TimedGoalsizeCategory
    {
        public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.ALL_COUNTRIES; }

        public override string GetName(RunID runId) { return "All Countries"; }

        public override GAMEINFO_MIS[] GetRelevantMissions()
        {
            return PModConstants.rtaMissions.Concat(new[] { GAMEINFO_MIS.ETERNAL1, GAMEINFO_MIS.ETERNAL2, GAMEINFO_MIS.ETERNAL3 }).ToArray();
        }
    }

    /// <summary>
    /// Practice without end on the RTA missions: never disqualified, the practice tools allowed.
    /// </summary>
    public class EndlessAnyPct : TimedGoalsizeCategory
    {
        public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.ENDLESS; }

        public override string GetName(RunID runId) { return PModStrings.GetLocalString("PMOD_061"); }
    }

    /// <summary>
    /// Endless practice on the missions outside the RTA set.
    /// </summary>
    public class EndlessOther : TimedGoalsizeCategory
    {
        public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.ENDLESS_OTHER; }

        public override string GetName(RunID runId) { return PModStrings.GetLocalString("PMOD_061"); }

        public override GAMEINFO_MIS[] GetRelevantMissions()
        {
            return new[] { GAMEINFO_MIS.ETERNAL1, GAMEINFO_MIS.ETERNAL2, GAMEINFO_MIS.ETERNAL3, GAMEINFO_MIS.TUTORIAL };
        }
    }
}
