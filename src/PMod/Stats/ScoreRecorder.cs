/*
 * Records finished or abandoned runs into the save stores and builds the text rows of a mission's
 * stats table. RecordCurrentRun writes overall stats for every run, but per-mission stats, score
 * history and PB history only for missions that belong to the run's category. When a run sets a PB
 * it keeps the previous PB and the run id, so MissionStatsTable and PbScoreBeforeLastMission can
 * show what was overwritten. RecordImportedRun handles imported scores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PMod.Overworld;
using PMod.Score;
using PMod.Category;
using PMod.Save;
using PMod.Splits;
using PMod.Gameplay;

namespace PMod.Stats
{
	public class ScoreRecorder : SingletonMonoBehaviour<ScoreRecorder> {
		private EventBus eventBus = EventBus.Instance;
		private PModGameplay gameplay = PModGameplay.Instance;
		private PModOverworld overworld = PModOverworld.Instance;
		private PBHistorySave pbHistorySave = PBHistorySave.Instance;
		private ScoreHistorySave scoreHistorySave = ScoreHistorySave.Instance;
		private ILStatsSave ilStatsSave = ILStatsSave.Instance;
		private OverallStatsSave overallStatsSave = OverallStatsSave.Instance;

		private RunID overwrittenRunId;
		private AbstractScore overwrittenScore;

		public ScoreRecorder () {
			string nm = this.GetType ().ToString ();
		}

		// Returns whether the run was recorded as a new pb
		public bool RecordCurrentRun() {
			RunID runId = gameplay.ActiveRunID();
			bool wasNewPb = false;

			// now we always record overall
			overallStatsSave.RecordRun (gameplay.CurrentRunOverallStats ());

			// but individual IL recording is guarded behind having emblem missions on the category
			bool shouldRecordIL = CategoryHelper.GetCategoryMissions (runId.category).Any(mis => mis == runId.mission);
			// Returning here leaves any earlier overwritten PB state in place.
			if (!shouldRecordIL) {
				return false;
			}

			GameTime time = gameplay.CurrentGameTime ();
			RunState endState = gameplay.CurrentRunState ();
			if (endState.completed && !endState.dq) {
				// complete IL run
				AbstractScore score = endState.score;
				// This is read before RecordAttempt, so it is the PB the attempt may replace; it
				// may be null, for example when no stat exists yet.
				AbstractScore previousPbScore = ilStatsSave.FindILStat (runId)?.pbScore;
				wasNewPb = ilStatsSave.RecordAttempt (runId, time, true, score, false);
				// It is counted after recording, so the attempt number includes this run.
				int attempt = ilStatsSave.AttemptCount (runId);
				if (wasNewPb) {
					overwrittenScore = previousPbScore;
					overwrittenRunId = runId;
					pbHistorySave.RecordPb (runId, score, attempt, false);
				}
				scoreHistorySave.RecordScore (runId, score, attempt);
			} else {
				// incomplete IL run - still count the attempt, etc
				ilStatsSave.RecordAttempt (runId, time, false, null, false);
			}
			if (!wasNewPb) {
				overwrittenScore = null;
				overwrittenRunId = null;
			}

			if (CategoryHelper.IsCategoryEndless (runId.category)) {
				ilStatsSave.AddRerecords (runId, gameplay.CurrentAttemptRerecords ());
			}

			return wasNewPb;
		}

		public bool RecordImportedRun(RunID runId, AbstractScore score) {
			// Imported runs are recorded with zero time and are written to PB history even when
			// wasNewPb is false.
			bool wasNewPb = ilStatsSave.RecordAttempt (runId, GameTime.Zero, true, score, true);
			ILStat ilStat = ilStatsSave.FindILStatOrNew (runId);
			pbHistorySave.RecordPb (runId, score, ilStat.attempts, true);
			return wasNewPb;
		}

		public AbstractScore PbScoreBeforeLastMission(RunID runId) {
			// For the run that just set a PB this returns the replaced score, and otherwise the
			// stored PB; either may be null.
			return runId.Equals (overwrittenRunId) ? overwrittenScore : ilStatsSave.FindILStat (runId)?.pbScore;
		}

		public AbstractScore GetOverwrittenPbScore() {
			return overwrittenScore;
		}

		public string[] MissionStatsTable(RunID runId) {
			string pb = PModStrings.GetLocalString ("PMOD_045") + ":";
			string igt = PModStrings.GetLocalString ("PMOD_042") + ":";
			string completions = PModStrings.GetLocalString ("PMOD_002") + ":";
			string attempts = PModStrings.GetLocalString ("PMOD_003") + ":";
			string playtime = PModStrings.GetLocalString ("PMOD_004") + ":";

			// The table is a flat array of label and value pairs: PB first, then a current-score
			// pair only for the last played run without a new PB, then rerecords for endless
			// categories, then completions, attempts and playtime; a non-endless mission that is
			// neither of these gives eight entries.
			ILStat ilStat = ilStatsSave.FindILStatOrNew (runId);
			List<string> pbs = new List<string> () { pb, ilStat.PbScoreString() };
			List<string> currents = new List<string> ();
			List<string> statsRows = new List<string> () { completions, ilStat.completions.ToString (), attempts, ilStat.attempts.ToString (), playtime, ilStat.PlaytimeString () };

			// show highlighted pbs and igts if applicable
			if (runId.Equals(overwrittenRunId)) {
				string formattedOverwrittenScoreString = PModStrings.AddColor (Colors.GREEN, ilStat.PbScoreString ());
				if (overwrittenScore != null) {
					string prevBestString = PModStrings.AddColor (Colors.GREY, string.Format ("({0})", overwrittenScore.ToString ()));
					formattedOverwrittenScoreString = string.Format ("{0} {1}", formattedOverwrittenScoreString, prevBestString);
				}
				pbs = new List<string> () { pb, formattedOverwrittenScoreString };
			} else if (runId.Equals(overworld.LastPlayedRun())) {
				string curIGT = AbstractScore.ScoreToString(gameplay.ActiveCategoryScore ());
				currents = new List<string> () { igt, curIGT };
			}

			if (CategoryHelper.IsCategoryEndless (runId.category)) {
				string rerecords = PModStrings.GetLocalString ("PMOD_063") + ":";
				statsRows.InsertRange (0, new string[] {rerecords, ilStat.rerecords.ToString()});
			}

			string[] whole = (pbs.Concat (currents)).Concat (statsRows).ToArray ();
			return whole;
		}

		// We use a dictionary so that only the keys (indices) changed by our patch params get replaced,
		// all untouched keys retain their value from the original table (which is []).
		public Dictionary<int, string> PbImportTableUpdates (StringEventData data) {
			// Both rows take the colour of the validity flag, and an empty value shows as "...".
			string color = data.valid ? Colors.GREEN : Colors.RED;
			Func<string, string> style = str => PModStrings.AddColor (color, str);
			Dictionary<int, string> updates = new Dictionary<int, string> {
				[0] = style(PModStrings.GetLocalString("PMOD_045") + ":"),
				[1] = style(data.value == "" ? "..." : data.value),
			};
			return updates;
		}
	}
}
