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
		InputController input = SingletonMonoBehaviour<InputController>.Instance;
		if (input.IsSelectDown(0))
		{
			gameObject.SetActive(false);
			_eventYes.Invoke();
		}
		else if (input.IsChancelDown(0))
		{
			gameObject.SetActive(false);
			_eventCancel.Invoke();
		}
	}
}
