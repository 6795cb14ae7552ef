using System.Collections.Generic;
using System.Linq;
using PMod.Category;
using PMod.Gameplay;
using PMod.Score;
using PMod.Stats;
using UnityEngine;

namespace PMod.Save
{
	public class ILStatsSaveData
	{
		public List<ILStat> ilStats = new List<ILStat>();
	}

	public class ILStatsSave : SingletonMonoBehaviour<ILStatsSave>, LegacySaveSectionManager
	{
		readonly XmlSaveFile saveFile = SingletonMonoBehaviour<XmlSaveFile>.Instance;
		readonly LegacySaveFile legacySave = SingletonMonoBehaviour<LegacySaveFile>.Instance;

		/// <summary>
		/// Holds the sum-of-ILs text from before the latest recorded attempt, for showing old
		/// against new.
		/// </summary>
		private string oldSumOfILs = "";
		private RUN_GROUP_TAG? oldRunGroup;

		/// <summary>
		/// Replaces the stat with a matching id, or appends if none matches.
		/// </summary>
		void WriteILStatToSave(ILStat stat)
		{
			var ilStats = saveFile.saveData.pbs.ilStats;
			for (var i = 0; i < ilStats.Count; i++)
			{
				if (ilStats[i].id.Equals(stat.id))
				{
					ilStats[i] = stat;
					return;
				}
			}
			ilStats.Add(stat);
		}

		public ILStat FindILStatOrNew(RunID id)
		{
			//	make sure not speedrun runs
			id = id.StatsId();
			// Stats are keyed by StatsId, so run variants that map to the same stats id share one
			// record.
			var stat = FindILStat(id) ?? ILStat.New(id);
			return stat;
		}

		public ILStat FindILStat(RunID id)
		{
			id = id.StatsId();
			var ilStats = saveFile.saveData.pbs.ilStats;
			var index = ilStats.FindIndex(stat => stat.id.Equals(id));
			ILStat foundStat = index >= 0 ? ilStats[index] : null;
			return foundStat;
		}

		public AbstractScore PbScore(RunID runId)
		{
			return FindILStat(runId)?.pbScore;
		}

		public int AttemptCount(RunID id)
		{
			var stat = FindILStat(id);
			var count = stat == null ? 0 : stat.attempts;
			return count;
		}

		public bool IsPB(RunID id, AbstractScore score)
		{
			var stat = FindILStatOrNew(id);
			var isPb = stat != null && stat.IsPB(score);
			return isPb;
		}

		/// <summary>
		/// Record an attempt's score and time to disk.
		/// </summary>
		/// <param name="id">The run that we are trying to record the attempt for.</param>
		/// <param name="time">The duration of the played portion of the attempt.</param>
		/// <param name="completed">Whether or not the attempt was a success.</param>
		/// <returns>Whether this time should be considered a personal best.</returns>
		public bool RecordAttempt(
			RunID id,
			GameTime time,
			bool completed,
			AbstractScore score = null,
			bool forcedPb = false
		)
		{
			var ilStat = FindILStatOrNew(id);
			bool isPb = false;
			// A stat with zero attempts is taken as not yet in the save list, whether newly made
			// or found.
			var brandNew = ilStat.attempts == 0;
			if (ilStat != null)
			{
				// Snapshots the group sum before the attempt changes it so SumOfILsEarthString can
				// show both.
				oldRunGroup = CategoryHelper.GetPrimaryRunGroup(id);
				oldSumOfILs = oldRunGroup.HasValue ? SumOfILsScoreString(oldRunGroup.Value) : null;
				if (completed)
				{
					isPb = ilStat.RecordCompletedAttempt(time, score, forcedPb);
				}
				else
				{
					ilStat.RecordEarlyExit(time);
				}
				//	only write to save file for new runs, otherwise modify later
				if (brandNew)
				{
					WriteILStatToSave(ilStat);
				}
				saveFile.WriteSaveFile();
			}
			return isPb;
		}

		public void AddRerecords(RunID id, int rerecords)
		{
			var ilStat = FindILStatOrNew(id);
			if (ilStat != null)
			{
				ilStat.AddRerecords(rerecords);
			}
		}

		public bool HasPB(RunID id)
		{
			var ilStat = FindILStatOrNew(id);
			bool hasPb = ilStat != null && ilStat.HasPB();
			return hasPb;
		}

		public string PBString(RunID id)
		{
			// A run with no record gets a fresh stat, so the PB string is built from its empty
			// pbScore.
			var stat = FindILStatOrNew(id);
			string pbString = AbstractScore.ScoreToString(stat.pbScore);
			return pbString;
		}

		public bool HasAllCategoryScores(CATEGORY_TAG category)
		{
			var missions = CategoryHelper.GetCategoryMissions(category);
			foreach (var mission in missions)
			{
				var stat = FindILStatOrNew(new RunID(mission, category));
				if (stat == null || !stat.HasPB())
				{
					return false;
				}
			}
			return true;
		}

		public AbstractScore SumOfCategoryScores(CATEGORY_TAG category)
		{
			var missions = CategoryHelper.GetCategoryMissions(category);
			var scores = new List<AbstractScore>();
			//	terminate early if no PB for a category mission
			foreach (var mission in missions)
			{
				var stat = FindILStatOrNew(new RunID(mission, category));
				if (stat != null && stat.HasPB())
				{
					scores.Add(stat.pbScore);
				}
				else
				{
					// One mission without a PB makes the count short, so the whole sum is null.
					break;
				}
			}
			return scores.Count == missions.Length ? AbstractScore.Sum(scores) : null;
		}

		public AbstractScore SumOfILsScore(CATEGORY_TAG category)
		{
			// A category with its own sum list totals those categories' sums instead of its own
			// missions.
			var sumCategories = CategoryHelper.GetSumOfILsCategories(category);

			//	if no sums categories specified, use the default
			if (sumCategories == null)
			{
				return SumOfCategoryScores(category);
			}
			else
			{
				//	otherwise, sum the categories and add them up
				return AbstractScore.Sum(sumCategories.Select(SumOfCategoryScores));
			}
		}

		public AbstractScore SumOfRunScores(IEnumerable<RunID> runIds)
		{
			// Any run without a PB, or a failed Add, makes the whole total null; an empty run list
			// also gives null.
			AbstractScore totalScore = null;
			foreach (RunID runId in runIds)
			{
				var stat = FindILStat(runId);
				if (stat != null && stat.HasPB())
				{
					if (totalScore == null)
					{
						totalScore = stat.pbScore;
					}
					else
					{
						totalScore = totalScore.Add(stat.pbScore);
						if (totalScore == null)
						{
							return null;
						}
					}
				}
				else
				{
					return null;
				}
			}
			return totalScore;
		}

		public AbstractScore SumOfILsScore(RUN_GROUP_TAG runGroup)
		{
			return SumOfRunScores(RunGroupHelper.GetInstance(runGroup).Runs());
		}

		public string SumOfILsScoreString(RUN_GROUP_TAG runGroup)
		{
			var score = SumOfILsScore(runGroup);
			return score == null ? null : score.ToPrimaryString();
		}

		public string SumOfILsEarthString(RunID runId)
		{
			RUN_GROUP_TAG? runGroup = CategoryHelper.GetPrimaryRunGroup(runId);
			if (!runGroup.HasValue)
			{
				return null;
			}

			RUN_GROUP_TAG group = runGroup.Value;
			var result = PModStrings.GetLocalString("PMOD_001") + " = ";
			var sumScore = SumOfILsScoreString(group);
			if (sumScore == null)
			{
				return null;
			}

			// Shows the old sum in grey only when it differs and belongs to the same group as this
			// run.
			if (oldSumOfILs != null && oldSumOfILs != "" && oldSumOfILs != sumScore && group == oldRunGroup)
			{
				var newStr = PModStrings.AddColor(Colors.GREEN, sumScore);
				var oldStr = PModStrings.AddColor(Colors.GREY, string.Format("({0})", oldSumOfILs));
				result += string.Format("{0} {1}", newStr, oldStr);
			} else
			{
				result += sumScore;
			}
			return result;
		}

		public ILStatTotals RunGroupStatTotals(RUN_GROUP_TAG runGroup)
		{
			var totals = new ILStatTotals();
			foreach (var runId in RunGroupHelper.GetInstance(runGroup).Runs())
			{
				totals.AddStat(FindILStat(runId));
			}
			return totals;
		}

		public ILStatTotals OverallStatTotals()
		{
			var totals = new ILStatTotals();
			foreach (var stat in saveFile.saveData.pbs.ilStats)
			{
				totals.AddStat(stat);
			}
			return totals;
		}

		public ILStatsSaveData legacySaveData = null;

		public void LegacyParseSectionBody(string[] lines)
		{
			legacySaveData = new ILStatsSaveData();

			var version = PModGameplay.VERSION.v0_4_0;
			// Counts non-empty rows only, so the first non-empty row is always read as the header.
			var rows = 0;
			for (var i = 0; i < lines.Length; i++)
			{
				var row = lines[i];

				//	ignore empty lines
				if (row.Length == 0) { continue; }

				rows++;
				if (rows == 1)
				{
					version = ILStat.HeaderRowVersion(row);
					continue;
				}

				//	parse rows
				var stat = ILStat.FromRowString(lines[i], version);
				//	if attempts exist, add to list
				if (stat.attempts > 0 && stat.id.category != CATEGORY_TAG.MIN_OBJECT_TYPES)
				{
					legacySaveData.ilStats.Add(stat);
				}
			}
		}
	}
}
