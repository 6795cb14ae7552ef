/// <summary>
///	該当UIにアタッチすることにより、キーコンフィグ情報を取得してテキスト表示に反映します。
///	InputController.cs参照
/// </summary>

using UnityEngine;
using UnityEngine.UI;
using MyGame;


[RequireComponent(typeof(Text))]
public class UITextGamepad : MonoBehaviour {

	[SerializeField][Tooltip("InputController.cs参照")]
	InputStatus.KeyMap keyMap;


	// Use this for initialization
	void Start () {
		// The label is read only once, at Start, so a later change to the key config does not
		// update this text.
		string str = SingletonMonoBehaviour<InputController>.Instance.GetKeyCodeString(keyMap);
		GetComponent<Text>().text = str;
	}
}
