/*
 * Shows the child lines flagged for bulk drawing at start and hides the rest. Once _starLine
 * reports it has ended, Update activates every child still inactive, each frame.
 */
using UnityEngine;

public class LineDirector : MonoBehaviour
{
	[SerializeField]
	private StarLine _starLine;
	[SerializeField]
	private StarLine[] _children;

	// Use this for initialization
	void Start()
	{
		foreach (StarLine starLine in _children)
		{
			if (starLine.GetBulkDraw())
			{
				starLine.gameObject.SetActive(true);
			}
			else
			{
				starLine.gameObject.SetActive(false);
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (_starLine.IsEnd() == false) { return; }
		foreach (StarLine starLine in _children)
		{
			if (starLine.gameObject.activeSelf == false)
			{
				starLine.gameObject.SetActive(true);
			}
		}
	}
}
