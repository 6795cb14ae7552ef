/*
 * Provides the shared base for speedrun categories and three reusable kinds built on it.
 * AbstractCategory requires a tag, score type, name, live score and relevant missions. It supplies
 * defaults for validity, completion by the mission's game type, and the lists shown on the earth
 * screen and the pause menu. FixedObjectTypes is time-scored and needs a per-mission set of object
 * types to be attached. MinObjectTypes is count-scored and compares the last run's attached types
 * with the personal best before that run. ClearObjectCategory completes when any one of a given
 * set of types is attached.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using PMod.Console;

using PMod.Gameplay;
using PMod.Guide;
using PMod.Overworld;
using PMod.Routes;
using PMod.Save;
using PMod.Score;
using PMod.Simulation;
using PMod.Stats;
using PMod.UI;

namespace PMod.Category
{
	public abstract class AbstractCategory
	{
		/// <summary>
		/// These static references are read once, when the type is first initialized, and are not
		/// refreshed afterwards.
		/// </summary>
		protected static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		protected static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
		protected static PModOverworld overworld = SingletonMonoBehaviour<PModOverworld>.Instance;
		protected static ScoreRecorder scoreRecorder = SingletonMonoBehaviour<ScoreRecorder>.Instance;
		protected static ScoreHistorySave scoreHistorySave = SingletonMonoBehaviour<ScoreHistorySave>.Instance;
		protected static ILStatsSave ilStatsSave = SingletonMonoBehaviour<ILStatsSave>.Instance;
		protected static XmlSaveFile saveFile = SingletonMonoBehaviour<XmlSaveFile>.Instance;
		protected static ObjectLists objectLists = SingletonMonoBehaviour<ObjectLists>.Instance;
		protected static GeometryViewer geometryViewer = SingletonMonoBehaviour<GeometryViewer>.Instance;
		protected static PModConsole console = SingletonMonoBehaviour<PModConsole>.Instance;

		public abstract CATEGORY_TAG GetCategoryTag();

		public abstract SCORE_TAG GetScoreTag();

		public abstract string GetName(RunID runId);

		public abstract AbstractScore GetScore();

		public abstract DefineEnum.GAMEINFO_MIS[] GetRelevantMissions();

		protected AbstractScore PbScoreBeforeLastMission(DefineEnum.GAMEINFO_MIS mission) { return scoreRecorder.PbScoreBeforeLastMission(new RunID(mission, GetCategoryTag())); }

		public virtual CATEGORY_TAG? GetAliasedStatCategory() { return null; }

		public RunID GetRunId(DefineEnum.GAMEINFO_MIS mission)
		{
			return new RunID { mission = mission, category = GetCategoryTag() };
		}

		public virtual string GetBaseName() { return null; }

		public virtual string GetAbbrevName(DefineEnum.GAMEINFO_MIS mission) { return null; }

		/// <summary>
		/// A run stays valid only while the console is closed and no disqualifying geometry is
		/// drawn.
		/// </summary>
		public virtual bool CheckValidity()
		{
			return !console.IsActive() && !geometryViewer.IsDqableGeometryDrawn();
		}

		public virtual bool CheckCompleted()
		{
			switch (gameplay.ActiveMissionGameType())
			{
				case DefineEnum.GI_GAMETYPE.CLEAR_SIZE:
					return gameplay.CurrentDiameterCm() >= gameplay.CurrentClearDiameterCm();
				case DefineEnum.GI_GAMETYPE.THEME_OBJECTS:
					return gameplay.AttachedThemeObjectCount() >= gameplay.ThemeObjectGoal();
				case DefineEnum.GI_GAMETYPE.CLEAR_OBJECTS:
					return gameplay.AttachedClearObject();
				case DefineEnum.GI_GAMETYPE.NORTH_STAR:
					// For example, a ratingDiameter[0] of 995 gives (1000 - 995) * 10 = 50, so the
					// run completes once katamariDiameterInt[0] is at least 50. The cast to int
					// truncates before subtracting.
					return (1000 - (int)gWork.ratingDiameter[0]) * 10 <= gWork.katamariDiameterInt[0];
				default:
					// Game types not listed count as complete straight away.
					return true;
			}
		}

		/// <summary>
		/// Returns false by default; FixedObjectTypes and MinObjectTypes return true.
		/// </summary>
		public virtual bool ReEnforceCompletion() { return false; }

		public virtual Texture GetRImageMonoTexture(DefineEnum.GAMEINFO_MIS mission) { return null; }

		public virtual RUN_GROUP_TAG? GetPrimaryRunGroup(DefineEnum.GAMEINFO_MIS mission) { return null; }

		private readonly LIST_TAG[] DEFAULT_LIST_ORDER = { LIST_TAG.BEST_SCORES, LIST_TAG.RECENT_SCORES };
		public virtual IEnumerable<LIST_TAG> GetEarthListOrder(DefineEnum.GAMEINFO_MIS mission)
		{
			return DEFAULT_LIST_ORDER;
		}

		/// <summary>
		/// Both lists are fetched right away by the collection initializer. The null filter is lazy
		/// and runs when the result is enumerated.
		/// </summary>
		public virtual IEnumerable<ScrollableListData> GetEarthScrollableListData(DefineEnum.GAMEINFO_MIS mission)
		{
			RunID runId = GetRunId(mission);
			IEnumerable<ScrollableListData> listData = new List<ScrollableListData>
			{
				scoreHistorySave.GetBestScoresList(runId),
				scoreHistorySave.GetRecentScoresList(runId)
			}.Where(data => data != null);

			return listData;
		}

		public virtual IEnumerable<ScrollableListData> GetPauseMenuListData(DefineEnum.GAMEINFO_MIS mission)
		{
			IEnumerable<ScrollableListData> objectListData = new List<ScrollableListData>
			{
				objectLists.CollectedObjectListData()
			};

			return objectListData;
		}

		public virtual DefineEnum.GI_GAMETYPE? GetGameType() { return null; }

		public virtual int? GetHudCounterValue() { return null; }

		public virtual bool? OverrideCousinSpawn() { return null; }

		public virtual RouteGuideData? ActiveRouteGuide(DefineEnum.GAMEINFO_MIS mission) { return null; }

		public virtual void InitializeCategory() {}
	}

	public abstract class FixedObjectTypes : AbstractCategory
	{
		public abstract Dictionary<DefineEnum.GAMEINFO_MIS, int[]> GetMonoNameIdxLists();

		public override SCORE_TAG GetScoreTag() { return SCORE_TAG.TIME; }

		public override AbstractScore GetScore() { return gameplay.CurrentTimeScore(); }

		/// <summary>
		/// For example, with required types {a, b} and only a attached, All returns false. A
		/// mission with no entry passes once the base goal is met.
		/// </summary>
		public override bool CheckCompleted()
		{
			if (!base.CheckCompleted()) return false;

			var monoNames = GetMonoNameIdxLists();
			var mission = gameplay.ActiveMission();
			return monoNames.ContainsKey(mission) ? monoNames[mission].All(gameplay.HasObjectTypeAttached) : true;
		}

		/// <summary>
		/// Returns a texture only for URSA and TAURUS, and only when exactly one of the required
		/// indices appears in that mission's constant index list. Zero or several matches, a
		/// negative texture index, or a missing startsMover all give null.
		/// </summary>
		public override Texture GetRImageMonoTexture(DefineEnum.GAMEINFO_MIS mission)
		{
			StartsMover stars = overworld.startsMover;
			if (stars == null) return null;

			var monoNames = GetMonoNameIdxLists();
			if (!monoNames.ContainsKey(mission)) return null;
			var monoNameIdxs = monoNames[mission];

			if (mission == DefineEnum.GAMEINFO_MIS.URSA)
			{
				var intsct = PModConstants.ursaMonoNameIndices.Intersect(monoNameIdxs).ToList();
				if (intsct.Count != 1) return null;

				var texIdx = PModUtil.GetTexOogumaIndex(intsct[0]);
				return (texIdx >= 0) ? stars._uiCommon.GetTexOoguma()[texIdx] : null;
			}
			else if (mission == DefineEnum.GAMEINFO_MIS.TAURUS)
			{
				var intsct = PModConstants.taurusMonoNameIndices.Intersect(monoNameIdxs).ToList();
				if (intsct.Count != 1) return null;

				var texIdx = PModUtil.GetTexOusiIndex(intsct[0]);
				return (texIdx >= 0) ? stars._uiCommon.GetTexOusi()[texIdx] : null;
			}

			return null;
		}

		public override bool ReEnforceCompletion() { return true; }

		/// <summary>
		/// The object lists are placed ahead of the best and recent score lists.
		/// </summary>
		public override IEnumerable<ScrollableListData> GetEarthScrollableListData(DefineEnum.GAMEINFO_MIS mission)
		{
			var listData = base.GetEarthScrollableListData(mission).ToList();
			listData.InsertRange(0, GetObjectListsData(mission));
			return listData;
		}

		public override IEnumerable<ScrollableListData> GetPauseMenuListData(DefineEnum.GAMEINFO_MIS mission)
		{
			return GetObjectListsData(mission);
		}

		private List<ScrollableListData> GetObjectListsData(DefineEnum.GAMEINFO_MIS mission)
		{
			var listData = new List<ScrollableListData>();
			var runId = GetRunId(mission);
			var isLastPlayed = runId.Equals(overworld.LastPlayedRun());

			var monoNames = GetMonoNameIdxLists();
			// Returns an empty list for a mission with no required types. Both callers pass this
			// result straight on.
			if (!monoNames.ContainsKey(mission)) return listData;
			var monoNameIdxs = monoNames[mission];

			// For the last played run, the list is shown in route order. While CheckCompleted is
			// false it also shows a non-route-order list. CheckCompleted reads the live gameplay
			// state and the active mission, not the mission parameter.
			if (isLastPlayed)
			{
				listData.Add(objectLists.GetRelativeObjectListData(monoNameIdxs, routeOrder: true));
				if (!CheckCompleted()) { listData.Add(objectLists.GetRelativeObjectListData(monoNameIdxs, routeOrder: false)); }
			}
			else { listData.Add(objectLists.GetAbsoluteObjectListData(monoNameIdxs)); }

			return listData;
		}
	}

	public class MinObjectTypes : AbstractCategory
	{
		/// <summary>
		/// OrderBy sorts rows by this declaration order, so types only in the last run come first,
		/// then shared types, then types only in the saved best.
		/// </summary>
		private enum COMPARE_CASE { ONLY_LAST, ONLY_LAST_DNF, BOTH, ONLY_SAVED }

		Dictionary<COMPARE_CASE, string> listColors;

		public MinObjectTypes()
		{
			listColors = new Dictionary<COMPARE_CASE, string>
			{
				{ COMPARE_CASE.ONLY_LAST, Colors.GREEN },
				{ COMPARE_CASE.ONLY_LAST_DNF, Colors.GREY },
				{ COMPARE_CASE.BOTH, Colors.WHITE },
				{ COMPARE_CASE.ONLY_SAVED, Colors.RED }
			};
		}

		public override CATEGORY_TAG GetCategoryTag() { return CATEGORY_TAG.MIN_OBJECT_TYPES; }

		public override SCORE_TAG GetScoreTag() { return SCORE_TAG.COUNT_MIN; }

		public override string GetName(RunID runId) { return PModStrings.GetLocalString("PMOD_017"); }

		public override AbstractScore GetScore() { return gameplay.CurrentMinTypesScore(); }

		public override bool ReEnforceCompletion() { return true; }

		public override DefineEnum.GAMEINFO_MIS[] GetRelevantMissions() { return PModConstants.rtaMissions; }

		/// <summary>
		/// Returns null when the score is not a CountScore or its metadata is not a
		/// List&lt;int&gt;.
		/// </summary>
		private List<int> ParseScoreMetadata(AbstractScore score)
		{
			var typed = score as CountScore;
			return (typed == null) ? null : typed.metadata as List<int>;
		}

		public override IEnumerable<ScrollableListData> GetEarthScrollableListData(DefineEnum.GAMEINFO_MIS mission)
		{
			var savedMetadata = ParseScoreMetadata(ilStatsSave.PbScore(GetRunId(mission)));
			var unsavedMetadata = ParseScoreMetadata(PbScoreBeforeLastMission(mission));
			// With no saved best metadata this returns null, not an empty sequence.
			if (savedMetadata == null) return null;

			var listData = base.GetEarthScrollableListData(mission).ToList();
			var typesData = new ScrollableListData();
			listData.Insert(0, typesData);
			var typesStr = PModStrings.GetLocalString("PMOD_038");

			var lastPlayedRun = overworld.LastPlayedRun();
			var runState = gameplay.CurrentRunState();
			var types = gameplay.AttachedObjectTypes();
			// Falls back to listing the saved best's types when there are no attached types, no
			// best before the last run, or the last played run was another mission or category.
			if (types == null || unsavedMetadata == null || lastPlayedRun.mission != mission || lastPlayedRun.category != GetCategoryTag())
			{
				typesData.title = string.Format("{0} ({1}):", typesStr, savedMetadata.Count);
				typesData.rows = savedMetadata.Select(PModStrings.GetLocalPropUniqueName).ToArray();
				return listData;
			}

			// An unfinished run shows its current types in grey, with no comparison.
			if (!runState.completed)
			{
				var color = listColors[COMPARE_CASE.ONLY_LAST_DNF];
				var amount = PModStrings.AddColor(color, types.Count.ToString());
				typesData.title = string.Format("{0} ({1}):", typesStr, amount);
				typesData.rows = types.Select(PModStrings.GetLocalPropUniqueName).ToArray();
			}
			else
			{
				var typeToColorKey = new Dictionary<int, COMPARE_CASE>();
				foreach (var type in types) { typeToColorKey[type] = COMPARE_CASE.ONLY_LAST; }
				// For example, last run {1, 2} and earlier best {2, 3} give 1 as ONLY_LAST, 2 as
				// BOTH and 3 as ONLY_SAVED. The title then reads (2/2).
				foreach (var type in unsavedMetadata)
				{
					typeToColorKey[type] = typeToColorKey.ContainsKey(type) ? COMPARE_CASE.BOTH : COMPARE_CASE.ONLY_SAVED;
				}

				var lastAmount = PModStrings.AddColor(listColors[COMPARE_CASE.ONLY_LAST], types.Count.ToString());
				var savedAmount = PModStrings.AddColor(listColors[COMPARE_CASE.ONLY_SAVED], unsavedMetadata.Count.ToString());
				typesData.title = string.Format("{0} ({1}/{2}):", typesStr, lastAmount, savedAmount);
				typesData.rows = typeToColorKey.Keys.OrderBy(type => typeToColorKey[type])
				                               .Select(type => PModStrings.AddColor(listColors[typeToColorKey[type]], PModStrings.GetLocalPropUniqueName(type)))
											   .ToArray();
			}

			return listData;
		}

		/// <summary>
		/// Shows collected types instead of the base class's collected objects list.
		/// </summary>
		public override IEnumerable<ScrollableListData> GetPauseMenuListData(DefineEnum.GAMEINFO_MIS mission)
		{
			IEnumerable<ScrollableListData> typesListData = new List<ScrollableListData>
			{
				objectLists.CollectedTypesListData()
			};

			return typesListData;
		}

		public override DefineEnum.GI_GAMETYPE? GetGameType() { return DefineEnum.GI_GAMETYPE.THEME_OBJECTS; }

		/// <summary>
		/// The HUD counter shows the number of distinct attached types.
		/// </summary>
		public override int? GetHudCounterValue() { return gameplay.AttachedObjectTypeCount(); }
	}

	public abstract class ClearObjectCategory : AbstractCategory
	{
		protected CATEGORY_TAG categoryTag;
		protected string nameStringID;
		protected int[] clearMonoNameIdx;
		protected DefineEnum.GAMEINFO_MIS[] relevantMissions;

		public ClearObjectCategory(CATEGORY_TAG categoryTag, string nameStringID, int[] clearMonoNameIdx, DefineEnum.GAMEINFO_MIS[] relevantMissions)
		{
			this.categoryTag = categoryTag;
			this.nameStringID = nameStringID;
			this.clearMonoNameIdx = clearMonoNameIdx;
			this.relevantMissions = relevantMissions;
		}

		/// <summary>
		/// This skips the base game-type check. An empty index array makes Any false, so the
		/// category never completes.
		/// </summary>
		public override bool CheckCompleted()
		{
			return clearMonoNameIdx.Any(gameplay.HasObjectTypeAttached);
		}

		public override CATEGORY_TAG GetCategoryTag() { return categoryTag; }

		public override string GetName(RunID runId) { return PModStrings.GetLocalString(nameStringID); }

		public override DefineEnum.GAMEINFO_MIS[] GetRelevantMissions() { return relevantMissions; }
	}
}
