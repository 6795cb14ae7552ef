/*
 * Defines the shared score types: GameTime pairs in-game-time frames with katamari-control frames,
 * and AbstractScore is the base that subclasses such as CountScore implement. Its static helpers
 * pick a parser by SCORE_TAG, sum scores and format a null score. ScoreBucket and
 * ScoreHistogramEntry attach a name and a frequency to a score for graph rows. Parse and
 * ParseImport log failures and return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PMod.Debug;
using PMod.Gameplay;
using PMod.Overworld;

namespace PMod.Score
{
	public class GameTime
	{
		public static GameTime Zero = new GameTime(0, 0);

		public int igtFrames;
		public int katamariControlFrames;

		public GameTime() {}

		public GameTime(int igtFrames, int katamariControlFrames)
		{
			this.igtFrames = igtFrames;
			this.katamariControlFrames = katamariControlFrames;
		}

		public bool IsBefore(GameTime other)
		{
			return katamariControlFrames < other.katamariControlFrames;
		}

		public int Delta(GameTime other)
		{
			// The result is positive when this time has more IGT frames, e.g. 3600 - 3500 = 100.
			return igtFrames - other.igtFrames;
		}

		public int ControlDelta(GameTime other)
		{
			return katamariControlFrames - other.katamariControlFrames;
		}

		public string IGTString()
		{
			return PModStrings.ConvertFramesToString(igtFrames);
		}

		public string IGTAndControlString()
		{
			var igt = PModStrings.ConvertFramesToString(igtFrames);
			var control = PModStrings.ConvertFramesToString(katamariControlFrames);

			var str = string.Format
				(
					"{0} ({1})", 
					igt, 
					control
					);
			return str;
		}

		public override string ToString()
		{
			return string.Format
			(
				"{0},{1}",
				igtFrames,
				katamariControlFrames
			);
		}

		public static GameTime FromString(string str)
		{
			// Any non-numeric field makes int.Parse throw, and the catch turns that into null; a
			// single field gives the same value for both frame counts.
			try {
				var nums = str.Split(',').Select(new System.Func<string, int>(int.Parse)).ToArray();
				// The control frames are read from the last field: ToString writes two fields, and
				// the legacy splits that this parses were read from the third.
				return new GameTime(nums[0], nums[nums.Length - 1]);
			} catch { return null; }
		}
	}

	public abstract class AbstractScore : IComparable<AbstractScore>
	{
		public SCORE_TAG tag;

		public abstract int CompareTo(AbstractScore other);

		public abstract AbstractScore Add(AbstractScore other);

		public abstract override string ToString();

		public abstract string ToPrimaryString();

		public abstract string Serialize();

		// For graphs and stuff
		public virtual ScoreBucket? ToBucket(SCORE_BUCKET_TAG tag) { return null; }

		public virtual string ToSpreadsheetString()
		{
			return ToPrimaryString();
		}

		public static AbstractScore Parse(SCORE_TAG tag, string str)
		{
			// The parsers throw on malformed text; the exception is logged and null is returned,
			// as it is for an unknown tag.
			try {
				switch (tag)
				{
					case SCORE_TAG.TIME:
						return TimeScore.Parse(str);
					case SCORE_TAG.SIZE:
						return SizeScore.Parse(str);
					case SCORE_TAG.COUNT_MIN:
						return CountScore.Parse(str, false);
					case SCORE_TAG.COUNT_MAX:
						return CountScore.Parse(str, true);
					default:
						return null;
				}
			}
			catch (System.Exception e)
			{
				DebugUtil.DebugLog("ILScore parse error:\n" + e.ToString());
				return null;
			}
		}

		public static AbstractScore Sum(IEnumerable<AbstractScore> scores)
		{
			AbstractScore result = null;
			// Folds with Add from left to right, e.g. CountScores 3, 4 and 5 give 12; a null
			// element, or an Add that returns null such as when score types are mixed, makes the
			// whole sum null.
			foreach (var score in scores)
			{
				if (score == null) return null; // or return null if empty list
				result = result == null ? score : result.Add(score);
				if (result == null) return null;
			}
			return result;
		}

		public void EnforceSameType(AbstractScore other)
		{
			// Scores are compared only within one tag, and CountScore.CompareTo calls this first,
			// so comparing a COUNT_MIN score with a COUNT_MAX score throws.
			if (this.tag != other.tag)
			{
				throw new System.ArgumentException(
					string.Format("error comparing ${0} score to ${1} score", other.tag, this.tag)
				);
			}
		}

		public static string NullScoreString()
		{
			return PModStrings.AddColor(Colors.GREY, PModStrings.GetLocalString("PMOD_014"));
		}

		public static string ScoreToString(AbstractScore score)
		{
			return score == null ? NullScoreString() : score.ToString();
		}

		public static AbstractScore ParseImport(SCORE_TAG tag, string str)
		{
			try
			{
				switch (tag)
				{
				case SCORE_TAG.TIME:
					return TimeScore.ParseImport(str);
				case SCORE_TAG.SIZE:
					return SizeScore.ParseImport(str);
				case SCORE_TAG.COUNT_MIN:
					return CountScore.ParseImport(str, false);
				case SCORE_TAG.COUNT_MAX:
					return CountScore.ParseImport(str, true);
				default:
					return null;
				}
			}
			catch
			{
				DebugUtil.DebugLog(string.Format("Invalid import {0} score: {1}", tag, str));
				return null;
			}
		}
	}

	public struct ScoreBucket : IEquatable<ScoreBucket>, IComparable<ScoreBucket>
	{
		public string name;
		public AbstractScore score;

		/// <summary>
		/// Delegates to the score, so score must be non-null and the bucket scores must share a
		/// tag.
		/// </summary>
		public int CompareTo(ScoreBucket other)
		{
			return score.CompareTo(other.score);
		}

		/// <summary>
		/// Equality and hashing use the name only, so two buckets with the same name are equal even
		/// when their scores differ and CompareTo is nonzero.
		/// </summary>
		public override int GetHashCode()
		{
			return name.GetHashCode();
		}

		public bool Equals(ScoreBucket other)
		{
			return name == other.name;
		}
	}

	public struct ScoreHistogramEntry
	{
		public ScoreBucket bucket;
		public int frequency;

		public string ToScrollableListRow(bool highlighted)
		{
			// A frequency of one shows the bare name; any other value, including zero, appends a
			// count such as "name (x3)".
			string str = frequency == 1 ? bucket.name : string.Format("{0} (x{1})", bucket.name, frequency);
			if (highlighted) {
				str = PModStrings.AddColor (Colors.GREEN, str);
			}
			return str;
		}
	}

}
