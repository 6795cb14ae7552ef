using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MyGame;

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
		InputController input = SingletonMonoBehaviour<InputController>.Instance;
		if (input.IsSelectDown(0))
		{
			gameObject.SetActive(false);
			eventYes.Invoke();
		}
		else if (input.IsChancelDown(0))
		{
			gameObject.SetActive(false);
			eventCancel.Invoke();
		}
	}
}
