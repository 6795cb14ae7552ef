/*
 * Plays a brief pop on one of two images. StartEffector picks the left or right effect from the
 * key. Each effect scales its image to 1.5 times the size cached in Start for 0.25 seconds, then
 * restores it. Start must run before any effect, because the cached sizes are read there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyGame;

public class LREffector : MonoBehaviour {

    [SerializeField]
    private Image _image_L;
    [SerializeField]
    private Image _image_R;

    private InputController _input;

    private bool _isRunningPageEffect = false;

    private Vector2 _scaleL;
    private Vector2 _scaleR;

    // Use this for initialization
    private void Start()
    {
        _input = SingletonMonoBehaviour<InputController>.Instance;

        _scaleL = _image_L.rectTransform.localScale;
        _scaleR = _image_R.rectTransform.localScale;
    }

    // Update is called once per frame
    private void Update()
    {

    }

    /// <summary>
    /// Yielding the nested coroutine makes a caller that yields on this wait the full 0.25 seconds;
    /// keys other than L1 and R1 finish at once.
    /// </summary>
    public IEnumerator StartEffector(InputStatus.KeyMap keyMap)
    {
        if (keyMap == InputStatus.KeyMap.L1)
        {
            yield return StartCoroutine(L1Effect());
        }
        if (keyMap == InputStatus.KeyMap.R1)
        {
            yield return StartCoroutine(R1Effect());
        }
    }

    private IEnumerator L1Effect()
    {
        _image_L.transform.localScale = new Vector3(_scaleL.x * 1.5f, _scaleL.y * 1.5f, 1);
        yield return new WaitForSeconds(0.25f);
        _image_L.transform.localScale = _scaleL;
    }

    private IEnumerator R1Effect()
    {
        _image_R.transform.localScale = new Vector3(_scaleR.x * 1.5f, _scaleR.y * 1.5f, 1);
        yield return new WaitForSeconds(0.25f);
        _image_R.transform.localScale = _scaleR;
    }
}
