using UnityEngine;

public class FixRotation : MonoBehaviour {

	[SerializeField]Transform _tran;
	Quaternion _rot;
	// Use this for initialization
	void Start()
	{
		_rot = _tran.rotation;
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	/// <summary>
	/// Runs after Update and animation each frame, so the rotation captured in Start wins over
	/// other changes.
	/// </summary>
	void LateUpdate()
	{
		_tran.rotation = _rot;
	}

	/// <summary>
	/// Reapplies the stored rotation for callers outside LateUpdate.
	/// </summary>
	public void FreeUpdate()
	{
		_tran.rotation = _rot;
	}
}
