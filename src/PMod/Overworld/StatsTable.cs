/*
 * Builds the overworld stats table for one run group at a time: a scrollable body of per-run rows
 * and a fixed three-row crust holding a header, the group totals and overall totals. The
 * constructor adopts the last played run's group, builds both tables, replaces guide texts with a
 * group label and an overall-stats hint, then fills all cells; HijackControlUI must come before
 * SyncText because SyncText writes the label's text. SyncText rebuilds every cell from saved IL
 * stats and score history. Time-scored groups get an extra column with the 25th best unique exact
 * time; other groups get a blank, zero-width sixth column instead. AdvanceCategory steps through
 * groups, and SetVisbility destroys or recreates the cloned labels.
 */
using PMod.Score;
using PMod.Save;
using PMod.Stats;
using PMod.UI;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMod.Overworld
{
	class StatsTable
	{
		public const MyGame.InputStatus.KeyMap ADVANCE_RUN_GROUP = MyGame.InputStatus.KeyMap.Y;
		public const MyGame.InputStatus.KeyMap TOGGLE_OVERALL_STATS = MyGame.InputStatus.KeyMap.Back;

		/// <summary>
		/// KATAGAMI_INDEX 24 selects the 25th best unique exact time, for each run and in the group
		/// sum.
		/// </summary>
		private const int KATAGAMI_INDEX = 24; // 0-indexed
		private const string MISSING = "--";

		private UIOujiStar uiOujiStar;
		private GameObject categoryUi;
		private ScrollableTextTable statsTable;
		private Text categoryText;
		private GameObject overallStatsHint;
		private Text overallStatsHintText;
		private TextTable crustTable;

		PModOverworld overworld = PModOverworld.Instance;
		UIHelper ui = UIHelper.Instance;
		ILStatsSave ilStatsSave = ILStatsSave.Instance;
		ScoreHistorySave scoreHistorySave = ScoreHistorySave.Instance;

		/// <summary>
		/// Relative column weights, multiplied by baseColWidth in InitTable. The katagami weights
		/// sum to 8.2 of the 8.2666667 divisor, about 99% of the boundary width; the no-katagami
		/// set sums to 6.7, with a zero last column so the blank padding cell takes no space.
		/// </summary>
		private readonly float[] COL_WIDTHS_NO_KATAGAMI = new float[]{ 1.3f, 1.6f, 1.6f, 1.2f, 1.0f, 0f    };
		private readonly float[] COL_WIDTHS_KATAGAMI    = new float[]{ 1.3f, 1.5f, 1.6f, 1.6f, 1.2f, 1.0f };

		/// <summary>
		/// Starts at ANY and keeps it when no last played run can be matched to a single listed
		/// group.
		/// </summary>
		private RUN_GROUP_TAG activeRunGroup = RUN_GROUP_TAG.ANY;
		/// <summary>
		/// Order used by AdvanceCategory when stepping to the next group.
		/// </summary>
		private readonly List<RUN_GROUP_TAG> RUN_GROUP_ORDER = new List<RUN_GROUP_TAG>() {
			RUN_GROUP_TAG.ANY,
			RUN_GROUP_TAG.ANY_NO_BOOST,
			RUN_GROUP_TAG.ANY_KEYBOARD,
			RUN_GROUP_TAG.RBA,
			RUN_GROUP_TAG.ANY_HIDDEN,
			RUN_GROUP_TAG.ANY_POV,
		};

		public StatsTable(UIOujiStar uiOujiStar)
		{
			this.uiOujiStar = uiOujiStar;

			SetLastPlayedRunGroup();
			InitTable();
			HijackControlUI();
			SyncText();
		}

		public void SetLastPlayedRunGroup()
		{
			var lastRun = overworld.LastPlayedRun();
			if (lastRun == null)	// can apparently happen at very first launch
				return;

			var standardGroups = RunGroupHelper.GetContainingGroups(lastRun).ToList();
			// Adopted only when the run belongs to exactly one group and that group is listed; a
			// run in several groups or an unlisted one keeps the current group.
			if (standardGroups.Count == 1 && RUN_GROUP_ORDER.Contains(standardGroups[0]))
			{
				this.activeRunGroup = standardGroups[0];
			}
		}

		public void InitTable()
		{
			UIRect boundaries = ui.GetOverworldBoundaryRect();
			// One body row is boundary height / 21.62444, e.g. a height of 1000 gives about 46.24
			// per row across 12 body rows.
			float baseRowHeight = (boundaries.topRight.y - boundaries.bottomLeft.y) / 21.62444f;
			float[] heights = new float[]{1f,
				                      1f,
				                      1f,
				                      1f,
				                      1f,
				                      1f,
				                      1f,
				                      1f,
				                      1f,
				                      1f,
				                      1f,
				                      1f,}.Select(h => h * baseRowHeight).ToArray();

			// Crust rows are 13.3, 2 and 1 base rows tall, 16.3 in total.
			float[] crustHeights = new float[]{13.3f,
				                           2f,
				                           1f,
				                          }.Select(h => h * baseRowHeight).ToArray();

			float baseColWidth = (boundaries.topRight.x - boundaries.bottomLeft.x) / 8.2666667f;
			// Scaling happens in place on the shared arrays, and SyncText later hands the same
			// arrays to SetColumnWidths, so both the katagami and no-katagami widths stay scaled.
			float[] widths = COL_WIDTHS_KATAGAMI;
			// Both weight arrays have six entries, so one loop scales both. A second InitTable
			// call on the same instance would multiply them again.
			for (int i = 0; i < widths.Length; i++)
			{
				widths[i] *= baseColWidth;
				COL_WIDTHS_NO_KATAGAMI[i] *= baseColWidth;
			}

			// One text template is passed to both tables.
			Text text = ui.CreateOverworldText();
			text.alignment = TextAnchor.LowerRight;
			text.fontSize = 30;

			statsTable = new ScrollableTextTable(ui.GetOverworldPosition(0.35f, 0.85f),
				                                 text,
				                                 12,
				                                 6,
				                                 heights,
				                                 widths,
				                                 true);
			// Limits fast scrolling to one step every 0.05 seconds.
			statsTable.SetFastScrollCooldown(TimeSpan.FromSeconds(0.05));
			// The crust shares the body's widths array, so its columns line up with the body's.
			crustTable = new TextTable(ui.GetOverworldPosition(0.35f, 0.9f),
				                       text,
				                       3,
				                       6,
				                       crustHeights,
				                       widths);
		}

		public void SyncText()
		{
			RunGroup runGroup = RunGroupHelper.GetInstance(activeRunGroup);
			IEnumerable<RunID> groupRuns = runGroup.Runs();

			categoryText.text = runGroup.GroupTitle();
			// Only TIME-scored groups get the katagami column, and this flag picks both the widths
			// and the cell layout so they stay in step.
			bool includeKatagami = runGroup.ScoreTag() == SCORE_TAG.TIME;
			float[] widths = includeKatagami ? this.COL_WIDTHS_KATAGAMI : this.COL_WIDTHS_NO_KATAGAMI;

			statsTable.SetColumnWidths(widths);
			statsTable.SetEntryValues(TableValues(includeKatagami).ToArray());

			crustTable.SetColumnWidths(widths);
			crustTable.SetEntryValues(CrustValues(includeKatagami, groupRuns).ToArray());
		}

		private IEnumerable<string> TableValues(bool includeKatagami)
		{
			List<string> cellValues = new List<string>();
			RunGroup runGroup = RunGroupHelper.GetInstance(activeRunGroup);

			IEnumerable<RunID> runIds = runGroup.Runs();
			// Each run adds exactly six cells, in order title, PB, katagami if shown, playtime,
			// completions, attempts, and a blank when katagami is not shown; this keeps every row
			// aligned to the six columns.
			foreach (RunID runId in runIds)
			{
				cellValues.Add(runGroup.RunTitle(runId));

				ILStat ilStat = ilStatsSave.FindILStat(runId);
				if (ilStat != null)
				{
					// A stat without a PB shows "--" in the PB cell.
					string pb = ilStat.HasPB() ? ilStat.pbScore.ToPrimaryString() : MISSING;
					cellValues.Add(pb);

					if (includeKatagami)
					{
						var katagami = scoreHistorySave.GetNthBestUniqueScore(runId, SCORE_BUCKET_TAG.TIME_EXACT, KATAGAMI_INDEX);
						var katagamiString = katagami != null ? katagami.ToPrimaryString() : MISSING;
						cellValues.Add(katagamiString);
					}

					cellValues.Add(ilStat.PlaytimeString());
					cellValues.Add(ilStat.completions.ToString());
					cellValues.Add(ilStat.attempts.ToString());
					if (!includeKatagami)
					{
						cellValues.Add("");
					}
				}
				else
				{
					// A run with no saved stat still fills six cells, with "--" for scores and
					// playtime and "0" for completions and attempts.
					cellValues.Add(MISSING);
					if (includeKatagami)
					{
						cellValues.Add(MISSING);
					}
					cellValues.Add(MISSING);
					cellValues.Add("0");
					cellValues.Add("0");
					if (!includeKatagami)
					{
						cellValues.Add("");
					}
				}
			}

			return cellValues;
		}

		private IEnumerable<string> CrustValues(bool includeKatagami, IEnumerable<RunID> groupRuns)
		{
			// Three rows of six cells, 18 in all, in the same order as the crust heights: header,
			// group totals, overall totals.
			return HeaderRowValues(includeKatagami)
				.Concat(CategoryTotalValues(includeKatagami, groupRuns))
				.Concat(OverallTotalValues(includeKatagami));
		}

		private IEnumerable<string> HeaderRowValues(bool includeKatagami)
		{
			List<string> cellValues = new List<string>();

			// Blank first cell above the run titles column.
			cellValues.Add("");
			cellValues.Add(PModStrings.GetLocalString("PMOD_045"));
			if (includeKatagami)
			{
				cellValues.Add(PModStrings.GetLocalString("PMOD_064"));
			}
			cellValues.Add(PModStrings.GetLocalString("PMOD_004"));
			cellValues.Add(PModStrings.GetLocalString("PMOD_002"));
			cellValues.Add(PModStrings.GetLocalString("PMOD_003"));
			if (!includeKatagami)
			{
				cellValues.Add("");
			}

			return cellValues;
		}

		private IEnumerable<string> CategoryTotalValues(bool includeKatagami, IEnumerable<RunID> runIds)
		{
			List<string> cellValues = new List<string>();

			// The katagami sum is read even when the column is hidden; it is then left unused.
			var katagamiSum = scoreHistorySave.GetSumOfNthBestUniqueScores(runIds, SCORE_BUCKET_TAG.TIME_EXACT, KATAGAMI_INDEX);
			string katagamiSumString = katagamiSum != null ? katagamiSum.ToPrimaryString() : MISSING;

			ILStatTotals statTotals = ilStatsSave.RunGroupStatTotals(activeRunGroup);
			cellValues.Add(PModStrings.GetLocalString("PMOD_066"));
			// Falls back to "--" when the save has no sum-of-ILs string for the group.
			cellValues.Add(ilStatsSave.SumOfILsScoreString(activeRunGroup) ?? MISSING);
			if (includeKatagami)
			{
				cellValues.Add(katagamiSumString);
			}
			cellValues.Add(PModStrings.ConvertFramesToPlaytimeString(statTotals.playtimeFrames));
			cellValues.Add(statTotals.completions.ToString());
			cellValues.Add(statTotals.attempts.ToString());
			if (!includeKatagami)
			{
				cellValues.Add("");
			}

			return cellValues;
		}

		private List<string> OverallTotalValues(bool includeKatagami)
		{
			List<string> cellValues = new List<string>();

			ILStatTotals statTotals = ilStatsSave.OverallStatTotals();
			cellValues.Add(PModStrings.GetLocalString("PMOD_055"));
			// The overall row leaves the PB and katagami cells blank because only playtime,
			// completions and attempts are totaled across groups.
			cellValues.Add("");
			if (includeKatagami)
			{
				cellValues.Add("");
			}
			cellValues.Add(PModStrings.ConvertFramesToPlaytimeString(statTotals.playtimeFrames));
			cellValues.Add(statTotals.completions.ToString());
			cellValues.Add(statTotals.attempts.ToString());
			if (!includeKatagami)
			{
				cellValues.Add("");
			}

			return cellValues;
		}

		private void SetupCategoryUi(GameObject okButtonObj)
		{
			Transform parent = okButtonObj.transform;

			// The group label is a clone of the OK guide text under the same parent, forced active
			// with its localizer off, so the text set below is shown.
			categoryUi = UnityEngine.Object.Instantiate(parent.gameObject, parent.parent);
			categoryUi.SetActive(true);
			categoryUi.GetComponent<UITextLocalizer>().SetEnabled(false);
			categoryUi.transform.position = ui.GetOverworldPosition(0.26f, 0.97f);
			categoryText = categoryUi.GetComponent<Text>();
			// Integer math: font size 30 becomes 50, and 31 becomes 51 (155 / 3 truncated).
			categoryText.fontSize = categoryText.fontSize * 5 / 3;
			categoryText.text = RunGroupHelper.GetInstance(activeRunGroup).GroupTitle();

			KeyImageCheck ki = categoryUi.GetComponentInChildren<KeyImageCheck>();
			ki.iconKeyType = ADVANCE_RUN_GROUP;
		}

		private void SetupOverallStatsHintUi(GameObject okButtonObj)
		{
			Transform parent = okButtonObj.transform;

			Vector3 hintPos = ui.GetOverworldPosition(0.45f, 0.1f);
			// The hint keeps the OK button's height on screen and takes x and z from the overworld
			// position.
			Vector3 pos = new Vector3(hintPos.x, okButtonObj.transform.position.y, hintPos.z);

			overallStatsHint = UnityEngine.Object.Instantiate(parent.gameObject, parent.parent);
			overallStatsHint.SetActive(true);
			overallStatsHint.GetComponent<UITextLocalizer>().SetEnabled(false);
			overallStatsHint.transform.position = pos;
			overallStatsHintText = overallStatsHint.GetComponent<Text>();
			overallStatsHintText.text = PModStrings.GetLocalString("PMOD_079");

			KeyImageCheck ki = overallStatsHint.GetComponentInChildren<KeyImageCheck>();
			ki.iconKeyType = TOGGLE_OVERALL_STATS;
		}

		public void HijackControlUI()
		{
			// Only categoryUi is checked, so once the label exists, repeated calls do not clone
			// the guides again.
			if (categoryUi != null)
			{
				return;
			}

			// Children are matched by name: Text_Ok is cloned as the group label and then hidden,
			// Text_Choice is hidden, and Text_Back2 is cloned as the overall-stats hint with the
			// original left as it is.
			foreach (Transform child in uiOujiStar._go_guide_yesNoCancel.transform)
			{
				if (child.gameObject.name == "Text_Ok")
				{
					SetupCategoryUi(child.gameObject);
					child.gameObject.SetActive(false);
				}
				else if (child.gameObject.name == "Text_Choice")
				{
					child.gameObject.SetActive(false);
				}
				else if (child.gameObject.name == "Text_Back2")
				{
					SetupOverallStatsHintUi(child.gameObject);
				}
			}
		}

		public void SetVisbility(bool visibility)
		{
			statsTable.SetVisibility(visibility);
			crustTable.SetVisibility(visibility);
			if (visibility)
			{
				HijackControlUI();
			}
			else
			{
				// Hiding destroys both clones and nulls the fields, so the next SetVisbility(true)
				// passes the guard in HijackControlUI and builds them again.
				UnityEngine.Object.DestroyImmediate(categoryUi);
				categoryUi = null;
				UnityEngine.Object.DestroyImmediate(overallStatsHint);
				overallStatsHint = null;
			}
		}

		public void AdvanceCategory()
		{
			// Steps to the group after the active one in RUN_GROUP_ORDER as given by
			// CircularNextIndex, then refills all cells for it.
			int nextIndex = PModUtil.CircularNextIndex(RUN_GROUP_ORDER, activeRunGroup);
			this.activeRunGroup = RUN_GROUP_ORDER[nextIndex];
			PModAudio.PlaySFX(SOUND.SELECT_MISSION_HOVER);
			SyncText();
		}

		public void Scroll(float rsY)
		{
			// Right-stick Y is handed to the body table; the crust never scrolls.
			statsTable.StickScroll(rsY);
		}
	}
}
