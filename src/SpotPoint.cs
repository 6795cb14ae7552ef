/*
 * A spot marker on the map that cross-fades from a small look to a large look while selected.
 * Select starts the fade unless the spot is locked, and always reports to SpotScene through
 * SetPoint. NotSelect snaps back to the small look, stops the fade and reports through LeavePoint.
 * The flower window's scale is captured in Awake and restored on every enable, which undoes the
 * growth from EnlargeHanaWindowAnime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//****************************************************************
//
// マップ上でスポットの点
//
//****************************************************************

/// <summary>
/// マップ上でスポットの点
/// </summary>
public class SpotPoint : IPoint
{
    [SerializeField]
    private SpotScene _spotScene;       // スポットシーン

    [SerializeField]                    // アニメーション対象
    private CanvasGroup _canvasGroupBig;
    [SerializeField]
    private CanvasGroup _canvasGroupSmall;
    [SerializeField]
    public Image _image_hanaWindow;    // 花びらウィンドウ

    /// <summary>
    /// Guards against starting a second fade. Only NotSelect clears it, so selecting again without
    /// deselecting does not restart the fade.
    /// </summary>
    private bool _selecting;            // フラグ系
    
    /// <summary>
    /// Kept so that NotSelect can stop the running fade.
    /// </summary>
    private IEnumerator _routineWork;

    public bool locked;
    public string spotName;
    public GameObject goSpot;

    // アニメーション時のサイズ保存用
    private Vector2 _size;

    #region Unity standard function

    private void Awake()
    {
        _size = _image_hanaWindow.rectTransform.localScale;
    }

    private void OnEnable()
    {
        _image_hanaWindow.rectTransform.localScale = _size;
    }

    private void Start()
    {
        _canvasGroupBig.alpha = 0.0f;
        _canvasGroupSmall.alpha = 1.0f;
    }

    private void Update()
    {
    }
    #endregion

    #region public function

    /// <summary>
    /// オーバーライド関数：选択出来ない场合に呼ばれるやつ
    /// </summary>
    public override void CanNotSelect()
    {
    }

    /// <summary>
    /// オーバーライド関数：选択された时に呼ばれるやつ
    /// </summary>
    public override void Select()
    {
        if (!locked)
        {
            _routineWork = StartSelectingAnime();
            StartCoroutine(_routineWork);
        }
        _spotScene.SetPoint(this);
    }

    /// <summary>
    /// オーバーライド関数：非选択状态になったら呼ばれるやつ
    /// </summary>
    public override void NotSelect()
    {
        _canvasGroupBig.alpha = 0.0f;
        _canvasGroupSmall.alpha = 1.0f;
        _selecting = false;
        if (_routineWork != null)
        {
            StopCoroutine(_routineWork);
        }
        _spotScene.LeavePoint(this);
    }
    #endregion

    #region Coroutine

    /// <summary>
    /// 選択アニメーション
    /// </summary>
    private IEnumerator StartSelectingAnime()
    {
        if (!_selecting)
        {
            _selecting = true;
            // At 0.9 per second the swap takes about 1.1 seconds. The loop ends as soon as either
            // group reaches its limit.
            while (_canvasGroupBig.alpha < 1f && _canvasGroupSmall.alpha > 0)
            {
                _canvasGroupBig.alpha += 0.9f * Time.deltaTime;
                _canvasGroupSmall.alpha -= 0.9f * Time.deltaTime;
                yield return null;
            }
        }
    }
    #endregion

    /// <summary>
    /// アニメーション終了
    /// </summary>
    public void FinishSelectAnime() {
        // Jumps straight to the end state of the selecting fade.
        _canvasGroupBig.alpha = 1.0f;
        _canvasGroupSmall.alpha = 0.0f;
    }
    
    public void EnlargeHanaWindowAnime()
    {
        // Grows the scale by 4 per second of frame time on each call, e.g. 0.08 per axis for a
        // 0.02 second frame. Only OnEnable restores the original size.
        Vector2 scale = _image_hanaWindow.rectTransform.localScale;
        scale.x += (4.0f * Time.deltaTime);
        scale.y += (4.0f * Time.deltaTime);
        _image_hanaWindow.rectTransform.localScale = scale;
    }
}
