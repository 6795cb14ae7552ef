namespace MyGame
{
	/// <summary>
	/// インゲームのシナリオ
	/// </summary>
	public class InGameScenario
	{
		/// <summary>
		/// Missions that draw the size number smaller (StringHelper). None of this game's missions
		/// (DefineEnum.GAMEINFO_MIS) is one of them, so the ids follow GAMEINFO_MIS_MAX.
		/// </summary>
		public enum eMISSION_ID
		{
			SORT_STAR = DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_MAX + 1,
			SORT_MOON,
			SORT_SUN,
			SORT_MOON2,
			LACE_SLOW,
			LACE_FAST,
		}
	}
}
