/*
 * Implements the IStarPoint overrides for a star marker whose only behavior is showing or hiding
 * _go_star; the selection calls do nothing.
 */
using UnityEngine;

public class EternalStarPoint : IStarPoint
{
	#region parameters
	[SerializeField] private GameObject _go_star;
	#endregion

	private void Start()
	{
		
	}

	private void Update()
	{
		
	}

	public override void Selected()
	{
		
	}

	public override void NotSelected()
	{
		

	}

	public override void Show()
	{
		_go_star.SetActive(true);
	}

	public override void Hide()
	{
		_go_star.SetActive(false);
	}
}
