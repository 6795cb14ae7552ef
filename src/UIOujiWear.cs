using UnityEngine;
using PMod.Save;

/// <summary>
/// 王子の着せ替え表示
/// </summary>
public class UIOujiWear : MonoBehaviour
{
	/// <summary>
	/// Whether the prince wears the camera present.
	/// </summary>
	public static bool HaveACamera()
	{
		return PresentsSave.Instance.IsPresentEquipped((int)PRESENT_TAG.CAMERA);
	}

	/// <summary>
	/// Puts the equipped presents on the prince shown here.
	/// </summary>
	public void WearItem()
	{
		SingletonMonoBehaviour<GlobalManager>.Instance.OujiEquipItem(gameObject);
	}
}
