/*
 * Drives the music-selection screen. A Selector reports cursor moves through SetMoonSelectable,
 * which recolors the old and new MoonSelectable and moves the cursor image, while Update reads pad
 * and mouse input each frame. Confirming the current item enlarges its icon in a coroutine and
 * then starts the BGM whose index is parsed from the item's fileName. Cancel stops the BGM and
 * shrinks the icons. L1 or a mouse click switches to the movie selector through GotoMovieSelector,
 * and _processingL1 makes Update and MovieClick ignore input until that coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using MyGame;

public class MoonMusicSelector : MonoBehaviour
{
    [SerializeField] Color _color_enable;
    [SerializeField] Color _color_disable;
    [SerializeField] Color _color_fontEnable;
    [SerializeField] Color _color_fontDisable;
    [SerializeField] MoonSelectable _firstSelectable;
    [SerializeField] Selector _selector;
    [SerializeField] Text[] _text_array;

    [SerializeField] MoonMovieSelector _moonMovieSelector;
    [SerializeField] GameObject _go_movieParent;
    [SerializeField] GameObject _go_musicParent;
    [SerializeField] GameObject _go_musicSeletableParent;
    [SerializeField] Animator _animator_hoshino;
    /// <summary>
    /// True once "moon_sound" has been started, so that repeated calls to HosinoAnomation do not
    /// restart the same state.
    /// </summary>
    bool _is_anim_hosino;
    [SerializeField] RawImage _rImage_cursor;

    [SerializeField] LREffector _lrEffector;
    /// <summary>
    /// Start fills this with each child of _go_musicSeletableParent that has a MoonSelectable, and
    /// ResetScale walks it to shrink every icon.
    /// </summary>
    List<MoonSelectable> _list = new List<MoonSelectable>();
    MoonSelectable _nowMoonSelectable;

    SoundController _sound;
    InputController _input;

    Image _image_Selected;
    Vector3 _scaleBase = new Vector3(0.65f, 0.65f, 1f);
    Vector3 _scaleMax = new Vector3(0.95f, 0.95f, 1f);
    /// <summary>
    /// Cleared while ChangeScale runs so that only one scaling runs at a time. OnEnable sets it
    /// again because deactivating the object stops a running ChangeScale before that coroutine can
    /// clear the flag.
    /// </summary>
    bool _canChangeScale;

    // L1ボタンを連打させない
    // L1ボタンはプログラム上一回しか押されないようにしているがアニメーションでL1を使っているアニメーションではできないのでその対策
    bool _processingL1;

    VSButtonClick btnClick;
    bool isMouseSelect;

    void Start()
    {
        btnClick = GetComponent<VSButtonClick>();
        GlobalWork gWork = GlobalWork.Instance;
        _sound = SoundController.Instance;
        _input = InputController.Instance;

        _rImage_cursor.texture = _moonMovieSelector.rTexture;
        // Registers SetMoonSelectable as the callback the Selector invokes when the cursor moves.
        _selector.SetEvent(SetMoonSelectable);

        foreach (var n in _text_array)
        {
            n.color = _color_fontDisable;
        }

        // 子供全部のMoonSelectableを取ってくる
        foreach (Transform n in _go_musicSeletableParent.transform)
        {
            MoonSelectable temp = n.GetComponent<MoonSelectable>();
            if (temp != null)
            {
                // MoonSelectableを持っているなら配列に加えておく
                _list.Add(temp);
            }
        }

        // Runs after the list is built and the fonts are reset. _nowMoonSelectable is still null
        // at this point, so no move sound plays for the first highlight.
        SetMoonSelectable(_firstSelectable);
    }

    void OnEnable()
    {
        _canChangeScale = true;
    }

    void Update()
    {
        // L1のコルーチンが終わるまでは終わる
        if (_processingL1) return;

        // Clearing the EventSystem selection every frame keeps no UI element selected while this
        // pad handling runs.
        EventSystem.current.SetSelectedGameObject(null);

        // Counts how many of X, L1 and select went down this frame. If two or more did, for
        // example X and L1 together, the whole frame is skipped and none of their actions fire.
        int count = 0;
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.X))
        {
            count++;
        }
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.L1))
        {
            count++;
        }
        if (_input.IsSelectDown(0))
        {
            count++;
        }
        if (count >= 2)
        {
            return;
        }

        // メインメニューに戻る
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.X))
        {
            SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 0, false, 2f);
            StartsMover.firstStarKind = StartsMover.STAR_KIND.EARCH;
            SceneManager.LoadScene("UI_MainMenu");
        }

        // キャンセルを押したとき
        if (_input.IsChancelDown(0))
        {
            ResetScale();
            SoundController.Instance.Stop(SoundController.eChannel.BGM);
            if (_image_Selected != null)
            {
                _image_Selected.rectTransform.localScale = new Vector3(0.65f, 0.65f, 1f);
            }
            _image_Selected = null;
            HosinoAnomation(false);
        }

        // VSButtonClick reports a mouse click by setting ClickIndex to 0 or more. Setting it back
        // to -1 consumes the click, so one click causes one switch.
        isMouseSelect = false;

        if (btnClick.ClickIndex >= 0)
        {
            isMouseSelect = true;
            btnClick.ClickIndex = -1;
        }

        // ムービーセレクト画面に飛ばす
        if ((_input.Pad(0).IsDown(InputStatus.KeyMap.L1) || isMouseSelect) && !_processingL1)
        {
            if (_image_Selected != null)
            {
                _image_Selected.rectTransform.localScale = new Vector3(0.65f, 0.65f, 1f);
            }
            // Returns the character animation to its initial state before the screen changes.
            DisableHosinoAnimator();
            StartCoroutine(GotoMovieSelector());
        }

        // 楽曲再生
        if (_nowMoonSelectable != null && _input.IsSelectDown(0,false))
        {
            if (_image_Selected != null)
            {
                _image_Selected.rectTransform.localScale = new Vector3(0.65f, 0.65f, 1f);
            }
            // Remembers the confirmed icon so that a later confirm or switch can shrink it back to
            // 0.65. fileName must parse as an integer because it becomes the BGM clip index, and
            // int.Parse throws otherwise. If a ChangeScale is still running, the new one exits at
            // once, and neither the scale nor the BGM changes for this item.
            _image_Selected = _nowMoonSelectable.image_icon;
            StartCoroutine(ChangeScale(int.Parse(_nowMoonSelectable.fileName)));
            SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1);

            HosinoAnomation(true);
        }
    }

    /// <summary>
    /// Mouse entry point for an item. The first click only moves the selection, and a click on the
    /// item already selected confirms it, as the select button does in Update. The comparison is by
    /// GameObject name.
    /// </summary>
    public void MovieClick(MoonSelectable index)
    {
        if (_processingL1) return;

        // Read before SetSelectable so that the comparison is made against the item selected
        // before this click.
        string oldName = _nowMoonSelectable.name;
        _selector.SetSelectable(index);

        if (oldName.Equals(index.name))
        {
            if (_image_Selected != null)
            {
                _image_Selected.rectTransform.localScale = new Vector3(0.65f, 0.65f, 1f);
            }
            _image_Selected = index.image_icon;
            StartCoroutine(ChangeScale(int.Parse(index.fileName)));
            SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1);

            HosinoAnomation(true);
        }
    }

    /// <summary>
    /// Holds _processingL1 for its whole run. It plays the L1 effect only for pad input, then shows
    /// the movie screen, hides the music screen and switches the BGM to clip 3.
    /// </summary>
    IEnumerator GotoMovieSelector()
    {
        _processingL1 = true;

        if (!isMouseSelect)
        {
            // L1ボタンが押されたときのエフェクト
            yield return StartCoroutine(_lrEffector.StartEffector(InputStatus.KeyMap.L1));
        }

        _moonMovieSelector.gameObject.SetActive(true);
        _go_movieParent.SetActive(true);
        _go_musicParent.SetActive(false);
        // Deactivating this object stops its coroutines at the next yield, but the lines below
        // still run in this step, so _processingL1 is still cleared.
        gameObject.SetActive(false);
        SoundController.Instance.Stop(SoundController.eChannel.BGM);
        SoundController.Instance.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, 3, true);

        _processingL1 = false;
    }

    /// <summary>
    /// Plays "moon_sound" for true and "moon_sound_initial" for false, each from time 0, and only
    /// when _is_anim_hosino actually changes. In either case the animator is enabled first.
    /// </summary>
    void HosinoAnomation(bool value)
    {
        if (!_animator_hoshino.enabled)
        {
            _animator_hoshino.enabled = true;
        }

        if (value)
        {
            if (!_is_anim_hosino)
            {
                _is_anim_hosino = true;
                _animator_hoshino.Play("moon_sound", -1, 0f);
            }
        }
        else
        {
            if (_is_anim_hosino)
            {
                _is_anim_hosino = false;
                _animator_hoshino.Play("moon_sound_initial", -1, 0f);
            }
        }
    }

    /// <summary>
    /// Unlike HosinoAnomation, this plays the initial state even if it is already showing, and it
    /// leaves the animator's enabled flag alone.
    /// </summary>
    void DisableHosinoAnimator()
    {
        _is_anim_hosino = false;
        _animator_hoshino.Play("moon_sound_initial", -1, 0f);
    }

    /// <summary>
    /// The previous item returns to the disabled colors and a move sound plays, then the new item
    /// takes the enabled colors and the cursor image jumps to its image_cursor position. The cast
    /// requires every selectable passed in to be a MoonSelectable.
    /// </summary>
    public void SetMoonSelectable(ISelectable iSelectable)
    {
        // カーソル合わせた時のみ行われる処理

        if (_nowMoonSelectable != null)
        {
            _nowMoonSelectable.image_icon.color = _color_disable;
            _nowMoonSelectable.text.color = _color_fontDisable;

            SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2, false, 2f);
        }

        _nowMoonSelectable = (MoonSelectable)iSelectable;
        _nowMoonSelectable.image_icon.color = _color_enable;
        _nowMoonSelectable.text.color = _color_fontEnable;

        _rImage_cursor.rectTransform.position = _nowMoonSelectable.image_cursor.rectTransform.position;
    }

    void ResetScale()
    {
        foreach (var n in _list)
        {
            n.image_icon.rectTransform.localScale = _scaleBase;
        }
    }

    /// <summary>
    /// e rises by 5 per second, so the icon grows from _scaleBase to _scaleMax in about 0.2 s,
    /// roughly 12 frames at 60 fps. Lerp clamps e values above 1. The BGM starts only after the
    /// growth ends.
    /// </summary>
    IEnumerator ChangeScale(int bgmIndex)
    {
        if (!_canChangeScale) yield break;

        _canChangeScale = false;

        ResetScale();

        RectTransform rTran_selectable = _image_Selected.rectTransform;
        float e = 0;
        while (e < 1)
        {
            e += 5 * Time.deltaTime;
            rTran_selectable.localScale = Vector3.Lerp(_scaleBase, _scaleMax, e);
            yield return null;
        }

        SoundController.Instance.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, bgmIndex, true);

        _canChangeScale = true;
    }
}
