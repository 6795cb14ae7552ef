using UnityEngine;
using UnityEngine.Events;
using TMPro;
using MyGame;

/// <summary>
/// 確認ダイアログ (one button: decide answers yes, cancel answers cancel; either closes it)
/// </summary>
public class UIDialogOne : MonoBehaviour
{
	public TextMeshProUGUI textMP_description;
	public UnityEvent _eventYes = new UnityEvent();
	public UnityEvent _eventCancel = new UnityEvent();

	void Update()
	{
		Answer(this, _eventYes, _eventCancel);
	}

	/// <summary>
	/// One frame of a one-button dialog's input, for this dialog and UIDialogOne2.
	/// </summary>
	internal static void Answer(MonoBehaviour dialog, UnityEvent eventYes, UnityEvent eventCancel)
	{
		InputController input = SingletonMonoBehaviour<InputController>.Instance;
		if (input.IsSelectDown(0))
		{
			dialog.gameObject.SetActive(false);
			eventYes.Invoke();
		}
		else if (input.IsChancelDown(0))
		{
			dialog.gameObject.SetActive(false);
			eventCancel.Invoke();
		}
	}
}
