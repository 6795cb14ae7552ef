/*
 * Builds a ranked frequency table of scores. FromScoreHistory maps each recorded score to a bucket
 * for the chosen bucket tag and counts how many scores share each bucket. It then stores the
 * buckets sorted in descending order by the bucket's default ordering. That stored order is the
 * ranking, so GetNthBestBucket and the row numbers in ToScrollableListRows both read positions
 * from the same list.
 */
using System.Collections.Generic;
using System.Linq;
using PMod.Save;

namespace PMod.Score
{
    public class ScoreHistogram
    {
        /// <summary>
        /// Kept in the order built by FromScoreHistory, so list index n is rank n + 1.
        /// </summary>
        private List<ScoreHistogramEntry> entries;

        private ScoreHistogram(IEnumerable<ScoreHistogramEntry> entries)
        {
            this.entries = entries.ToList();
        }

        public string[] ToScrollableListRows(AbstractScore highlighted)
        {
            return entries.Select(
                (entry, idx) =>
                {
                    int rank = idx + 1;
                    string rankStr = $"#{rank}.  ";
                    // Ranks 1 to 9 get one extra hidden character so their rows line up with
                    // two-digit ranks: "#7.  " plus a transparent "0" spans the same six
                    // characters as "#12.  ".
                    if (rank < 10)
                    {
                        // transparent 0 for alignment
                        rankStr += PModStrings.AddColor(Colors.TRANSPARENT, "0");
                    }

                    // Matching compares the text of the bucket's score with the highlighted
                    // score's text, so a row is marked only when the two ToString results are
                    // identical.
                    bool highlight = highlighted != null && entry.bucket.score.ToString() == highlighted.ToString();
                    string str = rankStr + entry.ToScrollableListRow(highlight);
                    return str;
                }).ToArray();
        }

        public static ScoreHistogram FromScoreHistory(RunScoreHistory runScoreHistory, SCORE_BUCKET_TAG bucketTag)
        {
            Dictionary<ScoreBucket, int> freqMap = new Dictionary<ScoreBucket, int>();

            IEnumerable<AbstractScore> scores = runScoreHistory.entries.Select(entry => entry.score);

            foreach (AbstractScore score in scores)
            {
                ScoreBucket? maybeBucket = score.ToBucket(bucketTag);
                // Scores that have no bucket for this tag are left out of the histogram rather
                // than raising an error.
                if (!maybeBucket.HasValue)
                {
                    continue;
                }

                ScoreBucket bucket = (ScoreBucket) maybeBucket;
                if (freqMap.ContainsKey(bucket))
                {
                    freqMap[bucket] += 1;
                }
                else
                {
                    freqMap[bucket] = 1;
                }
            }

            // Buckets are sorted in descending order with the default comparer for ScoreBucket, so
            // row 0 holds the highest bucket.
            IEnumerable<ScoreHistogramEntry> entries = freqMap.OrderByDescending(pair => pair.Key).Select(
                pair => new ScoreHistogramEntry
                {
                    bucket = pair.Key,
                    frequency = pair.Value
                });

            ScoreHistogram result = new ScoreHistogram(entries);
            return result;
        }

        public AbstractScore GetNthBestBucket(int n)
        {
            // n is zero-based, so n = 0 gives the top row; an n at or past the row count returns
            // null instead of throwing.
            return entries.Count > n ? entries[n].bucket.score : null;
        }

        public static SCORE_BUCKET_TAG? DefaultBucketTag(SCORE_TAG scoreTag)
        {
            // Any score tag without a default gives null, which tells callers that no grouping is
            // defined for it.
            switch (scoreTag)
            {
                case SCORE_TAG.TIME:
                    return SCORE_BUCKET_TAG.TIME_EXACT;
                case SCORE_TAG.SIZE:
                    return SCORE_BUCKET_TAG.SIZE_TRUNCATED_MM;
                default:
                    return null;
            }
        }
    }
}
