/*
 * Tracks statistics for one run ID: attempt and completion counts, playtime in frames, rerecords
 * and the best score. It also converts them to and from tab-separated rows. HeaderRowVersion maps
 * a header's column count to a format version, and FromRowString picks the parser for that
 * version, so a caller reads the header first and passes its version for every row after it. A
 * missing PB is written as the localized NO_PB string and read back as null. ILStatTotals sums
 * many ILStat instances into one aggregate, combining PB scores through AbstractScore.Add.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using PMod.Category;
using PMod.Gameplay;
using PMod.Score;

namespace PMod.Stats
{
    using DEFINE = DefineEnum;

    public class ILStat
    {
        /// <summary>
        /// Marker compared against score fields when parsing; a field equal to it means there is no
        /// PB and gives a null pbScore.
        /// </summary>
        static readonly string NO_PB = PModStrings.GetLocalString("PMOD_013");

        public RunID id;
        /// <summary>
        /// Null until the first completed attempt or a parsed PB; HasPB tests this, and IsPB and
        /// PbScoreString read it.
        /// </summary>
        public AbstractScore pbScore;
        public int attempts;
        public int completions;
        /// <summary>
        /// Grows by gameTime.katamariControlFrames on both early exits and completions, so every
        /// attempt adds its control time.
        /// </summary>
        public int playtimeFrames;
        /// <summary>
        /// Changed only through AddRerecords; the row parsers leave it at zero and HeaderRowString
        /// has no column for it.
        /// </summary>
        public int rerecords;

        public static ILStat New(RunID _id) {
            var res = new ILStat {
                id = _id,
                pbScore = null,
                attempts = 0,
                completions = 0,
                playtimeFrames = 0,
                rerecords = 0
            };

            return res;
        }

        /// <summary>
        /// The version comes from the column count alone: 6 gives v0_1, 7 gives v0_2_0, 9 gives
        /// v0_3_0, and any other count gives v0_4_0. The nine columns of HeaderRowString therefore
        /// read back as v0_3_0.
        /// </summary>
        public static PModGameplay.VERSION HeaderRowVersion(string headerRow) {
            var headers = headerRow.Split('\t');
            switch (headers.Length) {
                case 6:
                    return PModGameplay.VERSION.v0_1;
                case 7:
                    return PModGameplay.VERSION.v0_2_0;
                case 9:
                    return PModGameplay.VERSION.v0_3_0;
                default:
                    return PModGameplay.VERSION.v0_4_0;
            }
        }

        public static string HeaderRowString() {
            return String.Join("\t", new string[] {
                "Stage_ID",
                "Category_ID",
                "Stage_Name",
                "Category_Name",
                "PB_Score",
                "PB_ScoreData",
                "Attempts",
                "Completions",
                "Playtime"});
        }

        public void AddRerecords(int rerecords) {
            this.rerecords += rerecords;
        }

        public void RecordEarlyExit(GameTime gameTime) {
            attempts += 1;
            playtimeFrames += gameTime.katamariControlFrames;
        }

        /// <summary>
        /// Every call counts as both an attempt and a completion. The score becomes the PB when
        /// forced, when there is no PB yet, or when the stored PB compares below it. An equal score
        /// leaves the PB unchanged. Returns true only when pbScore was replaced.
        /// </summary>
        public bool RecordCompletedAttempt(
            GameTime gameTime,
            AbstractScore score,
            bool forcedPb = false) {

            attempts += 1;
            playtimeFrames += gameTime.katamariControlFrames;
            completions += 1;

            if (forcedPb || pbScore == null || pbScore.CompareTo(score) < 0) {
                pbScore = score;
                return true;
            }
            return false;
        }

        public bool HasPB() {
            return pbScore != null;
        }

        /// <summary>
        /// Uses the same ordering as RecordCompletedAttempt but also requires the score tags to
        /// match; pbScore must be non-null, so callers check HasPB first.
        /// </summary>
        public bool IsPB(AbstractScore score) {
            return pbScore.tag == score.tag && pbScore.CompareTo(score) < 0;
        }

        public string PbScoreString() {
            return AbstractScore.ScoreToString(pbScore);
        }

        public string PlaytimeString() {
            return PModStrings.ConvertFramesToPlaytimeString(playtimeFrames);
        }

        /// <summary>
        /// v0_2_1 shares the v0_2 layout; every version not listed here, including v0_3_0 and
        /// v0_4_0, uses the v0_3 parser.
        /// </summary>
        public static ILStat FromRowString(string row, PModGameplay.VERSION version) {
            switch (version) {
                case PModGameplay.VERSION.v0_1:
                    return FromRowStringV01(row);

                case PModGameplay.VERSION.v0_2_0:
                    return FromRowStringV02(row);

                case PModGameplay.VERSION.v0_2_1:
                    return FromRowStringV02(row);

                default:
                    return FromRowStringV03(row);
            }
        }

        // Stage_Id  Category_ID  Stage_Name  Category_Name
        // PB_Score  PB_ScoreData  Attempts  Completions  Playtime
        public static ILStat FromRowStringV03(string row) {
            var stat = new ILStat();

            string[] fields = row.Split('\t');
            // The run ID is built from the stage and category ID columns; its score tag decides
            // how the score data column is parsed.
            stat.id = RunID.FromStrings(fields[0], fields[1]);
            var tag = stat.id.GetScoreTag();

            stat.attempts = int.Parse(fields[6]);
            stat.completions = int.Parse(fields[7]);
            stat.playtimeFrames = int.Parse(fields[8]);

            // The structured score column is read first; for time-scored runs, the readable column
            // checked below may still replace it.
            stat.pbScore = fields[5] == NO_PB ? null : AbstractScore.Parse(tag, fields[5]);

            // For time runs, the displayed PB time is converted back to frames, and if it differs
            // from the parsed score the frame value wins. Any exception in that conversion is
            // swallowed, which keeps the score from column 5.
            if (fields[4] != NO_PB && tag == SCORE_TAG.TIME) {
                try {
                    int oldScore = PModStrings.ConvertStringToFrames(fields[4]);
                    var oldTimeScore = new TimeScore(oldScore);

                    if (oldTimeScore.CompareTo(stat.pbScore) != 0) {
                        stat.pbScore = oldTimeScore;
                    }
                }
                catch {}
            }

            return stat;
        }

        // Stage_Id  Category_ID  Stage_Name  Category_Name
        // PB_Time  PB_Span  Attempts  Completions  Playtime
        public static ILStat FromRowStringV02(string row) {
            var stat = new ILStat();

            string[] fields = row.Split('\t');
            // This layout has a single ID column, reads score data from column 3 and reads the
            // counts from columns 4 to 6.
            stat.id = RunID.FromStrings(fields[0]);
            var tag = stat.id.GetScoreTag();

            stat.pbScore = fields[3] == NO_PB ? null : AbstractScore.Parse(tag, fields[3]);
            stat.attempts = int.Parse(fields[4]);
            stat.completions = int.Parse(fields[5]);
            stat.playtimeFrames = int.Parse(fields[6]);

            // Same override as the v0_3 parser, with column 2 as the displayed time; unlike there,
            // no exception is caught around the conversion.
            if (fields[2] != NO_PB && tag == SCORE_TAG.TIME) {
                int oldScore = PModStrings.ConvertStringToFrames(fields[2]);
                var oldTimeScore = new TimeScore(oldScore);

                if (oldTimeScore.CompareTo(stat.pbScore) != 0) {
                    stat.pbScore = oldTimeScore;
                }
            }

            return stat;
        }

        // Stage_Id  Category_ID  Stage_Name  Category_Name
        // PB_Time  PB_SpeedData  PB_SpeedScore
        public static ILStat FromRowStringV01(string row) {
            var stat = new ILStat();

            string[] fields = row.Split('\t');
            stat.id = RunID.FromStrings(fields[0]);
            var tag = stat.id.GetScoreTag();

            stat.pbScore = fields[3] == NO_PB ? null : AbstractScore.Parse(tag, fields[3]);
            // v0_1 rows carry no attempt, completion or playtime columns, so those start at zero.
            stat.attempts = 0;
            stat.completions = 0;
            stat.playtimeFrames = 0;

            if (fields[2] != NO_PB && tag == SCORE_TAG.TIME) {
                int oldScore = PModStrings.ConvertStringToFrames(fields[2]);
                var oldTimeScore = new TimeScore(oldScore);

                if (oldTimeScore.CompareTo(stat.pbScore) != 0) {
                    stat.pbScore = oldTimeScore;
                }
            }

            return stat;
        }
    }

    /// <summary>
    /// Aggregate over many ILStat rows; its counts are plain sums.
    /// </summary>
    public class ILStatTotals
    {
        public int attempts = 0;
        public int completions = 0;
        public int playtimeFrames = 0;
        public AbstractScore pbScore;

        /// <summary>
        /// Null stats are skipped. The first non-null PB becomes the running total, and later PBs
        /// are combined with Add; stats without a PB still add their counts. Example: PBs null, A,
        /// B give A after the second call and A.Add(B) after the third.
        /// </summary>
        public void AddStat(ILStat stat) {
            if (stat == null) {
                return;
            }

            attempts += stat.attempts;
            completions += stat.completions;
            playtimeFrames += stat.playtimeFrames;

            if (pbScore == null) {
                pbScore = stat.pbScore;
            } else if (stat.pbScore != null) {
                pbScore = pbScore.Add(stat.pbScore);
            }
        }
    }
}
