using UnityEngine;

/// <summary>
/// ゲーム全体の定数
/// </summary>
public static class Define
{
	// int フラグ
	public const int OFF = 0;
	public const int ON = 1;
	public const int FALSE = 0;
	public const int TRUE = 1;

	// プレイヤー番号 (2人分の配列の添字)
	public const int PLAYER_1 = 0;
	public const int PLAYER_2 = 1;
	public const int PLAYER_MAX = 2;

	/// <summary>
	/// The last mono index: the mono table has 1718 records (ObjectVolumeCalc reads 1718), 0 to 1717.
	/// </summary>
	public const int MONO_IDX_MAX = 1717;
	public const int MONO_IDX_COUNT = MONO_IDX_MAX + 1;

	/// <summary>
	/// The last category number (the third '_' field of CATEGORY_ID, kept in the short
	/// u8MonoCategory). The data that would fix it is not here, so it is the u8 range.
	/// </summary>
	public const int CATEGORY_IDX_MAX = 255;

	/// <summary>
	/// Rows of the rating diameter table (GlobalWork.ratingDiameter).
	/// </summary>
	public const int GD_RATING_N_TBL_COUNT = 4;

	/// <summary>
	/// Sets the layer of the object, and of all its children when children is true.
	/// </summary>
	public static void SetLayer(GameObject obj, int layer, bool children = true)
	{
		if (obj == null)
		{
			return;
		}
		obj.layer = layer;
		if (!children)
		{
			return;
		}
		foreach (Transform child in obj.transform)
		{
			SetLayer(child.gameObject, layer, true);
		}
	}
}
