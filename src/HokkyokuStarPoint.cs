/*
 * Rotates an object about its local Z axis while active, at _rotate_speed degrees per second;
 * _reverse sets the direction. Selected and Show start the rotation, while NotSelected and Hide
 * stop it. Show and Hide also toggle the animator's object.
 */
using UnityEngine;

public class HokkyokuStarPoint : IStarPoint
{
	[SerializeField] private Animator _animator;
	[SerializeField] private GameObject _go_ozon;
	[SerializeField] private GameObject _obj_rotate;
	[SerializeField] private float _rotate_speed = 60f;
	private float angle = 0f;
	[SerializeField] private bool _reverse = false;

	bool is_active = false;

	// Start is called before the first frame update
	void Start()
	{
		NotSelected();
		_go_ozon.SetActive(true);
	}

	// Update is called once per frame
	void Update()
	{
		if (is_active) {
			// The rotation is applied before the angle advances, and the angle is kept between
			// pauses. At 60 degrees per second, 0.5 s adds 30 degrees.
			_obj_rotate.transform.localRotation = Quaternion.AngleAxis(angle, new Vector3(0, 0, 1));
			if (_reverse) {
				angle += _rotate_speed * Time.deltaTime;
			}
			else {
				angle -= _rotate_speed * Time.deltaTime;
			}
		}
	}

	public override void Selected() {
		if (_animator.enabled == false) {
			_animator.enabled = true;
		}
		is_active = true;
	}

	public override void NotSelected() {
		is_active = false;
	}

	public override void Show() {
		_animator.gameObject.SetActive(true);
		is_active = true;
	}

	public override void Hide() {
		_animator.gameObject.SetActive(false);
		is_active = false;
	}
}
