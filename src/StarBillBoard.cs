using UnityEngine;

public class StarBillBoard : MonoBehaviour
{
    [SerializeField]
    private Camera _camera = null;

    [SerializeField]
    private Transform _tran_parent = null;

    private float _distance = 0;


    // Start is called before the first frame update
    void Start()
    {
        // The camera-to-parent distance is fixed once here and kept afterwards.
        _distance = Vector3.Distance(_camera.transform.position, _tran_parent.position);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetCamera(Camera camera)
    {
        _camera = camera;
    }

    private void LateUpdate()
    {
        // The parent is placed on the camera's forward axis at that fixed distance, so it stays
        // centred in view as the camera moves.
        _tran_parent.position = _camera.transform.position + _camera.transform.forward * _distance;

        // カメラの方を向く
        Vector3 lookNoKakudo = _camera.transform.position;
        _tran_parent.LookAt(lookNoKakudo);
    }
}
