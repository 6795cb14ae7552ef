/*
 * Defines the run categories tied to the 1438 and RBA routes and holds one shared instance of each
 * in two static classes. Generic1438Category looks up its Route once, in its constructor, and
 * hands the route's per-mission object-type lists to FixedObjectTypes, which checks completion and
 * builds the object lists from them. When the run is the one that unlocks a mission's eternal
 * version, the name gets an extra size label and completion also needs the eternal unlock size.
 * The other three classes reuse existing bases and only change tags, names, missions or the
 * completion test.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using PMod.Console;

using PMod.Gameplay;
using PMod.Routes;
using PMod.Save;
using PMod.Score;
using PMod.Simulation;
using PMod.Stats;

namespace PMod.Category
{
	public class Generic1438Category : FixedObjectTypes
	{
		private ROUTE_TAG routeTag;
		private Route route;
		private CATEGORY_TAG category;
		private string name;
		private RUN run;
		/// <summary>
		/// Instance field initializers run before the constructor body, so this singleton is
		/// already set when the constructor calls GetRoute.
		/// </summary>
		private RouteLoader routeLoader = SingletonMonoBehaviour<RouteLoader>.Instance;

		public Generic1438Category(ROUTE_TAG routeTag, CATEGORY_TAG category, string name, RUN run)
		{
			this.routeTag = routeTag;
			this.route = routeLoader.GetRoute(routeTag);

			this.category = category;
			this.name = name;
			this.run = run;
		}

		/// <summary>
		/// Only RBA routes map to a run group; every 1438 category returns null here.
		/// </summary>
		public override RUN_GROUP_TAG? GetPrimaryRunGroup(DefineEnum.GAMEINFO_MIS mission)
		{
			switch (routeTag)
			{
				case ROUTE_TAG.RBA: return RUN_GROUP_TAG.RBA;
			}

			return null;
		}

		public override CATEGORY_TAG GetCategoryTag() { return category; }

		public override string GetName(RunID runId)
		{
			DefineEnum.GAMEINFO_MIS mission = runId.mission;
			string eternalSize, result;
			// Replace changes every ")" in the stored name. For example, "Foo (Bar)" with size
			// label S becomes "Foo (Bar/S)".
			if (!NeedsEternalSize(mission)) result = name;
			else
			{
				eternalSize = PModStrings.GetLocalString("UI_ERT_003");
				result = name.Replace(")", string.Format("/{0})", eternalSize));
			}
			return result;
		}

		public override string GetAbbrevName(DefineEnum.GAMEINFO_MIS mission)
		{
			switch (run)
			{
				case RUN.RUN_KINTARO:   return PModStrings.GetLocalPropName(472) + " (RBA)";
				case RUN.RUN_HOLY:      return PModStrings.GetLocalPropName(490) + " (RBA)";
				case RUN.RUN_UMBRELLA:  return PModStrings.GetLocalPropName(882) + " (RBA)";
				// On an eternal mission the first-run abbreviation drops the " (R1)" suffix. Runs
				// not listed in this switch return null.
				case RUN.RUN_1:         return PModUtil.IsEternal(mission) ? PModStrings.GetLocalMissionName(mission) : PModStrings.GetLocalMissionName(mission) + " (R1)";;
				case RUN.RUN_2:         return PModStrings.GetLocalMissionName(mission) + " (R2)";
			}
			return null;
		}

		protected bool NeedsEternalSize(DefineEnum.GAMEINFO_MIS mission)
		{
			// The && stops early, so runsUnlockingEternal is only read for missions that have an
			// eternal version.
			return PModUtil.HasEternalVersion(mission) && run == route.runsUnlockingEternal[mission];
		}

		public override bool CheckCompleted()
		{
			if (!base.CheckCompleted()) return false;
			// The base check runs first: the game-type goal and all required types. After that,
			// the extra size goal applies only when this run unlocks the active mission's eternal
			// version.
			return !NeedsEternalSize(overworld.ActiveMission()) || gameplay.ReachedEternalUnlockSize();
		}

		/// <summary>
		/// The route supplies, for each mission, the object-type indices this run must attach.
		/// Missions missing from the dictionary have no type requirement.
		/// </summary>
		public override Dictionary<DefineEnum.GAMEINFO_MIS, int[]> GetMonoNameIdxLists()
		{
			return route.GetRunRoute(run);
		}

		public override DefineEnum.GAMEINFO_MIS[] GetRelevantMissions()
		{
			return route.GetRunRoute(run).Keys.ToArray();
		}

		public override bool? OverrideCousinSpawn()
		{
			// An eternal active mission forces true whatever the run. Runs not listed below return
			// null, the same as the base default.
			if (PModUtil.IsEternal(overworld.ActiveMission())) return true;
			switch (run)
			{
				case RUN.RUN_1: return false;
				case RUN.RUN_2: return true;
				case RUN.RUN_KINTARO: return true;
				case RUN.RUN_HOLY: return true;
			}
			return null;
		}
	}

	public class Eternal2Ring : AbstractCategory
	{
		static DefineEnum.GAMEINFO_MIS[] eternal2 = new DefineEnum.GAMEINFO_MIS[] { DefineEnum.GAMEINFO_MIS.ETERNAL2 };
		static int[] ringMonoNameIndices = { 50, 51, 52, 53 };

		public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.ETERNAL2_RING; }

		public override string GetName(RunID runId) { return PModStrings.GetLocalString("PMOD_041"); }

		public override DefineEnum.GAMEINFO_MIS[] GetRelevantMissions() { return eternal2; }

		public override AbstractScore GetScore() { return gameplay.CurrentTimeScore(); }

		public override SCORE_TAG GetScoreTag() { return SCORE_TAG.TIME; }

		/// <summary>
		/// This does not call the base check, so the mission's game-type goal is ignored. The run
		/// counts as complete as soon as any one of the four listed types is attached.
		/// </summary>
		public override bool CheckCompleted()
		{
			return ringMonoNameIndices.Any(gameplay.HasObjectTypeAttached);
		}
	}

	public class RbaAnyPct : TimedGoalsizeCategory
	{
		public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.RBA_ANY; }

		public override CATEGORY_TAG? GetAliasedStatCategory() { return CATEGORY_TAG.ANY; }

		public override RUN_GROUP_TAG? GetPrimaryRunGroup(DefineEnum.GAMEINFO_MIS mission) { return RUN_GROUP_TAG.RBA; }

		/// <summary>
		/// A new array is built on each call.
		/// </summary>
		public override DefineEnum.GAMEINFO_MIS[] GetRelevantMissions()
		{
			return new DefineEnum.GAMEINFO_MIS[] { DefineEnum.GAMEINFO_MIS.MAS3, DefineEnum.GAMEINFO_MIS.MAS5 };
		}

		public override string GetAbbrevName(DefineEnum.GAMEINFO_MIS mission)
		{
			return PModStrings.GetLocalMissionName(mission) + " (R1)";
		}

		/// <summary>
		/// The runId is ignored, so every mission shares one name.
		/// </summary>
		public override string GetName(RunID runId)
		{
			return GetBaseName();
		}

		public override string GetBaseName()
		{
			string anyStr = PModStrings.GetLocalString("PMOD_009");
			string rbaStr = PModStrings.GetLocalString("PMOD_067");

			return string.Format("{0} ({1})", anyStr, rbaStr);
		}
	}

	public class RbaNorthStarAny : NorthStarAny
	{
		public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.RBA_NORTH_STAR_ANY; }

		public override CATEGORY_TAG? GetAliasedStatCategory() { return CATEGORY_TAG.NORTH_STAR_ANY; }

		public override RUN_GROUP_TAG? GetPrimaryRunGroup(DefineEnum.GAMEINFO_MIS mission) { return RUN_GROUP_TAG.RBA; }

		public override string GetAbbrevName(DefineEnum.GAMEINFO_MIS mission)
		{
			return PModStrings.GetLocalMissionName(mission) + " (R1)";
		}

		public override string GetName(RunID runId)
		{
			return GetBaseName();
		}

		public override string GetBaseName()
		{
			string anyStr = PModStrings.GetLocalString("PMOD_009");
			string rbaStr = PModStrings.GetLocalString("PMOD_067");

			return string.Format("{0} ({1})", anyStr, rbaStr);
		}
	}

	/// <summary>
	/// These fields are built the first time the class is touched. Their names are localized then
	/// and stored, and each Generic1438Category reads RouteLoader and resolves its route at that
	/// same moment.
	/// </summary>
	public static class _1438Categories
	{
		public static AbstractCategory eternal2Ring = new Eternal2Ring();

		// 1438

		public static AbstractCategory firstRun =
			new Generic1438Category(ROUTE_TAG._1438, CATEGORY_TAG._1438_FIRST_RUN, PModStrings.GetLocalString("PMOD_018"), RUN.RUN_1);

		public static AbstractCategory secondRun =
			new Generic1438Category(ROUTE_TAG._1438, CATEGORY_TAG._1438_SECOND_RUN, PModStrings.GetLocalString("PMOD_019"), RUN.RUN_2);

		public static AbstractCategory ursaKintaro =
			new Generic1438Category(ROUTE_TAG._1438, CATEGORY_TAG._1438_URSA_KINTARO, PModStrings.GetLocalPropName(472) + " (1438)", RUN.RUN_KINTARO);

		public static AbstractCategory taurusHoly =
			new Generic1438Category(ROUTE_TAG._1438, CATEGORY_TAG._1438_TAURUS_HOLY, PModStrings.GetLocalPropName(490) + " (1438)", RUN.RUN_HOLY);
	}

	public static class RbaCategories
	{
		public static AbstractCategory firstRunAny = new RbaAnyPct();

		public static AbstractCategory northStarAny = new RbaNorthStarAny();

		// RBA

		public static AbstractCategory firstRun =
			new Generic1438Category(ROUTE_TAG.RBA, CATEGORY_TAG.RBA_FIRST_RUN, PModStrings.GetLocalString("PMOD_020"), RUN.RUN_1);

		public static AbstractCategory secondRun =
			new Generic1438Category(ROUTE_TAG.RBA, CATEGORY_TAG.RBA_SECOND_RUN, PModStrings.GetLocalString("PMOD_021"), RUN.RUN_2);

		public static AbstractCategory ursaKintaro =
			new Generic1438Category(ROUTE_TAG.RBA, CATEGORY_TAG.RBA_URSA_KINTARO, PModStrings.GetLocalPropName(472) + " (RBA)", RUN.RUN_KINTARO);

		public static AbstractCategory taurusHoly =
			new Generic1438Category(ROUTE_TAG.RBA, CATEGORY_TAG.RBA_TAURUS_HOLY, PModStrings.GetLocalPropName(490) + " (RBA)", RUN.RUN_HOLY);

		public static AbstractCategory taurusUmbrella =
			new Generic1438Category(ROUTE_TAG.RBA, CATEGORY_TAG.RBA_TAURUS_UMBRELLA, PModStrings.GetLocalPropName(882) + " (RBA)", RUN.RUN_UMBRELLA);
	}
}
