/*
 * Shows one name slot: a text label when the name may be drawn, otherwise a bar image in its
 * place, plus the slot's mono ID.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MyGame;

public class NameSelectable : ISelectable
{
	[SerializeField]
	private Text _text_name = null;

	[SerializeField]
	private Image _image_bar = null;

	[SerializeField]
	private NameSelector _selector = null;

	public string monoID;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetName(string name, bool canDraw)
	{
		this._text_name.text = name;
		this._text_name.enabled = canDraw;
		// The bar and the label are always opposite, so exactly one of them shows.
		this._image_bar.enabled = !canDraw;
	}
}
