using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using MyGame;

/// <summary>
/// はい・いいえダイアログ
/// While shown, left and right choose, decide answers the choice and cancel answers cancel; the
/// answer closes the dialog first, then calls its event.
/// </summary>
public class UIDialogYesNo : MonoBehaviour
{
	public TextMeshProUGUI textMP_description;
	public Text text_yes;
	public Text text_no;
	public UnityEvent _eventYes = new UnityEvent();
	public UnityEvent _eventNo = new UnityEvent();
	public UnityEvent _eventCancel = new UnityEvent();
	public bool selectedYes = true;

	void OnEnable()
	{
		selectedYes = true;
	}

	void Update()
	{
		Answer(this, ref selectedYes, _eventYes, _eventNo, _eventCancel);
	}

	/// <summary>
	/// One frame of a yes/no dialog's input, for this dialog and UIDialogYesNo2.
	/// </summary>
	internal static void Answer(MonoBehaviour dialog, ref bool selectedYes, UnityEvent eventYes, UnityEvent eventNo, UnityEvent eventCancel)
	{
		InputController input = SingletonMonoBehaviour<InputController>.Instance;
		if (input.Pad(0).IsDown(InputStatus.KeyMap.Left) || input.Pad(0).IsDown(InputStatus.KeyMap.Right))
		{
			selectedYes = !selectedYes;
		}
		if (input.IsSelectDown(0))
		{
			dialog.gameObject.SetActive(false);
			(selectedYes ? eventYes : eventNo).Invoke();
		}
		else if (input.IsChancelDown(0))
		{
			dialog.gameObject.SetActive(false);
			eventCancel.Invoke();
		}
	}
}
