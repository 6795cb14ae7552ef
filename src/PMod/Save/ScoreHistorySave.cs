/*
 * Stores per-run score history, lists of score and attempt pairs, for TIME and SIZE scores only.
 * It builds the "recent scores" and "best scores" list data shown in the UI from that history. On
 * construction, an empty history is seeded from the PB history entries, and every run's list is
 * then pruned to its best 50 plus latest 25 entries. Histograms from ScoreHistogram supply the
 * best-score rows and the nth-best lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PMod.Gameplay;
using PMod.Category;
using PMod.Overworld;
using PMod.Score;
using PMod.Stats;
using PMod.Save;
using PMod.UI;
using PMod.Debug;

namespace PMod.Save {
    public class ScoreHistorySaveData {
        public List<RunScoreHistory> runHistories = new List<RunScoreHistory>();
    }

    /// <summary>
    /// A struct, so callers that change its fields must write the copy back into the list. The
    /// entries list itself is shared by reference.
    /// </summary>
    public struct RunScoreHistory {
        public RunID runId;
        public List<ScoreHistoryEntry> entries;

        /// <summary>
        /// Keeps the union of the top scores and the most recent attempts, ordered by attempt. For
        /// example, 100 entries with 10 overlapping between the best 50 and the last 25 leave 65.
        /// </summary>
        public void Prune(int bestScores, int recentScores) {
            var bestNEntries = entries.OrderByDescending(entry => entry.score).Take(bestScores).ToList();
            var lastNEntries = entries.OrderByDescending(entry => entry.attempt).Take(recentScores).ToList();

            entries = bestNEntries.Union(lastNEntries).OrderBy(entry => entry.attempt).ToList();
        }
    }

    public class ScoreHistorySave : SingletonMonoBehaviour<ScoreHistorySave> {
        private const int MAX_RECENT_SCORES = 25;
        private const int MAX_BEST_SCORES = 50;
        protected static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
        protected static PModOverworld overworld = SingletonMonoBehaviour<PModOverworld>.Instance;
        private XmlSaveFile saveFile = SingletonMonoBehaviour<XmlSaveFile>.Instance;
        private ILStatsSave ilStats = SingletonMonoBehaviour<ILStatsSave>.Instance;

        /// <summary>
        /// Each seeded RecordScore call writes the file. Prune runs on every construction, not only
        /// after seeding.
        /// </summary>
        public ScoreHistorySave() {
            if (GetRunScoreHistories().Count == 0) {
                foreach (PBHistoryEntry pbHistoryEntry in saveFile.saveData.pbHistory.entries) {
                    RecordScore(pbHistoryEntry.id, pbHistoryEntry.score, pbHistoryEntry.attemptCount);
                }
            }

            Prune();
        }

        /// <summary>
        /// Returns null for a run with no history. It takes the last shownScores entries, or all of
        /// them if fewer exist. For example, 30 entries with 10 shown gives start 20 and howMany
        /// 10.
        /// </summary>
        public string[] GetRecentScoreTableRows(RunID runId, int shownScores) {
            var runHistory = GetRunHistory(runId);
            if (runHistory == null) {
                return null;
            }

            string msgAverage = PModStrings.GetLocalString("PMOD_003");
            string msgAttempt = PModStrings.GetLocalString("PMOD_002");

            var entries = runHistory.Value.entries;

            int start = Math.Max(0, entries.Count - shownScores);
            int howMany = Math.Min(shownScores, entries.Count);
            var score_entries = entries.GetRange(start, howMany);

            int first_attempt = score_entries.First().attempt;
            int last_attempt = score_entries.Last().attempt;
            // Counts the attempt span rather than the number of rows. Entries at attempts 41 and
            // 60 give 20 even if only 10 rows lie between.
            int numAttempts = last_attempt - first_attempt + 1;

            var rows = new List<string>();

            rows.AddRange(score_entries.Select(entry => entry.score.ToString()));

            rows.Add("");
            rows.Add($"{msgAttempt}: {howMany}");
            rows.Add($"{msgAverage}: {numAttempts}");

            // Time totals are only added when the first shown entry is a time score. The cast
            // assumes every shown entry is one. The average uses integer division, so leftover
            // frames are dropped.
            if (score_entries.First().score.tag == SCORE_TAG.TIME) {
                var msgAvg = PModStrings.GetLocalString("PMOD_056");
                var msgSum = PModStrings.GetLocalString("PMOD_055");
                int totalFrames = 0;
                foreach (var entry in score_entries) {
                    totalFrames += ((TimeScore)entry.score).igtFrames;
                }
                string frameAvg = PModStrings.ConvertFramesToString(totalFrames / score_entries.Count);
                string frameSum = PModStrings.ConvertFramesToString(totalFrames);
                rows.Add($"{msgAvg}: {frameAvg}");
                rows.Add($"{msgSum}: {frameSum}");
            }

            return rows.ToArray();
        }

        /// <summary>
        /// Null if the run has no history. The histogram may also come back null, which the
        /// null-conditional passes through as null.
        /// </summary>
        public string[] GetScoreHistoryTableRows(
            RunID runId,
            SCORE_BUCKET_TAG bucketTag,
            AbstractScore highlighted = null
        ) {
            var runHistory = GetRunHistory(runId);
            if (runHistory == null) {
                return null;
            }

            var scoreHistogram = ScoreHistogram.FromScoreHistory(runHistory.Value, bucketTag);
            return scoreHistogram?.ToScrollableListRows(highlighted);
        }

        /// <summary>
        /// Returns null when the category's score type is not recorded, has no default bucket, or
        /// the run has no history.
        /// </summary>
        public ScrollableListData GetBestScoresList(RunID runId) {
            var scoreTag = CategoryHelper.GetCategoryScoreTag(runId.category);
            if (!ShouldRecordScore(scoreTag)) {
                return null;
            }

            SCORE_BUCKET_TAG? bucketTag = ScoreHistogram.DefaultBucketTag(scoreTag);
            if (bucketTag == null) {
                return null;
            }

            string title = PModStrings.GetLocalString("PMOD_054");

            AbstractScore highlighted = null;
            // Highlights the active score only when viewing the run that was just played and that
            // run is completed.
            bool viewingLastCompletedRun = runId.Equals(overworld.LastPlayedRun()) && gameplay.CurrentRunState().completed;
            if (viewingLastCompletedRun) {
                highlighted = gameplay.ActiveCategoryScore();
            }

            var rows = GetScoreHistoryTableRows(runId, bucketTag.Value, highlighted);
            if (rows == null) {
                return null;
            }

            return new ScrollableListData {
                title = title,
                rows = rows,
                textAlignment = TextAnchor.MiddleLeft,
                tag = LIST_TAG.BEST_SCORES,
            };
        }

        public ScrollableListData GetRecentScoresList(RunID runId) {
            string title = PModStrings.GetLocalString("PMOD_057");

            // Clamps the option to at least 1, so a zero or negative setting still shows one
            // score.
            int shownScores = Math.Max(saveFile.saveData.modOptions.recentScoresShown, 1);
            var rows = GetRecentScoreTableRows(runId, shownScores);

            if (rows == null) {
                return null;
            }

            return new ScrollableListData {
                title = title,
                rows = rows,
                tag = LIST_TAG.RECENT_SCORES,
            };
        }

        /// <summary>
        /// Other score types are ignored silently. A run seen for the first time gets a new list
        /// appended. Otherwise the struct copy's list is the same object as the stored one, so Add
        /// reaches the saved data without a write-back.
        /// </summary>
        public void RecordScore(RunID runId, AbstractScore score, int attempt) {
            if (!ShouldRecordScore(score.tag)) {
                return;
            }

            var runScoreHistories = GetRunScoreHistories();
            int index = runScoreHistories.FindIndex(runHistory => runHistory.runId.Equals(runId));
            RunScoreHistory runScoreHistory;
            if (index == -1) {
                runScoreHistory = new RunScoreHistory {
                    runId = runId,
                    entries = new List<ScoreHistoryEntry>()
                };
                runScoreHistories.Add(runScoreHistory);
            }
            else {
                runScoreHistory = runScoreHistories[index];
            }

            runScoreHistory.entries.Add(new ScoreHistoryEntry {
                score = score,
                attempt = attempt,
            });

            saveFile.WriteSaveFile();
        }

        public int GetScoreHistoryLength(RunID runId) {
            var runHistory = GetRunHistory(runId);
            return runHistory == null ? 0 : runHistory.Value.entries.Count;
        }

        /// <summary>
        /// Unlike the table method, this calls into the histogram without a null check on it.
        /// </summary>
        public AbstractScore GetNthBestUniqueScore(RunID runId, SCORE_BUCKET_TAG bucketTag, int n) {
            var runHistory = GetRunHistory(runId);
            if (runHistory == null) {
                return null;
            }

            var scoreHistogram = ScoreHistogram.FromScoreHistory(runHistory.Value, bucketTag);
            return scoreHistogram.GetNthBestBucket(n);
        }

        public AbstractScore GetSumOfNthBestUniqueScores(IEnumerable<RunID> runIds, SCORE_BUCKET_TAG bucketTag, int n) {
            return AbstractScore.Sum(runIds.Select(runId => GetNthBestUniqueScore(runId, bucketTag, n)));
        }

        public bool ShouldRecordScore(SCORE_TAG scoreTag) {
            return scoreTag == SCORE_TAG.TIME || scoreTag == SCORE_TAG.SIZE;
        }

        private List<RunScoreHistory> GetRunScoreHistories() {
            return saveFile.saveData.scoreHistory.runHistories;
        }

        /// <summary>
        /// Returns a copy of the struct wrapped in a nullable, with null meaning no history for
        /// that run.
        /// </summary>
        private RunScoreHistory? GetRunHistory(RunID runId) {
            var runHistories = GetRunScoreHistories();
            int index = runHistories.FindIndex(rh => rh.runId.Equals(runId));
            return index == -1 ? (RunScoreHistory?)null : runHistories[index];
        }

        private void Prune() {
            var runScoreHistories = GetRunScoreHistories();
            for (int i = 0; i < runScoreHistories.Count; i++) {
                // Copy out, prune, then store back, because Prune on the struct copy only
                // reassigns the copy's entries field.
                var runScoreHistory = runScoreHistories[i];
                runScoreHistory.Prune(MAX_BEST_SCORES, MAX_RECENT_SCORES);
                runScoreHistories[i] = runScoreHistory;
            }
        }
    }
}
