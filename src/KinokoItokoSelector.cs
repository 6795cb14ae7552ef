/*
 * Drives one player's character pick on a two-player select screen by raycasting from that
 * player's UI cursor. A hovered character gets an enlarged animated clone under a camera parent,
 * its name shown and its animation mirrored. Pressing select plays the select animation and stores
 * the character index in a static UIKinoko field. Cancel, a strong stick push or a pad disconnect
 * undoes this. The two selectors check each other through GetIndexOuji so both players cannot
 * hover the same character.
 */
using System;
using UnityEngine;

public class KinokoItokoSelector : MonoBehaviour
{
    [SerializeField]
    private KinokoRotator _kinokoRotator = null;

    [SerializeField]
    private Camera _camera = null;

    [SerializeField]
    private Camera _cameraPlayer = null;

    [SerializeField]
    private GameObject _go_cameraParent = null;

    [SerializeField]
    private bool IsOnePlayer = true;

    /// <summary>
    /// The other player's selector. A character it is currently hovering cannot be picked here.
    /// </summary>
    [SerializeField]
    private KinokoItokoSelector _otherSelector = null;

    /// <summary>
    /// Only used for character index 11, where both values are overwritten before use.
    /// </summary>
    [SerializeField]
    private float _backPos;

    [SerializeField]
    private float _yokoPos;

    private MyGame.InputController _input;
    private int _indexPlayer;

    private UIKinoko _uiKinoko;

    /// <summary>
    /// Cursor position at the last raycast. The raycast is skipped while the cursor has not moved.
    /// </summary>
    private Vector3 _beforeCursorPos;

    /// <summary>
    /// Enlarged clone of the hovered character. It and _selectableNow are set and cleared together,
    /// so code that finds a clone also dereferences _selectableNow.
    /// </summary>
    private GameObject _go_CopyOuji;
    private GameObject objBillboard;
    private Animator _ac_CopyOuji;
    private KinokoItokoSelectable _selectableNow;
    /// <summary>
    /// Last hovered index, so the hover sound plays only when the hovered character changes. It is
    /// reset to -1 when the ray hits nothing.
    /// </summary>
    private int beforeOujiIndex = 0;

    /// <summary>
    /// Short name hash of the original's animator state, used to restore it on cancel and to keep
    /// the clone in the same state.
    /// </summary>
    private int _beforeAnimationNameHash;

    /// <summary>
    /// Bound to the 1P or 2P variants of the UIKinoko methods the first time UIKinoko is available.
    /// </summary>
    private Action<Vector3> _funcSetCursor;
    private Func<Vector3> _funcGetCursor;
    private Func<bool> _funcIsAutoMode;
    private Action<float, float> _funcSetImageScale;

    // Use this for initialization
    void Start()
    {
        _indexPlayer = 0;
        // Selects which pad is read: 0 for the first player, 1 otherwise.
        if (!IsOnePlayer) _indexPlayer = 1;

        _input = MyGame.InputController.Instance;

        objBillboard = null;
    }

    /// <summary>
    /// Drops the preview: destroys the clone, hides the name, puts the original back in its earlier
    /// state and lets its mover run again.
    /// </summary>
    private void OujiKill()
    {
        if (_go_CopyOuji != null) {
            GameObject.DestroyImmediate(_go_CopyOuji);
            _go_CopyOuji = null;
            _ac_CopyOuji = null;
            _uiKinoko.HideOujiName(IsOnePlayer);
            _selectableNow.animator.Play(_beforeAnimationNameHash);

            if (_selectableNow.kinokoMover != null) _selectableNow.kinokoMover.enabled = true;
            _selectableNow = null;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Binds UIKinoko lazily because it comes from the rotator and may not exist yet. Update
        // does nothing until it does.
        if (_uiKinoko == null)
        {
            _uiKinoko = _kinokoRotator.GetUIKinoko();
            if (_uiKinoko == null) return;

            _funcSetCursor = _uiKinoko.SetTwoPlayerCursor;
            _funcGetCursor = _uiKinoko.Get2PlayerCursor;
            _funcIsAutoMode = _uiKinoko.IsAutoModeTwoPlayer;
            _funcSetImageScale = _uiKinoko.Set2P;
            if (IsOnePlayer)
            {
                _funcSetCursor = _uiKinoko.SetOnePlayerCursor;
                _funcGetCursor = _uiKinoko.Get1PlayerCursor;
                _funcIsAutoMode = _uiKinoko.IsAutoModeOnePlayer;
                _funcSetImageScale = _uiKinoko.Set1P;
            }
        }

        // ミッション中か確認画面中に操作なし
        if (_uiKinoko.IsLoadingVSMission() || _uiKinoko.IsShowController()) return;

        bool isConnected = IsOnePlayer ? _input.Pad(0).IsConnectPad : _input.Pad(1).IsConnectPad;
        // In auto mode the cursor follows the hovered character's cursor anchor, projected to the
        // screen, unless the stick moves before a pick is made.
        if (_selectableNow != null && _funcIsAutoMode())
        {
            bool stickInput = false;
            bool selectCharacter = false;
            if (IsOnePlayer)
            {
                stickInput = SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(0).IsAxis(MyGame.InputStatus.StickMap.StickLeft);
                selectCharacter = UIKinoko.selectCharacter1Player != 0;
            }
            else
            {
                stickInput = SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(1).IsAxis(MyGame.InputStatus.StickMap.StickLeft);
                selectCharacter = UIKinoko.selectCharacter2Player != 0;
            }

            var mover = _selectableNow.GetComponent<KinokoMover>();
            if ((!stickInput || selectCharacter) && mover != null)
            {
                var cPos = _camera.WorldToScreenPoint(mover._go_cursorPosition.transform.position);
                _funcSetCursor(cPos);
            }
        }

        // A nonzero static selection means this player has picked. Losing the pad after a pick
        // clears the pick and drops the preview. A pick with no hovered character is cleared.
        if (IsOnePlayer)
        {
            if (UIKinoko.selectCharacter1Player != 0)
            {
                if (!_input.Pad(0).IsConnectPad)
                {
                    if (_uiKinoko.SelectedAllPlayer())
                    {
                        _uiKinoko.CloseDialog();
                    }
                    CancelButton();
                    OujiKill();
                    return;
                }

                if (_selectableNow == null)
                {
                    CancelButton();
                    return;
                }
            }
            else
            {
                if (!_input.Pad(0).IsConnectPad && (_selectableNow != null))
                {
                    CancelButton();
                    OujiKill();
                    return;
                }
            }
        }
        else
        {
            if (UIKinoko.selectCharacter2Player != 0)
            {
                if (!_input.Pad(1).IsConnectPad)
                {
                    if (_uiKinoko.SelectedAllPlayer())
                    {
                        _uiKinoko.CloseDialog();
                    }
                    CancelButton();
                    OujiKill();
                    return;
                }

                if (_selectableNow == null)
                {
                    CancelButton();
                    return;
                }
            }
            else
            {
                if (!_input.Pad(1).IsConnectPad && (_selectableNow != null))
                {
                    CancelButton();
                    OujiKill();
                    return;
                }
            }
        }

        // Nothing below runs once every player has picked or the UI blocks character changes.
        if (_uiKinoko.SelectedAllPlayer() || !_uiKinoko.CanChangeCharacter()) return;

        var status = _input.Pad(_indexPlayer).GetAxis(MyGame.InputStatus.StickMap.StickLeft);

        // Passes false to keep auto mode, unlike the other CancelButton calls, which clear it.
        if (_go_CopyOuji != null && _input.IsChancelDown(_indexPlayer))
        {
            CancelButton(false);
            return;
        }

        var isSelectedCharacter = !IsOnePlayer ? UIKinoko.selectCharacter2Player != 0 : UIKinoko.selectCharacter1Player != 0;
        if (isSelectedCharacter) return;
        // A stick push of 0.8 or more on either axis drops the preview so the cursor can move on.
        if ((Mathf.Abs(status.x) >= 0.8f || Mathf.Abs(status.y) >= 0.8f) && !isSelectedCharacter && _go_CopyOuji != null)
        {
            CancelButton();
            OujiKill();
        }
        else
        {
            // Select only counts with the stick fully at rest, so a press while steering is
            // ignored.
            if (status.x == 0 && status.y == 0 && _go_CopyOuji != null && _input.IsSelectDown(_indexPlayer))
            {
                {
                    Animator av = _go_CopyOuji.GetComponent<Animator>();
                    av.speed = 1;
                    av.Play("select");
                }
                {
                    _selectableNow.animator.speed = 1;
                    _selectableNow.animator.Play("select");
                    if (_selectableNow.kinokoMover != null) _selectableNow.kinokoMover.enabled = false;
                }
                // Left/right switching stays off until CancelButton finds that neither player has
                // a pick.
                _uiKinoko.SetEnableLR(false);
                if (IsOnePlayer)
                {
                    UIKinoko.selectCharacter1Player = _selectableNow.indexOuji;
                }
                else
                {
                    UIKinoko.selectCharacter2Player = _selectableNow.indexOuji;
                }
            }
            else
            {

                if (_go_CopyOuji != null && _selectableNow != null)
                {
                    // Plays the original's state on the clone only when the state changes, so the
                    // clone is not restarted every frame. Speed is copied every frame.
                    var now = _selectableNow.animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
                    if (_beforeAnimationNameHash != now)
                    {
                        _beforeAnimationNameHash = now;
                        _ac_CopyOuji.Play(_beforeAnimationNameHash);
                    }
                    _ac_CopyOuji.speed = _selectableNow.animator.speed;
                }

                var cursorPos = _funcGetCursor();
                // Raycasting happens only under manual control, with a connected pad and a moved
                // cursor.
                if (_funcIsAutoMode() || !isConnected || (_beforeCursorPos.x == cursorPos.x && _beforeCursorPos.y == cursorPos.y)) return;
                if (_go_CopyOuji != null)
                {
                    GameObject.DestroyImmediate(_go_CopyOuji);
                    _go_CopyOuji = null;
                    _ac_CopyOuji = null;
                    _uiKinoko.HideOujiName(IsOnePlayer);
                    _selectableNow.animator.Play(_beforeAnimationNameHash);

                    if (_selectableNow.kinokoMover != null) _selectableNow.kinokoMover.enabled = true;
                    _selectableNow = null;
                }
                //uGUI can't animation raycast hit.
                var ray = _camera.ScreenPointToRay(cursorPos);
                var rhittAll = Physics.RaycastAll(ray, Mathf.Infinity);

                if (rhittAll.Length != 0)
                {
                    foreach (var item in rhittAll)
                    {
                        // The first hit in the array that has the tag and an active selectable
                        // becomes the preview, provided the other player is not hovering it and it
                        // is on the side the rotator shows. The break ignores later hits.
                        if (item.collider.tag != "OujiStarObject") continue;
                        _selectableNow = item.transform.GetComponent<KinokoItokoSelectable>();

                        if (_selectableNow == null || !_selectableNow.gameObject.activeSelf) continue;

                        if (_otherSelector.GetIndexOuji() == _selectableNow.indexOuji || _kinokoRotator.IsBackKinoko() != _selectableNow.isBack)
                        {
                            _selectableNow = null;
                            continue;
                        }

                        if (_selectableNow.indexOuji != beforeOujiIndex)
                            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 11);
                        beforeOujiIndex = _selectableNow.indexOuji;

                        if (_selectableNow == null || _selectableNow.animator == null) break;
                        _beforeAnimationNameHash = _selectableNow.animator.GetCurrentAnimatorStateInfo(0).shortNameHash;

                        // The clone copies the object holding the animator, is parented to the
                        // camera parent, and gets zero world rotation and triple scale. The second
                        // player's clone is also snapped to the parent's origin.
                        _go_CopyOuji = (GameObject)GameObject.Instantiate((_selectableNow.animator as Animator).gameObject);
                        _go_CopyOuji.transform.SetParent(_go_cameraParent.transform);
                        _go_CopyOuji.transform.rotation = Quaternion.Euler(Vector3.zero);
                        _go_CopyOuji.transform.localScale = new Vector3(3, 3, 3);
                        _ac_CopyOuji = _go_CopyOuji.GetComponent<Animator>();
                        _ac_CopyOuji.Play(_beforeAnimationNameHash);

                        if (!IsOnePlayer)
                        {
                            _go_CopyOuji.transform.localPosition = Vector3.zero;
                            _go_CopyOuji.transform.localRotation = Quaternion.Euler(Vector3.zero);
                        }

                        Define.SetLayer(_go_CopyOuji, LayerMask.NameToLayer("MainMenu"), true);

                        // Index 23's clone has a named billboard child whose rotation is zeroed.
                        // Other indices clear the reference.
                        if (_selectableNow.indexOuji == 23)
                        {
                            objBillboard = _go_CopyOuji.transform.Find("JungleBoardEnding(Clone)").gameObject;
                            objBillboard.transform.rotation = Quaternion.Euler(Vector3.zero);
                        }
                        else
                        {
                            objBillboard = null;
                        }

                        _uiKinoko.SetOujiName(_selectableNow.indexOuji, IsOnePlayer, () => { CancelButton(); });
                        // Default image scale and offset. Index 11 overrides them and moves the
                        // clone. For the first player, world rotation is zero, so forward is
                        // (0,0,1). The clone goes to (0,0,-4.7), then x is set, giving
                        // (-3,0,-4.7).
                        _funcSetImageScale(1, -125);
                        if (_selectableNow.indexOuji == 11)
                        {
                            _funcSetImageScale(1.7f, -65);

                            if (IsOnePlayer)
                            {
                                _backPos = 4.7f;
                                _yokoPos = -3f;
                            }
                            else
                            {
                                _backPos = 4.95f;
                                _yokoPos = 3;
                            }

                            _go_CopyOuji.transform.localPosition = _go_CopyOuji.transform.forward * -1 * _backPos;
                            var pos = _go_CopyOuji.transform.localPosition;
                            pos.x = _yokoPos;
                            _go_CopyOuji.transform.localPosition = pos;
                        }
                        break;
                    }
                }
                else
                {
                    beforeOujiIndex = -1;
                }

                // Stored even when nothing was hit, so the same cursor position is not raycast
                // again.
                _beforeCursorPos = cursorPos;
            }
        }
    }

    /// <summary>
    /// Returns -1 while nothing is hovered.
    /// </summary>
    public int GetIndexOuji()
    {
        int ret = _selectableNow == null ? -1 : _selectableNow.indexOuji;
        return ret;
    }

    public void CancelButton()
    {
        CancelButton(true);
    }

    /// <summary>
    /// Acts only while a clone exists: restores both animators, re-enables the mover and clears
    /// this player's pick, but leaves the clone in place. Left/right switching returns only when
    /// neither player has a pick.
    /// </summary>
    public void CancelButton(bool canClearAutoMode)
    {
        if (_go_CopyOuji != null)
        {
            _go_CopyOuji.GetComponent<Animator>().Play(_beforeAnimationNameHash);
            _selectableNow.animator.Play(_beforeAnimationNameHash);
            if (_selectableNow.kinokoMover != null) _selectableNow.kinokoMover.enabled = true;
            if (IsOnePlayer)
            {
                UIKinoko.selectCharacter1Player = 0;
            }
            else
            {
                UIKinoko.selectCharacter2Player = 0;
            }

            if (canClearAutoMode) _uiKinoko.ClearAutoMode(IsOnePlayer);
            if (UIKinoko.selectCharacter1Player == 0 && UIKinoko.selectCharacter2Player == 0) _uiKinoko.SetEnableLR(true);
        }
    }
}
