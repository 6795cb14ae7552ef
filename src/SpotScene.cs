/*
 * Runs a spot-selection screen. A cursor follows the mouse and is kept inside the canvas. Spot
 * points report hover through SetPoint and LeavePoint, and the hovered spot's name fades in and
 * out. Pressing select on a hovered spot starts ChangeEffect, which pins the cursor, plays a short
 * enlarge animation, hides the main screen and shows that spot's own object. The chosen index and
 * the cursor position are kept in static fields that outlive a scene load, so Start can reopen the
 * same spot later; cancel or Start loads the collection top scene instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpotScene : MonoBehaviour
{
    [SerializeField]
    private RectTransform _rectCursor = null;

    [SerializeField]
    private SpotPoint[] _spotPointS = null;

    [SerializeField]
    private string[] _textIDs = null;

    [SerializeField]
    private GameObject[] _goSpots = null;

    [SerializeField]
    private Text _text_spotName = null;

    [SerializeField]
    private Image _image_spotName = null;

    [SerializeField]
    private GameObject _go_SpotSceneMain = null;

    [SerializeField]
    private Text _text_title = null;

    [SerializeField]
    private Image _image_hatenaSpot1 = null;

    [SerializeField]
    private Image _image_hatenaSpot2 = null;

    [SerializeField]
    private Image _image_hatenaSpot3 = null;

    [SerializeField]
    private Image _image_spot1 = null;
    [SerializeField]
    private Image _image_spot2 = null;
    [SerializeField]
    private Image _image_spot3 = null;

    [SerializeField]
    private Color _color_disable = new Color();

    // スポットから帰ってきた時に選択していたスポットの番号
    public static int _returnSelectedSpotPointIndex = -1;

    Cursor      _cursorClass = null;
    GlobalWork  _gWork = null;
    MyGame.InputController _input = null;
    UIInputController _uiInput = null;
    UIInputController2 _uiInput2 = null;

    /// <summary>
    /// The hovered spot, or null when there is none; _spotPointSelectOld keeps the last one so its
    /// name can fade out, and _spotPointDecide holds the spot being opened.
    /// </summary>
    SpotPoint _spotPointSelect     = null;
    SpotPoint _spotPointDecide     = null;
    SpotPoint _spotPointSelectOld  = null;

    // 決定しましたフラグ
    bool isDecide = false;

    // フェード系
    bool _startedAppearAnime = false;
    bool _startedDisappearAnime = false;

    // 決定演出中フラグ
    bool _startedChangeEffect = false;

    // カーソルのポジ、大本から
    public static Vector3 decidePos = new Vector3();

    private void Start()
    {
        _gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        _input = SingletonMonoBehaviour<MyGame.InputController>.Instance;
        _uiInput = new UIInputController(_input);
        _uiInput2 = new UIInputController2(_input);
        isDecide = false;

        _cursorClass = _rectCursor.GetComponent<Cursor>();
        _image_hatenaSpot1.gameObject.SetActive(false);
        _image_hatenaSpot2.gameObject.SetActive(false);
        _image_hatenaSpot3.gameObject.SetActive(false);

        _text_title.text
            = "<size=36>" +
            _gWork.localKingText.GetLocaliseText("UI_NIC_005", (int)_gWork.language)
            + "</size>・<size=46>" +
            _gWork.localKingText.GetLocaliseText("UI_NIC_001", (int)_gWork.language) + "</size>";

        // Each spot gets its localised name and its own object, so index i must be valid in all
        // three arrays.
        for (int i = 0; i < _textIDs.Length; i++)
        {
            // 適応
            _spotPointS[i].spotName = _gWork.localKingText.GetLocaliseText(_textIDs[i], (int)_gWork.language);

            // GoSpotはSpotPointのクラスの中にある参照
            _spotPointS[i].goSpot = _goSpots[i];
        }

        // Both name graphics start fully transparent, whether the screen is fresh or being
        // returned to.
        float alpha = 0.0f;

        // 戻ってきた時である
        if (_returnSelectedSpotPointIndex != -1)
        {
            // Returning from a spot reopens that spot's object directly with the main screen
            // hidden, and puts the cursor back where select was pressed.
            _go_SpotSceneMain.SetActive(false);
            _spotPointS[_returnSelectedSpotPointIndex].goSpot.SetActive(true);
            _rectCursor.gameObject.transform.position = decidePos;
        }

        // text
        Color col = _text_spotName.color;
        Color col2 = _image_spotName.color;
        col.a = alpha;
        col2.a = alpha;
        _text_spotName.color = col;
        _image_spotName.color = col2;

        // 押されている入力をクリアしておく
        _input.Pad(0).RequestClear();
    }

    public void ReturnCollectionTop()
    {
        // Clearing the index makes the next visit start on the main screen rather than reopening a
        // spot.
        _returnSelectedSpotPointIndex = -1;

        SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)UICommonOption.eSE.cancel);

        UnityEngine.SceneManagement.SceneManager.LoadScene("UI_Collection_Top");
    }

    void Update()
    {
        // While a decision is playing out, input is ignored and the cursor stays at the position
        // captured on select.
        if (isDecide)
        {
            // 固定化
            _rectCursor.gameObject.transform.position = decidePos;
        }
        else
        {
            // カーソル、マウス
            if (_input.Touch(0).IsMouseMove)
            {
                // The cursor moves only on frames where the mouse moved, using a position scaled
                // to a 1920 by 1080 reference.
                _cursorClass.SetAnchoredPosition(_input.Touch(0).GetMousePositionScal(1920, 1080, true));
            }
            
            // 範囲超えさせない
            Clamp();

            // 選択しているスポットの名前表示
            if (_spotPointSelect)
            {
                Color imageCol = _image_spotName.color;

                // The panel alpha rises at 0.9 per second up to 0.8, so from zero it takes about
                // 0.89 seconds; the text below rises at the same rate up to 1, which takes about
                // 1.11 seconds.
                if (imageCol.a < 0.8f)
                {
                    float alph = imageCol.a;
                    alph += 0.9f * Time.deltaTime;
                    if (alph > 0.8f) { alph = 0.8f; }
                    imageCol.a = alph;
                    _image_spotName.color = imageCol;
                }

                Color col = _text_spotName.color;
                _text_spotName.text = _spotPointSelect.spotName;
                if (col.a < 1)
                {
                    float alph = col.a;
                    alph += 0.9f * Time.deltaTime;
                    if (alph > 1.0f) { alph = 1.0f; }
                    col.a = alph;
                    _text_spotName.color = col;
                }
            }
            else
            {
                // 前回選択したのがあるなら消していく
                if (_spotPointSelectOld != null)
                {
                    // With nothing hovered, the previous spot's name stays in the text while both
                    // graphics fade down at 0.9 per second to zero; if no spot was ever hovered,
                    // nothing changes.
                    Color imageCol = _image_spotName.color;

                    if (imageCol.a > 0)
                    {
                        float alph = imageCol.a;
                        alph -= 0.9f * Time.deltaTime;
                        if (alph < 0.0f) { alph = 0.0f; }
                        imageCol.a = alph;
                        _image_spotName.color = imageCol;
                    }

                    Color col = _text_spotName.color;
                    _text_spotName.text = _spotPointSelectOld.spotName;
                    if (col.a > 0)
                    {
                        float alph = col.a;
                        alph -= 0.9f * Time.deltaTime;
                        if (alph < 0.0f) { alph = 0.0f; }
                        col.a = alph;
                        _text_spotName.color = col;
                    }
                }
            }

            // 決定
            if ( _input.IsSelectDown(0) && _spotPointSelect != null)
            {
                // Clearing the pad keeps this same press from being read again, and the cursor
                // position is saved before isDecide pins it.
                _input.Pad(0).RequestClear();

                _spotPointDecide = _spotPointSelect;

                decidePos = _rectCursor.gameObject.transform.position;
                StartCoroutine(ChangeEffect());
                isDecide = true;
            }
            else if (_input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Start) || _input.IsChancelDown(0))
            {
                // 戻る
                ReturnCollectionTop();
            }
        }
    }

    // カーソルを画面内に収める
    private void Clamp()
    {
        Vector3 clampPos = _rectCursor.gameObject.transform.localPosition;

        // Keeps the whole cursor inside x ±960 and above y -512 by half its size, while the centre
        // may reach y 512 at the top. With a 100 by 100 cursor, x stays in -910..910 and y in
        // -462..512.
        clampPos.x = Mathf.Clamp(clampPos.x, -960 + (_rectCursor.sizeDelta.x / 2), 960 - (_rectCursor.sizeDelta.x / 2));
        clampPos.y = Mathf.Clamp(clampPos.y, -512 + (_rectCursor.sizeDelta.y / 2), 512);
        clampPos.z = 0;

        _rectCursor.gameObject.transform.localPosition = clampPos;
    }

    // SetPoint
    public void SetPoint(SpotPoint iPoint)
    {
        // Locked spots are ignored. Resetting the text alpha to 0 makes each newly hovered name
        // fade in from nothing, while the panel keeps its current alpha.
        if (iPoint.locked == false)
        {
            Color col = _text_spotName.color;
            col.a = 0;
            _text_spotName.color = col;
            _spotPointSelect = iPoint;

            SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)UICommonOption.eSE.on_temp1);
            }
    }

    // 反応しなくなった
    public void LeavePoint(SpotPoint iPoint)
    {
        // The argument is not read; whichever spot is currently hovered becomes the old one used
        // for the fade-out.
        _spotPointSelectOld = _spotPointSelect;
        _spotPointSelect = null;
    }

    /// <summary>
    /// 決定した時の処理とか
    /// </summary>
    /// <returns></returns>
    private IEnumerator ChangeEffect()
    {
        // 二重禁止
        if (_startedChangeEffect) { yield break; }
        // The flag blocks a second run while this one is in progress, and it is cleared before the
        // index lookup at the end.
        _startedChangeEffect = true;

        // 音再生
        SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)UICommonOption.eSE.decide);

        // 名前表示を表示状態にする
        Color col = _text_spotName.color;
        Color col2 = _image_spotName.color;
        // The name graphics jump to their full values, 1 and 0.8, so the name shows at once.
        col.a = 1.0f;
        col2.a = 0.8f;
        _text_spotName.color = col;
        _image_spotName.color = col2;

        // 選択アニメ終了
        _spotPointDecide.FinishSelectAnime();

        // 拡大アニメ
        for (int i = 0; i < 8; i++)
        {
            // The enlarge step runs once per frame for eight frames before the screens switch.
            _spotPointDecide.EnlargeHanaWindowAnime();
            yield return null;
        }

        // 切り替え
        _go_SpotSceneMain.SetActive(false);
        _spotPointDecide.goSpot.SetActive(true);

        // 終了
        _startedChangeEffect = false;

        // Spots are matched by reference; the index stored here is the one Start uses to reopen
        // this spot on return.
        for (int i = 0; i < _spotPointS.Length; i++)
        {
            if (_spotPointDecide == _spotPointS[i])
            {
                _returnSelectedSpotPointIndex = i;
            }
        }

        // フラグ戻し
        isDecide = false;
    }
}
