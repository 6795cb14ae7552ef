using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// ボタンのクリック番号 (the index of the button clicked, -1 when none)
/// The buttons are the children of this object, numbered in order.
/// </summary>
public class VSButtonClick : MonoBehaviour, IPointerDownHandler
{
	public int ClickIndex { get; set; } = -1;

	public void OnPointerDown(PointerEventData eventData)
	{
		GameObject pressed = eventData.pointerPress;
		for (int i = 0; pressed != null && i < transform.childCount; i++)
		{
			if (pressed.transform.IsChildOf(transform.GetChild(i)))
			{
				ClickIndex = i;
				return;
			}
		}
	}
}
