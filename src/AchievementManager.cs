using Steamworks;

/// <summary>
/// 実績 (Steam のトロフィー)
/// </summary>
public static class AchievementManager
{
	public enum TrophyName
	{
		Trophy1,
		Trophy2,
		Trophy3,
		Trophy4,
		Trophy5,
		Trophy6,
		Trophy7,
		Trophy8,
		Trophy9,
		Trophy10,
	}

	/// <summary>
	/// Unlocks one achievement and stores it; does nothing while Steam is not running.
	/// </summary>
	public static void UnlockAchievement(TrophyName trophy)
	{
		if (!SteamManager.Initialized)
		{
			return;
		}
		SteamUserStats.SetAchievement(trophy.ToString());
		SteamUserStats.StoreStats();
	}

	public static void AllClearAchievement()
	{
		foreach (TrophyName trophy in System.Enum.GetValues(typeof(TrophyName)))
		{
			UnlockAchievement(trophy);
		}
	}
}
