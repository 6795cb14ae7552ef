/*
 * Spins a target transform about Z at _speedAngle degrees per second with fixed X and Y angles,
 * and from each enable on pulses a sprite's alpha between _minAlpha and _maxAlpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OzonEffector : MonoBehaviour
{
    [SerializeField]
    private Transform _tran_target;
    [SerializeField]
    private SpriteRenderer _spriteRenderer;
    [SerializeField]
    private float _startAlpha=1;
    [SerializeField]
    private float _speedAlpha = 0.4f;
    [SerializeField]
    private float _speedAngle = 10f;
    [SerializeField]
    private float _minAlpha = 0.4f;
    [SerializeField]
    private float _maxAlpha = 0.5f;
    [SerializeField]
    private float _angleX;
    [SerializeField]
    private float _angleY;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private float _angle;
    // Update is called once per frame
    void Update()
    {
        // _angle grows without wrapping; Quaternion.Euler accepts any angle.
        _angle += _speedAngle * Time.deltaTime;
        _tran_target.rotation = Quaternion.Euler(_angleX,_angleY,_angle);
    }

    private void OnEnable()
    {
        Color tc = _spriteRenderer.color;
        // Each enable restarts the pulse from _startAlpha.
        tc.a = _startAlpha;
        _spriteRenderer.color = tc;
        StartCoroutine(StartChangeAlpha());
    }

    /// <summary>
    /// Fades down at 0.3 times _speedAlpha and up at full _speedAlpha per second; with the defaults
    /// the fall from 0.5 to 0.4 takes about 0.83 s and the rise about 0.25 s. The first fall starts
    /// from _startAlpha.
    /// </summary>
    IEnumerator StartChangeAlpha()
    {
        while (true)
        {
            Color c = _spriteRenderer.color;
            while (c.a > _minAlpha)
            {
                c.a += -0.3f*_speedAlpha * Time.deltaTime;
                _spriteRenderer.color = c;
                yield return null;
            }
            while (c.a < _maxAlpha)
            {
                c.a += _speedAlpha * Time.deltaTime;
                _spriteRenderer.color = c;
                yield return null;
            }
            yield return null;
        }
    }
}
