/*
 * Holds a best-size record in centimeters together with the frame counts at which it was reached,
 * and ranks records by whole millimeters. Update raises the record only on strict growth and moves
 * lastMmFrames only when the millimeter value changes. CompareTo and ToBucket both truncate to
 * millimeters, so the frame of the latest new millimeter settles ties. Serialize and Parse form a
 * comma-separated round trip, while ParseImport builds a score from a size string with no frame
 * data.
 */
using System;
using System.Globalization;

namespace PMod.Score
{
    public class SizeScore : AbstractScore
    {
        public float cm; // length in centimeters

        public int? frames; // global IGT frame at achievement of the best score

        public int? lastMmFrames; // global IGT frame at achievement of the current mm, for displaying the sub-frame

        /// <summary>
        /// Leaves tag and every field at their defaults; only the three-argument constructor sets
        /// tag to SIZE.
        /// </summary>
        public SizeScore()
        {
        }

        public SizeScore(float cm, int? frames, int? lastMmFrames)
        {
            tag = SCORE_TAG.SIZE;
            this.cm = cm;
            this.frames = frames;
            this.lastMmFrames = lastMmFrames;
        }

        public void Update(float nextCm, int nextFrames)
        {
            // only count new records
            if (nextCm > cm)
            {
                // Millimeters are compared after truncation. Going from 12.34 cm to 12.36 cm stays
                // at 123 mm and keeps lastMmFrames, while going to 12.41 cm moves to 124 mm and
                // updates it; frames changes in both cases.
                bool isNewMm = (int) (nextCm * 10) > (int) (cm * 10);
                cm = nextCm;
                frames = nextFrames;

                if (isNewMm)
                {
                    lastMmFrames = nextFrames;
                }
            }
        }

        public override int CompareTo(AbstractScore other)
        {
            EnforceSameType(other);

            SizeScore otherSizeScore = other as SizeScore;
            int truncMillis = (int) (cm * 10);
            int otherTruncMillis = (int) (otherSizeScore.cm * 10);
            // Sizes such as 12.34 and 12.39 both truncate to 123 mm and fall to the frame
            // tie-break. There the other score is passed first, the reverse of the millimeter
            // difference, so the frame comparison runs in the opposite direction.
            int result = truncMillis != otherTruncMillis
                ? truncMillis - otherTruncMillis
                : PModUtil.CompareNullableInts(otherSizeScore.lastMmFrames, lastMmFrames);

            return result;
        }

        public override AbstractScore Add(AbstractScore other)
        {
            // Any other score type gives null. lastMmFrames is summed only when both sides have
            // it; otherwise the sum holds null.
            AbstractScore sum = other is SizeScore size
                ? new SizeScore(
                    cm + size.cm,
                    PModUtil.AddNullableInts(frames, size.frames),
                    lastMmFrames.HasValue && size.lastMmFrames.HasValue
                        ? (int?) (lastMmFrames.GetValueOrDefault() + size.lastMmFrames.GetValueOrDefault())
                        : null
                )
                : null;
            return sum;
        }

        public override ScoreBucket? ToBucket(SCORE_BUCKET_TAG tag)
        {
            switch (tag)
            {
                case SCORE_BUCKET_TAG.SIZE_TRUNCATED_MM:
                    // The bucket score keeps only the truncated size, so 12.37 cm becomes 12.3 cm,
                    // and it uses lastMmFrames for both frame fields.
                    int truncMillis = (int) (cm * 10);
                    return new ScoreBucket
                    {
                        name = PModStrings.MmToString(truncMillis),
                        score = new SizeScore(truncMillis / 10f, lastMmFrames, lastMmFrames)
                    };
                default:
                    return null;
            }
        }

        public override string ToString()
        {
            string cmStr = PModStrings.MmToString((int) (cm * 10));
            string str = lastMmFrames == null ? cmStr : $"{cmStr} ({PModStrings.ConvertFramesToString(lastMmFrames.Value)})";
            return str;
        }

        public override string ToPrimaryString()
        {
            string str = PModStrings.MmToString((int) (cm * 10));
            return str;
        }

        public override string Serialize()
        {
            // Invariant culture keeps the decimal point as '.', which matters because ','
            // separates the fields; null frame values print as empty fields.
            return $"{cm.ToString(CultureInfo.InvariantCulture)},{frames},{lastMmFrames}";
        }

        public static SizeScore Parse(string str)
        {
            string[] parts = str.Split(',');
            // Empty fields become null, which mirrors how Serialize writes missing frame values.
            int? parsedFrames = parts[1] == "" ? (int?) null : int.Parse(parts[1]);
            int? parsedLastMmFrames = parts[2] == "" ? (int?) null : int.Parse(parts[2]);
            SizeScore result = new SizeScore(float.Parse(parts[0], CultureInfo.InvariantCulture), parsedFrames, parsedLastMmFrames);
            return result;
        }

        public static SizeScore ParseImport(string str)
        {
            float? parsed = PModStrings.SizeStringToCm(str);
            // Returns null when the size string is not understood; imported scores carry no frame
            // data.
            SizeScore result = parsed == null ? null : new SizeScore(parsed.Value, null, null);
            return result;
        }
    }
}
