using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MyGame;

/// <summary>
/// はい・いいえダイアログ (uGUI Text; the caller sets the first choice with selectedYes)
/// </summary>
public class UIDialogYesNo2 : MonoBehaviour
{
	public Text text_description;
	public UnityEvent eventYes = new UnityEvent();
	public UnityEvent eventNo = new UnityEvent();
	public UnityEvent eventCancel = new UnityEvent();
	public bool selectedYes;

	void Update()
	{
		InputController input = SingletonMonoBehaviour<InputController>.Instance;
		if (input.Pad(0).IsDown(InputStatus.KeyMap.Left) || input.Pad(0).IsDown(InputStatus.KeyMap.Right))
		{
			selectedYes = !selectedYes;
		}
		if (input.IsSelectDown(0))
		{
			gameObject.SetActive(false);
			(selectedYes ? eventYes : eventNo).Invoke();
		}
		else if (input.IsChancelDown(0))
		{
			gameObject.SetActive(false);
			eventCancel.Invoke();
		}
	}
}
