using UnityEngine;
using UnityEngine.UI;
using MyGame;

/// <summary>
/// ボタン名の表示 (shows the name of a pad button in this object's Text)
/// </summary>
public class UIControllerTextLocalizer : MonoBehaviour
{
	public void SetKeyMap(InputStatus.KeyMap key)
	{
		GetComponent<Text>().text = PMod.PModStrings.KeyMapToString(key);
	}
}
