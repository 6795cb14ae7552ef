/*
 * Sets the attached Text to the localized string for textID once at Start, skipping it when textID
 * is empty or localization was switched off.
 */
using UnityEngine;
using UnityEngine.UI;
using PMod;

//	UITextにアタッチして使用、ローカライズ化するタクスト。
//	翻訳対象ファイルのリストを編集してから使用すること
//	DefineEnumのLANGUAGEと一緒に設定する。

/// <summary> 使用非推奨です。他のUIによるテキスト書き換え時に上書きされてしまう時の対処用。 </summary>
[RequireComponent(typeof(Text))]
public class UITextLocalizer : MonoBehaviour {

	[SerializeField][Tooltip("Resources/System/System.XLSXの<TEXT_ID>を指定")]
	string textID;

	GlobalWork gWork;

	/// <summary> UIに記入してあるIDを呼ばれた側は知る必要がある場合があるので </summary>
	public string GetTextId()
	{
		return textID;
	}
	/// <summary> 呼ばれた側、上から他のテキストで上書きしたときに利用。 </summary>
	public void SetEnabled( bool enabled )
	{
		// Takes effect only before Start runs; after that the text has already been written.
		shouldLocalize = enabled;
	}

	bool shouldLocalize = true;

	/// <summary> 使用非推奨。強制取得。ランタイムしか通らない。 </summary>
	public string GetLocalString()
	{
		// Reads through PModStrings rather than the game's localizer, whatever shouldLocalize is.
		return PModStrings.GetLocalString(textID);
	}


	void Start () {
		if( textID.Length > 0 && shouldLocalize )
		{
			gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
			GetComponent<Text>().text = gWork.localKingText.GetLocaliseText( textID, (int)gWork.language );
		}
	}

}
