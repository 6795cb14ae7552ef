/*
 * Each frame while the parent is active, turns the parent to face the camera and orbits it around
 * the target at 30 degrees per second about its own back axis. It then restores the z value read
 * in Start and spins the moon about its local z axis.
 */
using UnityEngine;

using MyGame;

public class MoonRotator : MonoBehaviour
{
    [SerializeField] Transform _tran_parent;
    [SerializeField] Transform _tran_target;
    [SerializeField] Transform _tran_moon;
    [SerializeField] Camera _camera;
    GlobalWork _gWork;
    InputController _input;

    float _posZ;  // こやつが少しづつずれていく

    void Start()
    {
        _input= InputController.Instance;
        _gWork = GlobalWork.Instance;

        _posZ = _tran_parent.position.z;
    }

    void Update()
    {
        if (_tran_parent.gameObject.activeSelf)
        {
            _tran_parent.LookAt(_camera.transform.position);
            float t = Time.deltaTime;
            _tran_parent.RotateAround(_tran_target.position, _tran_parent.TransformDirection(Vector3.back), 30.0f * t);

            Vector3 tempPos = _tran_parent.position;
            // The orbit axis follows the parent's facing, and restoring z keeps the orbit in a
            // single z plane.
            tempPos.z = _posZ;
            _tran_parent.position = tempPos;

            // 月自身を回す
            _tran_moon.transform.rotation *= Quaternion.Euler(0, 0, -57.5f * 0.5f * t);
        }
    }
}
