using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 確認ダイアログ (uGUI Text; decide answers yes, cancel answers cancel; either closes it)
/// </summary>
public class UIDialogOne2 : MonoBehaviour
{
	public Text text_description;
	public UnityEvent eventYes = new UnityEvent();
	public UnityEvent eventCancel = new UnityEvent();

	void Update()
	{
		UIDialogOne.Answer(this, eventYes, eventCancel);
	}
}
