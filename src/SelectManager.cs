using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ミッション前の講義 (Select シーン) と星座の名前・評価
/// </summary>
public class SelectManager : MonoBehaviour
{
	/// <summary>
	/// An URSA result: the name text ID of the bear that counts and its rating text
	/// (UI_SYS_110 to UI_SYS_114 for A to E; empty when no bear was caught).
	/// </summary>
	public class BearData
	{
		public string resultName = string.Empty;
		public string resultSize = string.Empty;
	}

	/// <summary>
	/// A TAURUS result, as BearData for the cows.
	/// </summary>
	public class CowData
	{
		public string resultName = string.Empty;
		public string resultSize = string.Empty;
	}

	/// <summary>
	/// Starts the lecture's mission: the mission data must already be loaded.
	/// </summary>
	public void gTj_InitLecture()
	{
		StartCoroutine(SingletonMonoBehaviour<GlobalManager>.Instance.LoadSinglePlayerGame(false));
	}

	public static string GetConstellationName(GlobalWork gWork, DefineEnum.GAMEINFO_MIS mission)
	{
		return PMod.PModStrings.GetLocalMissionName(mission);
	}

	/// <summary>
	/// URSA and TAURUS give the name of the bear or cow that counts (the one passed, or else the one
	/// caught in this game); the other constellations give the share of their stars caught.
	/// </summary>
	public static string GetConstellationRate(DefineEnum.GAMEINFO_MIS mission, GlobalWork gWork, int count, bool isResult, string resultName = "", string resultSize = "")
	{
		if (mission == DefineEnum.GAMEINFO_MIS.URSA || mission == DefineEnum.GAMEINFO_MIS.TAURUS)
		{
			string name = resultName;
			if (string.IsNullOrEmpty(name))
			{
				name = mission == DefineEnum.GAMEINFO_MIS.URSA ? GetBearData(gWork).resultName : GetCowData(gWork).resultName;
			}
			return string.IsNullOrEmpty(name) ? string.Empty : gWork.localKingText.GetLocaliseText(name, (int)gWork.language);
		}
		int max = GlobalManager.GetConstellationMaximum(mission);
		if (max == 0)
		{
			return count.ToString();
		}
		return Mathf.Min(100, count * 100 / max) + "%";
	}

	public static int GetBearMonoIndex(GlobalWork gWork)
	{
		return GetCaughtIndex(gWork, gWork.bearTypes);
	}

	public static int GetCowMonoIndex(GlobalWork gWork)
	{
		return GetCaughtIndex(gWork, gWork.cowTypes);
	}

	public static BearData GetBearData(GlobalWork gWork)
	{
		return GetBearData(GetBearMonoIndex(gWork));
	}

	public static CowData GetCowData(GlobalWork gWork)
	{
		return GetCowData(GetCowMonoIndex(gWork));
	}

	public static BearData GetBearData(int monoIndex)
	{
		var data = new BearData();
		Rate(SingletonMonoBehaviour<GlobalWork>.Instance.bearTypes, monoIndex, out data.resultName, out data.resultSize);
		return data;
	}

	public static CowData GetCowData(int monoIndex)
	{
		var data = new CowData();
		Rate(SingletonMonoBehaviour<GlobalWork>.Instance.cowTypes, monoIndex, out data.resultName, out data.resultSize);
		return data;
	}

	/// <summary>
	/// The first of the types (listed best first) that player 1 has caught, or 0 when none.
	/// </summary>
	private static int GetCaughtIndex(GlobalWork gWork, List<int> types)
	{
		var caught = gWork.dicCollectedProps != null ? gWork.dicCollectedProps[Define.PLAYER_1] : null;
		foreach (int type in types)
		{
			int num;
			if (caught != null && caught.TryGetValue(type, out num) && num > 0)
			{
				return type;
			}
		}
		return 0;
	}

	/// <summary>
	/// Two types to a rating, best first: A (UI_SYS_110) down to E (UI_SYS_114).
	/// </summary>
	private static void Rate(List<int> types, int monoIndex, out string resultName, out string resultSize)
	{
		int place = types.IndexOf(monoIndex);
		if (monoIndex == 0 || place < 0)
		{
			resultName = string.Empty;
			resultSize = string.Empty;
			return;
		}
		resultName = PMod.PModStrings.GetPropNameStringID(monoIndex);
		resultSize = "UI_SYS_11" + Mathf.Min(place / 2, 4);
	}
}
