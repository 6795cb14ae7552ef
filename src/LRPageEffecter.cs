/*
 * Cycles a page number between 1 and a maximum, using the L1 and R1 keys of pad 0 or clicks
 * reported by a VSButtonClick on the same object. Each frame, Update turns the input into a
 * page-down or page-up coroutine. That coroutine wraps the number, raises _pageChanged, refreshes
 * the page text, tints the page image and then blocks further changes for 0.25 seconds through
 * _isRunningPageEffect. On frames with no input, Update restores the normal tint and the arrow
 * scales cached in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyGame;
using UnityEngine.Events;

public class LRPageEffecter : MonoBehaviour
{
    [System.Serializable]
    private class MyIntEvent : UnityEvent<int> { }
    [SerializeField]
    private MyIntEvent _pageChanged = new MyIntEvent();

    [SerializeField]
    private Text _textPage;
    [SerializeField]
    private Text _textPageMax;

    [SerializeField]
    private Text _textL1;
    [SerializeField]
    private Text _textR1;

    [SerializeField]
    private Image _imagePage;

    [SerializeField]
    private Image _image_L;
    [SerializeField]
    private Image _image_R;

    [SerializeField]
    private Color _colorPageNormal;
    [SerializeField]
    private Color _colorPageUp;

    private InputController _input;
    
    private int _pageCount = 1;
    private int _maxPageCount = 4;

    private bool _isRunningPageEffect = false;
    
    private Vector2 _scaleL;
    private Vector2 _scaleR;

    /// <summary>
    /// Holds the click for the current frame only: -1 none, 0 left, 1 right.
    /// </summary>
    int mouseSelectLR = -1;

    VSButtonClick btnClick;

	// Use this for initialization
	void Start ()
    {
        btnClick = GetComponent<VSButtonClick>();

        // シングルトン取得
        _input = SingletonMonoBehaviour<InputController>.Instance;
        
        _scaleL = _image_L.rectTransform.localScale;
        _scaleR = _image_R.rectTransform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        mouseSelectLR = -1;
        if(btnClick.ClickIndex >= 0)
        {
            mouseSelectLR = btnClick.ClickIndex;
            // Consuming the index makes one click turn exactly one page.
            btnClick.ClickIndex = -1;
        }

		if (_input.Pad(0).IsPush(InputStatus.KeyMap.L1) ||
            mouseSelectLR == 0)
        {   
            StartCoroutine(PageL1Effect());            
        }
		if (_input.Pad(0).IsPush(InputStatus.KeyMap.R1) ||
            mouseSelectLR == 1)
		{
            StartCoroutine(PageR1Effect());
		}
        
		if (_input.Pad(0).IsPush(InputStatus.KeyMap.L1) == false
            &&  _input.Pad(0).IsPush(InputStatus.KeyMap.R1) == false
            && mouseSelectLR == -1)
        {
            _imagePage.color = _colorPageNormal;

            _image_L.transform.localScale = _scaleL;
            _image_R.transform.localScale = _scaleR;
        }
    }

    private IEnumerator PageL1Effect()
    {
        // While a change is pending the coroutine ends at once. If L1 and R1 arrive in the same
        // frame, this one runs up to its yield first and sets the flag, so the page-up call that
        // follows does nothing.
        if(_isRunningPageEffect == false)
        {
            _isRunningPageEffect = true;

            _pageCount -= 1;
            // Wraps downward: with a maximum of 4, page 1 becomes 0 here and is reset to 4.
            if (_pageCount < 1)
            {
                _pageCount = _maxPageCount;
            }

            _pageChanged.Invoke(_pageCount);
            _textPage.text = _pageCount.ToString();

            // Only pad presses enlarge the arrow. This runs inside the Update that started it, so
            // the field still holds this frame's click.
            if (mouseSelectLR == -1)
            {
                _image_L.transform.localScale = new Vector3(_scaleL.x * 1.5f, _scaleL.y * 1.5f, 1);
            }

            _imagePage.color = _colorPageUp;

            yield return new WaitForSeconds(0.25f);

            _isRunningPageEffect = false;
        }        
    }

    private IEnumerator PageR1Effect()
    {

        if (_isRunningPageEffect == false)
        {
            _isRunningPageEffect = true;

            _pageCount += 1;
            if (_pageCount > _maxPageCount)
            {
                _pageCount = 1;
            }

            _pageChanged.Invoke(_pageCount);
            _textPage.text = _pageCount.ToString();

            if (mouseSelectLR == -1)
            {
                _image_R.transform.localScale = new Vector3(_scaleR.x * 1.5f, _scaleR.y * 1.5f, 1);
            }

            _imagePage.color = _colorPageUp;

            yield return new WaitForSeconds(0.25f);

            _isRunningPageEffect = false;
        }
    }

    public void SetPageCount(int nowPage, int maxPage)
    {
        // Sets the page without raising _pageChanged and without range checks.
        _pageCount = nowPage;
        _maxPageCount = maxPage;
        _textPage.text = _pageCount.ToString();
        _textPageMax.text = _maxPageCount.ToString();
    }
}
