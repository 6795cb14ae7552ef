/*
 * Fades an Image's canvas alpha down to zero and back up to one, looping for as long as the object
 * stays enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Flasher : MonoBehaviour {

	[SerializeField] Image _image;

	// Use this for initialization
	void Start () {
		
	}

	void OnEnable()
	{
		StartCoroutine (StartFlash ());
	}

	// Update is called once per frame
	void Update () {
		
	}

	IEnumerator StartFlash()
	{
		CanvasRenderer render = _image.canvasRenderer;

		while (true)
		{
			float alpha = render.GetAlpha ();

			while(alpha > 0f)
			{
				// At 2 per second, a full fade from 1 to 0 takes about half a second.
				alpha -= 2f * Time.deltaTime;

				render.SetAlpha (alpha);

				yield return null;
			}

			while(alpha < 1f)
			{
				alpha += 2f * Time.deltaTime;

				render.SetAlpha (alpha);

				yield return null;
			}
		}
	}
}
