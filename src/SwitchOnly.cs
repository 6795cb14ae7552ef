/*
 * Deactivates its own GameObject when Start runs, on every platform.
 */
using UnityEngine;

public class SwitchOnly : MonoBehaviour
{
	private void Start()
	{
		gameObject.SetActive(false);
	}
}
