/*
 * Timed goal-size speedrun categories that differ from their base class only in tag, display name,
 * relevant missions, run group and extra checks. The extra validity checks call base.CheckValidity
 * first and add one condition, so a run stays valid only while both the base rules and the
 * category's own rule hold. NorthStar10m instead changes when a run counts as completed.
 */
using System;
using PMod.Guide;
using DefineEnum;
using PMod.Stats;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

namespace PMod.Category
{
    public class GuidedAnyPct : TimedGoalsizeCategory
    {
        public override CATEGORY_TAG GetCategoryTag()       { return CATEGORY_TAG.GUIDED_ANY; }

        /// <summary>
        /// Reports ANY as the stat category this one is aliased to.
        /// </summary>
        public override CATEGORY_TAG? GetAliasedStatCategory() { return CATEGORY_TAG.ANY; }

        public override string GetName(RunID runId)         { return GetBaseName(); }

        /// <summary>
        /// The route guide comes from the any% guide data, looked up per mission; the return type
        /// allows null.
        /// </summary>
        public override RouteGuideData? ActiveRouteGuide(GAMEINFO_MIS mission) { return PMod.Guide.Data.AnyPctGuides.GetRouteGuideData(mission); }

        public override String GetBaseName()
        {
            // Combines two localised strings in the form "A (B)", with the second string in
            // parentheses.
            return String.Format("{0} ({1})", PModStrings.GetLocalString("PMOD_009"), PModStrings.GetLocalString("PMOD_068"));
        }
    }

    public class AnyPctNoBoost : TimedGoalsizeCategory
    {
        public override CATEGORY_TAG GetCategoryTag()       { return CATEGORY_TAG.NO_BOOST; }

        public override RUN_GROUP_TAG? GetPrimaryRunGroup(GAMEINFO_MIS mission) { return RUN_GROUP_TAG.ANY_NO_BOOST; }

        public override String GetName(RunID runId)
        {
            return GetBaseName();
        }

        public override String GetBaseName()
        {
            return PModStrings.GetLocalString("PMOD_010");
        }

        public override Boolean CheckValidity()
        {
            // Short-circuits, so boosting is only checked once the base rules pass. Each check
            // fails while the player is boosting.
            return base.CheckValidity() && !gameplay.IsBoosting();
        }
    }

    public class AnyPctKeyboard : TimedGoalsizeCategory
    {
        /// <summary>
        /// Read once when the object is built, which happens inside CategoryHelper's static
        /// instance table.
        /// </summary>
        private readonly MyGame.InputController input = SingletonMonoBehaviour<MyGame.InputController>.Instance;

        public override CATEGORY_TAG GetCategoryTag()       { return CATEGORY_TAG.KEYBOARD; }

        public override RUN_GROUP_TAG? GetPrimaryRunGroup(GAMEINFO_MIS mission) { return RUN_GROUP_TAG.ANY_KEYBOARD; }

        public override String GetName(RunID runId)         { return GetBaseName(); }

        public override String GetBaseName()
        {
            return PModStrings.GetLocalString("PMOD_065");
        }

        public override Boolean CheckValidity()
        {
            // Only pad 0's icon type is examined, so other pads do not affect validity.
            return base.CheckValidity() && input.Pad(0).IconType == MyGame.InputStatus.IconType.Keybord;
        }
    }

    public class NorthStarAny : TimedGoalsizeCategory
    {
        public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.NORTH_STAR_ANY; }

        public override string GetName(RunID runId) { return GetBaseName(); }

        /// <summary>
        /// The base any% name plus a fixed " (5m)" suffix that is not localised.
        /// </summary>
        public override string GetBaseName() { return PModStrings.GetLocalString("PMOD_009") + " (5m)"; }

        public override GAMEINFO_MIS[] GetRelevantMissions() { return new GAMEINFO_MIS[] { GAMEINFO_MIS.NORTH_STAR }; }
    }

    public class NorthStar10m : TimedGoalsizeCategory
    {
        public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.NORTH_STAR_10M; }

        public override string GetName(RunID runId) { return GetBaseName(); }

        public override string GetBaseName() { return "10m"; }

        public override GAMEINFO_MIS[] GetRelevantMissions() { return new GAMEINFO_MIS[] { GAMEINFO_MIS.NORTH_STAR }; }

        /// <summary>
        /// If the diameter is fractional, the cast truncates toward zero. So 1000.7 cm counts as
        /// completed, while 999.9 cm and 1001.2 cm do not.
        /// </summary>
        public override bool CheckCompleted() { return (int)gameplay.CurrentDiameterCm() == 1000; }

        public override bool ReEnforceCompletion() { return true; }
    }
}
