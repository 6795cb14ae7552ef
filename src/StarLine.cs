/*
 * Draws a line between two transforms, either growing from start to end over time or, after
 * SetBulkDraw, at full length at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarLine : MonoBehaviour
{
    [SerializeField]
    private Transform _tran_start = null;

    [SerializeField]
    private Transform _tran_end = null;

    [SerializeField]
    private LineRenderer _lineRenderer = null;

    [SerializeField]
    private float _speed = 4.0f;

    private float _now;
    private Vector3 _nowPos = new Vector3();

    private bool _bulkDraw = false;

    void Start()
    {
        if (_bulkDraw == false)
        {
            // Both points start at the start transform, so the line grows from zero length.
            _lineRenderer.SetPosition(0, _tran_start.position);
            _lineRenderer.SetPosition(1, _tran_start.position);
            _lineRenderer.startWidth = 0.1f;
            _lineRenderer.endWidth = 0.1f;
            _lineRenderer.startWidth = _lineRenderer.endWidth = 0.02f;
            _lineRenderer.material.SetColor("color", new Color(255, 255, 163));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_bulkDraw == false)
        {
            // _now grows by _speed per second; with the default of 4, the line reaches the end
            // after 0.25 seconds. Lerp clamps any _now above 1 to the end point, which IsEnd
            // compares against.
            _now = _now + _speed * Time.deltaTime;
            _nowPos = Vector3.Lerp(_tran_start.position, _tran_end.position, _now);
            _lineRenderer.SetPosition(1, _nowPos);
        }
    }

    public bool IsEnd()
    {
        return _bulkDraw ? true : _nowPos == _tran_end.position;
    }

    public bool GetBulkDraw()
    {
        return _bulkDraw;
    }
    
    public void SetBulkDraw()
    {
        // Setting the flag stops Update's growth and makes IsEnd return true at once.
        _bulkDraw = true;
        _lineRenderer.SetPosition(0, _tran_start.position);
        _lineRenderer.SetPosition(1, _tran_end.position);
        _lineRenderer.startWidth = 0.1f;
        _lineRenderer.endWidth = 0.1f;
        _lineRenderer.startWidth = _lineRenderer.endWidth = 0.02f;
        _lineRenderer.material.SetColor("color", new Color(255, 255, 163));
    }
}
