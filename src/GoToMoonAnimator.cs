/*
 * When enabled, plays a sound effect, freezes the animator, then flies the parent transform in two
 * linear legs of about one second each: first to the return target, tilted by the angle given
 * through SetRot, then to the moon transform with a fixed facing. Shortly into the second leg a
 * fade to black starts, and the "UI_Moon" scene loads after it. SetRot must be called before
 * enabling, because the coroutine reads the angle before its first yield.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToMoonAnimator : MonoBehaviour
{
	[SerializeField] private Transform _tran_parent;
	[SerializeField] private Transform _tran_returnTarget;
	[SerializeField] private Transform _tran_moon;
	[SerializeField] private Fade2D _image_fade2D;

	[SerializeField] private Animator _animator_ouji;
	
	
	private float _rotZ; 

	void Start () {
		
	}
	

	void Update () {
		
	}

	private void OnEnable() {
		StartCoroutine(GoToMoon());
	}

	public void SetRot(float rotZ) {
		_rotZ = rotZ;
	}

	IEnumerator GoToMoon() {
		
		SingletonMonoBehaviour<SoundController>.Instance.Play(
			SoundController.eChannel.SE,
			SoundData.eClipGroup.SELECT,
			10,
			false,
			1,
			0,
			1,
			0);
		
		_animator_ouji.Play("peter_pan");
		// Speed zero holds the animation on whatever frame Play left it at, so it stays still
		// during the flight.
		_animator_ouji.speed = 0.0f;
		var parentPos = _tran_parent.position;
		_tran_parent.rotation = Quaternion.Euler(18.3f, 0, _rotZ + 180);
		
		float t = 0;
		// t grows by deltaTime, so the leg lasts about one second. Vector3.Lerp clamps t, so an
		// overshoot such as 1.02 on the last frame still lands exactly on the target.
		while (t < 1) {
			t += 1.0f * Time.deltaTime;
			_tran_parent.position = Vector3.Lerp(parentPos, _tran_returnTarget.position, t);
			yield return null;
		}
		
		
		_tran_parent.rotation = Quaternion.Euler(18.3f, 180, 0);
		
		bool sceneStart = false;

		parentPos = _tran_parent.position;
		t = 0;
		while (t < 1) {
			t += 1.0f * Time.deltaTime;

			// The flag starts the scene load only once, about 0.2 s into this leg. Adding the 1.5
			// s wait, the scene loads about 1.7 s in, roughly 0.7 s after the parent reaches the
			// moon.
			if (t > 0.2f && !sceneStart) {
				sceneStart = true;
				StartCoroutine(LoadMoonScene());
			}
			_tran_parent.position = Vector3.Lerp(parentPos, _tran_moon.position, t);
			yield return null;
		}
		
	}


	IEnumerator LoadMoonScene() {
		
		var baseFade2D = _image_fade2D;
		// The overlay fades from transparent black to opaque black. Reset is called after the
		// values are set and before the object is activated.
		baseFade2D.startColor = new Color(Color.black.r, Color.black.g, Color.black.b, 0f);
		baseFade2D.endColor = new Color(Color.black.r, Color.black.g, Color.black.b, 1f);
		baseFade2D.speed = 2.5f;
		baseFade2D.Reset();
		_image_fade2D.gameObject.SetActive(true);
			
		yield return new WaitForSeconds(1.5f);
				
		SceneManager.LoadScene("UI_Moon");
	}
}
