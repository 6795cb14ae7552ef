using PMod.Gameplay;

namespace PMod.Save
{
	/// <summary>
	/// Counts consecutive attempts of one run; a different run ID starts a new streak.
	/// </summary>
	public class AttemptStreak
	{
		public RunID runId;
		public int attempts = 0;
		public int playtimeFrames = 0;

		public AttemptStreak() { }

		public AttemptStreak(RunID runId)
		{
			this.runId = runId;
		}

		public void ExtendStreak(int playtimeFrames)
		{
			attempts++;
			this.playtimeFrames += playtimeFrames;
		}
	}

	public class OverallStatsSaveData
	{
		/// <summary>
		/// Array sizes bound the enum values: a cousin above 24, model above 29 or present above 14
		/// throws on record.
		/// </summary>
		public int[] attemptsByCousin = new int[25];
		public int[] attemptsByKatamariModel = new int[30];
		public int[] attemptsByPresent = new int[15];
		public int boostCount = 0;
		public int huffCount = 0;
		public int spinCount = 0;
		public int flipCount = 0;

		public AttemptStreak bestAttemptStreak = null;
		public AttemptStreak bestPlaytimeStreak = null;
		public AttemptStreak currentStreak = null;

		public void RecordAttempt(RunOverallStats attempt)
		{
			attemptsByCousin[(int)attempt.cousin]++;
			attemptsByKatamariModel[(int)attempt.katamariModel]++;
			foreach (var present in attempt.presents)
			{
				attemptsByPresent[(int)present]++;
			}
			boostCount += attempt.boostCount;
			huffCount += attempt.huffCount;
			spinCount += attempt.spinCount;
			flipCount += attempt.flipCount;

			UpdateStreaks(attempt);
		}

		void UpdateStreaks(RunOverallStats attempt)
		{
			// A null current streak, as in a fresh save, always starts a new one.
			if (currentStreak == null || !currentStreak.runId.Equals(attempt.runId))
			{
				currentStreak = new AttemptStreak(attempt.runId);
			}
			currentStreak.ExtendStreak(attempt.controlFrames);

			// Best streaks keep a reference to the current streak object, so they keep growing
			// while it continues.
			UpdateBestStreaks(currentStreak);
		}

		public void UpdateBestStreaks(AttemptStreak currentStreak)
		{
			// Strict less-than keeps the earlier streak on a tie.
			if (bestAttemptStreak == null || bestAttemptStreak.attempts < currentStreak.attempts)
			{
				bestAttemptStreak = currentStreak;
			}
			if (bestPlaytimeStreak == null || bestPlaytimeStreak.playtimeFrames < currentStreak.playtimeFrames)
			{
				bestPlaytimeStreak = currentStreak;
			}
		}
	}

	/// <summary>
	/// Records only in memory; nothing here writes the save file.
	/// </summary>
	internal class OverallStatsSave : SingletonMonoBehaviour<OverallStatsSave>
	{
		readonly XmlSaveFile saveFile = SingletonMonoBehaviour<XmlSaveFile>.Instance;

		public void RecordRun(RunOverallStats attemptStats)
		{
			saveFile.saveData.overallStats.RecordAttempt(attemptStats);
		}
	}
}
