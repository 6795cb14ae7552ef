/*
 * Holds a time record in in-game frames, where fewer frames rank higher and 30 frames make one
 * second in the truncation math. Add, the TIME_TRUNCATED_SECOND bucket, and the primary and
 * spreadsheet strings round down to a whole second through TruncatedFrames. ToString, Serialize
 * and the TIME_EXACT bucket keep the exact count. ParseImport turns typed text into frames.
 */
using System;

namespace PMod.Score
{
    /**
   * Represents a single IGT time in frames.
   */
    public class TimeScore : AbstractScore
    {
        public int igtFrames;
        
        /// <summary>
        /// Leaves tag and igtFrames at their defaults; only the one-argument constructor sets tag
        /// to TIME.
        /// </summary>
        public TimeScore()
        {
        }

        public TimeScore(int igtFrames)
        {
            tag = SCORE_TAG.TIME;
            this.igtFrames = igtFrames;
        }

        public override int CompareTo(AbstractScore other)
        {
            EnforceSameType(other);
            TimeScore otherTimeScore = other as TimeScore;
            // The reversed difference makes the smaller time compare greater: this at 100 frames
            // against other at 120 gives 20, so this one ranks as the better score.
            int diff = otherTimeScore.igtFrames - igtFrames;
            return diff;
        }

        public int TruncatedFrames()
        {
            // '- igtFrames % 30' rounds down to the nearest second
            int truncSeconds = igtFrames - (igtFrames % 30);
            // For example, 95 frames minus 95 % 30 = 5 gives 90.
            return truncSeconds;
        }
        
        public override AbstractScore Add(AbstractScore other)
        {
            // Both sides are truncated before summing, so 95 + 65 frames gives 90 + 60 = 150, not
            // 160; any other score type gives null.
            AbstractScore sum = other is TimeScore time
                ? (AbstractScore)new TimeScore(this.TruncatedFrames() + time.TruncatedFrames())
                : null;
            return sum;
        }

        public override ScoreBucket? ToBucket(SCORE_BUCKET_TAG tag)
        {
            switch (tag)
            {
                case SCORE_BUCKET_TAG.TIME_TRUNCATED_SECOND:
                    // round down to nearest second
                    int truncFrames = TruncatedFrames();
                    return new ScoreBucket
                    {
                        name = PModStrings.ConvertFramesToString(truncFrames, TIMER_FORMAT_TAG.SECONDS),
                        score = new TimeScore(truncFrames)
                    };
                // The bucket holds this same instance as its score rather than a new TimeScore.
                case SCORE_BUCKET_TAG.TIME_EXACT:
                    // no rounding
                    return new ScoreBucket
                    {
                        name = PModStrings.ConvertFramesToString(igtFrames),
                        score = this
                    };
                default:
                    return null;
            }
        }

        public override string ToString()
        {
            return PModStrings.ConvertFramesToString(igtFrames);
        }

        public override string ToPrimaryString()
        {
            // show with second precision
            return PModStrings.ConvertFramesToPlaytimeString(TruncatedFrames());
        }

        public override string ToSpreadsheetString()
        {
            // show with second precision
            return PModStrings.ConvertFramesToSpreadsheetString(TruncatedFrames());
        }

        public override string Serialize()
        {
            return igtFrames.ToString();
        }

        public static TimeScore Parse(string str)
        {
            // Reads back exactly what Serialize wrote; non-numeric text makes int.Parse throw.
            return new TimeScore(int.Parse(str));
        }

        // [MM:]SS[.XX] -> frames
        public static TimeScore ParseImport(string str)
        {
            // Text before the first colon counts as 1800 frames per unit (30 * 60), so "1:23.45"
            // contributes 1800 and leaves "23.45". A colon at index 0 is not split off.
            int idx = str.IndexOf(':');
            int hrs = 0;
            if (idx > 0)
            {
                hrs += int.Parse(str.Substring(0, idx)) * 30 * 60;
                str = str.Substring(idx + 1);
            }

            int truncFrames = 0;
            int decIdx = str.IndexOf('.');
            if (decIdx >= 0)
            {
                // Decimal digits are padded or cut to exactly two, so ".5" reads as "50". The
                // first digit adds 3 frames per tenth, and the second adds 0, 1 or 2 frames by
                // range; "23.45" gives 12 + 1 = 13 frames.
                string decimalPart = str.Substring(decIdx + 1).PadRight(2, '0').Substring(0, 2);
                char first = decimalPart[0];
                char second = decimalPart[1];
                truncFrames += 3 * int.Parse(first.ToString());
                if ('0' <= second && second <= '2')
                {
                    truncFrames += 0;
                }
                else if ('3' <= second && second <= '6')
                {
                    truncFrames += 1;
                }
                else if ('7' <= second && second <= '9')
                {
                    truncFrames += 2;
                }
                
                str = str.Substring(0, decIdx);
            }
            else
            {
                // With no decimal part, the time lands on the last frame of its second, 29 frames
                // past it, so "5" gives 150 + 29 = 179.
                truncFrames += 29;
            }

            truncFrames += int.Parse(str) * 30;

            // Completing "1:23.45" gives 1800 + 13 + 23 * 30 = 2503 frames.
            TimeScore score = new TimeScore(hrs + truncFrames);
            
            return score;
        }
    }
}
