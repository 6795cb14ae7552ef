using UnityEngine;
using UnityEngine.Events;

public class GameDebugSelectable : ISelectable
{
	/// <summary>
	/// The event is public and created here, so handlers can be bound in the inspector.
	/// </summary>
	public UnityEvent uEvent = new UnityEvent();

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
