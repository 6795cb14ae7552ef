/*
 * Turns this object to face the camera every frame and makes a parent transform pulse between its
 * starting scale and twice that scale. OnEnable starts the pulsing coroutine, Selecting stops it
 * and holds the parent at double size, and Unselected starts it again. The _called and _stoped
 * flags keep a second run from starting on top of the first and end the pulse loop.
 */
using UnityEngine;
using System.Collections;

public class EternalBillboarder : MonoBehaviour
{
	#region parameters
	[SerializeField]  private Transform _tran_parent;
	[SerializeField]  private Camera    _camera;

	private Vector3   _initScale;
	private Coroutine _coroutine;
	private bool      _called;
	private bool      _stoped;
	#endregion

	private void Start()
	{
		_initScale = _tran_parent.localScale;
	}

	private void Update()
	{
		// Points forward along the camera's back direction and uses the camera's up, so the object
		// lies parallel to the view plane and rolls with the camera instead of aiming at the
		// camera's position.
		transform.LookAt(transform.position + _camera.transform.rotation*Vector3.back
			, _camera.transform.rotation * Vector3.up);
	}

	private void OnEnable()
	{
		_stoped    = false;
		_called    = false;
		_coroutine = StartCoroutine(ChangeScale());
	}

	/// <summary>
	/// Scales only x and y, by one starting-scale unit per second, so a swing from 1x to 2x takes
	/// about one second; z stays unchanged.
	/// </summary>
	private IEnumerator ChangeScale()
	{
		// Leaves at once when a run is already marked active, which is why the callers reset
		// _called before restarting.
		if (_called)
			yield break;

		_called = true;

		//scale small
		while(_tran_parent.localScale.x > _initScale.x * 1)
		{
			yield return null;
			var tmp = _tran_parent.localScale;
			tmp.x -= _initScale.x * 1 * Time.deltaTime;
			tmp.y -= _initScale.y * 1 * Time.deltaTime;
			_tran_parent.localScale = tmp;
		}

		//scale big
		while (_tran_parent.localScale.x < _initScale.x * 2)
		{
			yield return null;
			var tmp = _tran_parent.localScale;
			tmp.x += _initScale.x * 1 * Time.deltaTime;
			tmp.y += _initScale.y * 1 * Time.deltaTime;
			_tran_parent.localScale = tmp;
		}

		// Repeats the shrink and grow cycle for as long as _stoped stays false.
		while (!_stoped)
		{
			//scale small
			while (_tran_parent.localScale.x > _initScale.x * 1)
			{
				yield return null;
				var tmp = _tran_parent.localScale;
				tmp.x -= _initScale.x * 1 * Time.deltaTime;
				tmp.y -= _initScale.y * 1 * Time.deltaTime;
				_tran_parent.localScale = tmp;
			}

			//scale big
			while (_tran_parent.localScale.x < _initScale.x * 2)
			{
				yield return null;
				var tmp = _tran_parent.localScale;
				tmp.x += _initScale.x * 1 * Time.deltaTime;
				tmp.y += _initScale.y * 1 * Time.deltaTime;
				_tran_parent.localScale = tmp;
			}
		}
	}

	public void Selecting()
	{
		if (_coroutine != null)
		{
			StopCoroutine(_coroutine);
			_called = false;
		}
		_stoped				= true;
		// Sets all three axes to double the starting scale, z included: a start of (1, 1, 1)
		// becomes (2, 2, 2).
		_tran_parent.localScale = _initScale * 2f;
	}

	public void Unselected()
	{
		if (_coroutine != null)
		{
			StopCoroutine(_coroutine);
		}
		// Both flags are cleared before restarting; otherwise the _called guard at the top of
		// ChangeScale would end the new run immediately.
		_stoped				= false;
		_called				= false;
		_coroutine			= StartCoroutine(ChangeScale());
	}
}
