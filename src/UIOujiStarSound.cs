using UnityEngine;
using MyGame;

/// <summary>
/// 王子の星のサウンド画面 (shown until cancel)
/// </summary>
public class UIOujiStarSound : MonoBehaviour
{
	private bool isShowing;

	public void Show(MonoBehaviour caller)
	{
		isShowing = true;
		gameObject.SetActive(true);
	}

	public bool Showing()
	{
		return isShowing;
	}

	void Update()
	{
		if (isShowing && SingletonMonoBehaviour<InputController>.Instance.IsChancelDown(0))
		{
			isShowing = false;
			gameObject.SetActive(false);
		}
	}
}
