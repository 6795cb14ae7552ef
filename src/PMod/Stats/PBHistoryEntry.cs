/*
 * Records one PB event: the run, its score, when it was set, the attempt count at that point and
 * whether it was imported. It is XML-serialized, with the date carried as the dateForXml string.
 * It can also be parsed from tab-separated lines in two layouts, told apart by their field count.
 */
using System;
using System.Xml.Serialization;
using PMod.Category;
using PMod.Score;

namespace PMod.Stats
{
    public class PBHistoryEntry
    {
        public RunID id;
        public AbstractScore score;
        /// <summary>
        /// Set to -1 by the three-argument constructor, which the v0.3.0 line parser uses because
        /// that layout has no attempt column.
        /// </summary>
        public int attemptCount;
        public bool imported;

        [XmlIgnore()]
        public DateTimeOffset date;

        /// <summary>
        /// The round-trip "o" format keeps the offset and full precision, so Parse in the setter
        /// restores the same DateTimeOffset.
        /// </summary>
        [XmlElement("date")]
        public string dateForXml {
            get { return date.ToString("o"); }
            set { date = DateTimeOffset.Parse(value); }
        }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to create instances before it fills
        /// their fields.
        /// </summary>
        public PBHistoryEntry() {}

        public PBHistoryEntry(
            RunID id,
            AbstractScore score,
            DateTimeOffset date,
            int attemptCount,
            bool imported = false) {

            this.id = id;
            this.score = score;
            this.date = date;
            this.attemptCount = attemptCount;
            this.imported = imported;
        }

        public PBHistoryEntry(
            RunID id,
            AbstractScore score,
            DateTimeOffset date) : this(id, score, date, -1, false) {}

        /// <summary>
        /// Seven fields use the v0.3.0 layout and eight the v0.4.0 layout; any other count returns
        /// null.
        /// </summary>
        public static PBHistoryEntry FromString(string str) {
            var fields = str.Split('\t');
            switch (fields.Length) {
                case 7:
                    return FromStringV030(fields);

                case 8:
                    return FromStringV040(fields);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Field 0 is the date, fields 4 and 5 form the run ID, field 6 is the score data parsed
        /// with the run's score tag, and field 7 is the attempt count.
        /// </summary>
        public static PBHistoryEntry FromStringV040(string[] fields) {
            var id = RunID.FromStrings(fields[4], fields[5]);
            var res = new PBHistoryEntry(
                id,
                AbstractScore.Parse(id.GetScoreTag(), fields[6]),
                DateTimeOffset.Parse(fields[0]),
                int.Parse(fields[7]));

            return res;
        }

        public static PBHistoryEntry FromStringV030(string[] fields) {
            var id = RunID.FromStrings(fields[4], fields[5]);
            var res = new PBHistoryEntry(
                id,
                AbstractScore.Parse(id.GetScoreTag(), fields[6]),
                DateTimeOffset.Parse(fields[0]));

            return res;
        }
    }
}
