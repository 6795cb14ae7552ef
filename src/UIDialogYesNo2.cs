using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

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
		UIDialogYesNo.Answer(this, ref selectedYes, eventYes, eventNo, eventCancel);
	}
}
