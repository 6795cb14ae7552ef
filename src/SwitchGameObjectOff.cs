using UnityEngine;

public class SwitchGameObjectOff : MonoBehaviour
{
#if !UNITY_SWITCH
	private void Awake()
	{
		gameObject.SetActive(true);
	}
#endif
}
