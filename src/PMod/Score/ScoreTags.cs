/*
 * Tags for how scores are bucketed and for the kind of score: time, size, minimum count or maximum
 * count.
 */
namespace PMod.Score
{
    public enum SCORE_BUCKET_TAG
    {
        TIME_TRUNCATED_SECOND,
        TIME_EXACT,
        SIZE_TRUNCATED_MM
    }

    public enum SCORE_TAG
    {
        TIME,
        SIZE,
        COUNT_MIN,
        COUNT_MAX
    }
}
