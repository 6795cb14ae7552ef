/*
 * Holds a count score whose direction is fixed by the increasing flag, which picks the COUNT_MAX
 * or COUNT_MIN tag and decides whether a larger or smaller count wins in Update and CompareTo.
 * Scores round-trip as "count,frames" text through Serialize and Parse.
 */
using PMod.Overworld;

namespace PMod.Score
{
	public class CountScore : AbstractScore
	{
		public bool increasing;
		public int count;
		public int? frames;
		public object metadata;

		public CountScore() {}

		public CountScore(int count, int? frames, bool increasing, object metadata=null)
		{
			tag = increasing ? SCORE_TAG.COUNT_MAX : SCORE_TAG.COUNT_MIN;
			this.count = count;
			this.frames = frames;
			this.increasing = increasing;
			this.metadata = metadata;
		}

		// new independent count/time - may or may not increment
		public void Update(int nextCount, int nextFrames, object nextMetadata=null)
		{
			// The comparison is strict, so an equal count never replaces the stored frames or
			// metadata, even when it was reached sooner.
			if ((increasing && nextCount > count) || (!increasing && nextCount < count))
			{
				count = nextCount;
				frames = nextFrames;
				metadata = nextMetadata;
			}
		}

		public override int CompareTo(AbstractScore other)
		{
			EnforceSameType(other);
				
			var that = other as CountScore;
			if (this.count != that.count)
			{
				// The sign flips with direction: counts 7 against 5 give 2 when increasing and -2
				// when decreasing.
				return (increasing ? 1 : -1) * (this.count - that.count);
			}
			else
			{
				// On equal counts the frames decide, passed as (that, this), the reverse of the
				// operand order used for counts.
				return PModUtil.CompareNullableInts(that.frames, this.frames);
			}
		}

		public override AbstractScore Add(AbstractScore other)
		{
			var that = other as CountScore;
			return that == null
				? null
				: new CountScore(count + that.count, PModUtil.AddNullableInts(frames, that.frames), increasing);
		}

		public override string ToString()
		{ 
			return frames == null
				? count.ToString()
				: string.Format
				(
					"{0} ({1})", 
					count,
					PModStrings.ConvertFramesToString(frames.Value)
				);
		}

		public override string ToPrimaryString() {
			return count.ToString();
		}

		public override string Serialize()
		{
			return string.Format
			(
				"{0},{1}",
				count, 
				frames
			);
		}

		public static CountScore Parse(string str, bool increasing)
		{
			string[] arr = str.Split(',');
			// A missing or empty second field gives null frames, so "12," (what Serialize writes
			// for null frames) and "12" both parse as count 12 with no frames.
			int? frames = arr.Length < 2 || string.IsNullOrEmpty(arr[1]) ? (int?)null : int.Parse(arr[1]);
			return new CountScore(int.Parse(arr[0]), frames, increasing);
		}
	
		public static CountScore ParseImport(string str, bool increasing)
		{
			return new CountScore(int.Parse(str), null, increasing);
		}
	}	
}
