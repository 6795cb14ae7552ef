/*
 * Drives a three-slot save/load picker. LoadSaveData must run first: it fills the list of slots
 * that hold data, and load mode moves only through that list. Show records the mode and starts an
 * intro coroutine. When the intro ends, the coroutine fills each panel and sets _canUpdate, after
 * which Update sends input to UpdateSave or UpdateLoad. Confirming or cancelling opens a dialog on
 * _uiOujiStarSave and calls Hide. Input is ignored while that dialog shows. The stop dialogs can
 * call Show again to restart the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SaveSlotSelector : MonoBehaviour
{
    [SerializeField] private Text _text_description = null;
    [SerializeField] private Text[] _text_lineOne = null;
    [SerializeField] private Text[] _text_lineTwo = null;
    [SerializeField] private Text[] _text_noData = null;

    [SerializeField] private Image _image_galtano = null;
    [SerializeField] private RawImage _rImage_ouji = null;

    [SerializeField] private GameObject[] _go_saveDataDetail = null;
    [SerializeField] private RectTransform[] _rect_oujiPosition = null;

    [SerializeField] private UIOujiStarSave _uiOujiStarSave = null;

    /// <summary>
    /// Tint for a panel's image when its slot has no save data. SetupSelectedSlot applies it to
    /// unselected panels.
    /// </summary>
    [SerializeField] private Color _color_noData;
    /// <summary>
    /// Tint for a panel's image when its slot holds data. The intro coroutine and SetupSelectedSlot
    /// both apply it.
    /// </summary>
    [SerializeField] private Color _color_time;
    [SerializeField] private Color _color_katamariSize;

    /// <summary>
    /// Clickable-slot source. A ClickIndex of 0 or more is a pending click on that slot, and each
    /// update method resets it to -1 after reading it.
    /// </summary>
    private VSButtonClick btnClick;

    /// <summary>
    /// CanvasGroup alpha for the highlighted panel. _alpha_disable is used for every other panel.
    /// </summary>
    private float _alpha_enable = 0.54901963f;
    private float _alpha_disable = 0.23529412f;

    /// <summary>
    /// Loaded contents of the three slots, indexed by the slot's int value.
    /// </summary>
    private SaveManager2.SaveData[] _saveDatas;

    private GlobalWork _gWork;
    private MyGame.InputController _input;
    private SaveManager2.Slot _selectedSlot;
    /// <summary>
    /// Slots that returned data from SaveManager2.Load, in ascending slot order. Load mode
    /// navigates only this list, so empty slots are skipped.
    /// </summary>
    private List<SaveManager2.Slot> _list_existSaveData;
    /// <summary>
    /// Position inside _list_existSaveData, not a slot number. Only load mode uses it.
    /// </summary>
    private int _listIndex;

    /// <summary>
    /// Set only when the intro coroutine finishes, and cleared by Hide. Until then Update ignores
    /// all input.
    /// </summary>
    private bool _canUpdate;
    private bool _selectedSave;

    /// <summary>
    /// True while the intro coroutine runs, so Showing() reports the picker as visible before input
    /// is enabled.
    /// </summary>
    private bool _playingAnimator;

    // Use this for initialization
    private void Start()
    {
        _canUpdate = false;
        btnClick = GetComponent<VSButtonClick>();
    }

    private void Update()
    {
        // Both gates must hold: the intro has finished and no _uiOujiStarSave dialog is open.
        if (_canUpdate && !_uiOujiStarSave.ShowingDialog())
        {
            if (_selectedSave)
            {
                UpdateSave();
            }
            if (!_selectedSave)
            {
                UpdateLoad();
            }
        }
    }

    /// <summary>
    /// Opens the picker; selectedSave true means save mode, false means load mode. In load mode
    /// _list_existSaveData must already be filled with at least one slot (LoadSaveData returned
    /// true), because it is indexed directly.
    /// </summary>
    public void Show(bool selectedSave)
    {
        _selectedSave = selectedSave;
        _gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        _input = MyGame.InputController.Instance;

        _rImage_ouji.gameObject.SetActive(true);
        _image_galtano.gameObject.SetActive(true);

        foreach (var letter in _go_saveDataDetail)
        {
            letter.SetActive(true);
        }

        if (selectedSave)
        {
            _selectedSlot = SaveManager2.Slot.ONE;

            // A remembered slot index in 0..2 preselects that slot; any other value leaves the
            // default ONE.
            if (_gWork.saveSlotIndex >= 0 && _gWork.saveSlotIndex <= 2)
            {
                _selectedSlot = (SaveManager2.Slot)_gWork.saveSlotIndex;
            }
            SetOujiPosition(_selectedSlot);


            _text_description.text = _gWork.localKingText.GetLocaliseText("UI_SYS_023", (int)_gWork.language);
        }

        else
        {
            // Load mode starts on the first existing slot. It moves to the remembered slot only if
            // that slot is in the list. For example, if slots 0 and 2 have data and saveSlotIndex
            // is 2, FindIndex returns 1.
            _listIndex = 0;

            if (_gWork.saveSlotIndex >= 0 && _gWork.saveSlotIndex <= 2)
            {
                int index = _list_existSaveData.FindIndex(slot => (int)slot == _gWork.saveSlotIndex);

                if (index > -1)
                {
                    _listIndex = index;
                }
            }

            SetOujiPosition(_list_existSaveData[_listIndex]);
            _text_description.text = _gWork.localKingText.GetLocaliseText("UI_SYS_020", (int)_gWork.language);
        }

        // Needs an OujiStarCharacter in the scene. Its render texture feeds the character image
        // that SetOujiPosition moves between slots.
        var cameraOuji = FindObjectOfType<OujiStarCharacter>();
        _rImage_ouji.texture = cameraOuji.GetRenderTexture();

        StartCoroutine(StartSetupDaveData());
    }

    /// <summary>
    /// Intro sequence, spread over several frames. It resets the panels, tints each panel's first
    /// child with _color_time, then plays "load_data_on" from the start on every panel. Only after
    /// all three animations finish does it fill the texts, highlight the current slot and enable
    /// input. All loops assume at least three panels.
    /// </summary>
    private IEnumerator StartSetupDaveData()
    {
        _playingAnimator = true;
        for (int i = 0; i < 3; i++)
        {
            _go_saveDataDetail[i].GetComponent<Animator>().enabled = false;
            _go_saveDataDetail[i].SetActive(false);
        }

        // Each yield waits one frame, so the deactivation, recolouring and reactivation take
        // effect on separate frames before the animation restarts.
        yield return null;

        for (int i = 0; i < 3; i++)
        {
            var imageTime = _go_saveDataDetail[i].transform.GetChild(0).GetComponent<Image>();
            imageTime.color = _color_time;
        }

        yield return null;

        for (int i = 0; i < 3; i++)
        {
            _go_saveDataDetail[i].SetActive(true);
            var anime = _go_saveDataDetail[i].GetComponent<Animator>();
            anime.enabled = true;
            anime.Play("load_data_on", 0, 0f);
        }

        yield return null;

        // Polls every frame until each animator's layer-0 normalizedTime reaches 1. A single panel
        // still below 1 keeps the loop going.
        bool finishedAnime = false;
        while (!finishedAnime)
        {
            finishedAnime = true;
            for (int i = 0; i < 3; i++)
            {
                var anime = _go_saveDataDetail[i].GetComponent<Animator>();
                if (anime.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                {
                    finishedAnime = false;
                }
            }
            yield return null;
        }
        SetupSaveData();

        if (_selectedSave)
        {
            SetupSelectedSlot(_selectedSlot);
        }
        else
        {
            SetupSelectedSlot(_list_existSaveData[_listIndex]);
        }

        _canUpdate = true;
        _playingAnimator = false;
    }

    /// <summary>
    /// True from Show until Hide, covering both the intro and the input phase.
    /// </summary>
    public bool Showing()
    {
        return _canUpdate || _playingAnimator;
    }

    /// <summary>
    /// Stops input and blanks every text, but leaves the slot data and list untouched so Show can
    /// reuse them.
    /// </summary>
    public void Hide()
    {
        _canUpdate = false;
        _rImage_ouji.gameObject.SetActive(false);
        _image_galtano.gameObject.SetActive(false);

        for (int i = 0; i < 3; i++)
        {
            _go_saveDataDetail[i].SetActive(false);
            _text_lineOne[i].text = string.Empty;
            _text_lineTwo[i].text = string.Empty;
            _text_noData[i].text = string.Empty;
        }

        _text_description.text = string.Empty;
    }

    /// <summary>
    /// Rebuilds the slot data and existing-slot list from scratch. Each entry is reset with Init
    /// before Load, so a failed load leaves it in its initial state. Returns false when no slot has
    /// data, and load mode needs a true result before Show(false).
    /// </summary>
    public bool LoadSaveData()
    {
        _list_existSaveData = new List<SaveManager2.Slot>();

        _saveDatas = new SaveManager2.SaveData[3];

        for (int i = 0; i < 3; i++)
        {
            _saveDatas[i].Init();
            if (SaveManager2.Load(ref _saveDatas[i], (SaveManager2.Slot)i))
            {
                _list_existSaveData.Add((SaveManager2.Slot)i);
            }
        }

        return _list_existSaveData.Count > 0;
    }

    public void UpdateSave()
    {
        // Counts how many of Left, Right, Select and Cancel went down this frame. With two or more
        // at once, the frame is dropped so conflicting actions never run together.
        int count = 0;
        if (_input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Left))
        {
            count++;
        }

        if (_input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Right))
        {
            count++;
        }

        if (_input.IsSelectDown(0, true))
        {
            count++;
        }

        if (_input.IsChancelDown(0, true))
        {
            count++;
        }

        if (count > 1)
        {
            return;
        }

        var clickMovedSlot = false;
        // A click on the slot that is already selected sets clickMovedSlot true, and the Select
        // branch below treats that as a confirm. A click on a different slot only moves the
        // selection and plays the move sound.
        if (btnClick.ClickIndex >= 0)
        {
            clickMovedSlot = _selectedSlot == (SaveManager2.Slot)btnClick.ClickIndex;
            _selectedSlot = (SaveManager2.Slot)btnClick.ClickIndex;
            SetupSelectedSlot(_selectedSlot);

            if (!clickMovedSlot)
            {
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2, false, 2f, 0f, 1f, 0ul);
            }

            btnClick.ClickIndex = -1;
        }

        if (_input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Left))
        {
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2, false, 2f, 0f, 1f, 0ul);
            // Stepping left from the first slot goes negative and wraps around to THREE.
            _selectedSlot--;
            if (_selectedSlot < 0)
            {
                _selectedSlot = SaveManager2.Slot.THREE;
            }
            SetupSelectedSlot(_selectedSlot);
        }

        if (_input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Right))
        {
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2, false, 2f, 0f, 1f, 0ul);
            _selectedSlot++;
            // Stepping right past the last index wraps back to ONE.
            if ((int)_selectedSlot >= 3)
            {
                _selectedSlot = SaveManager2.Slot.ONE;
            }
            SetupSelectedSlot(_selectedSlot);
        }

        if (_input.IsSelectDown(0, false) || clickMovedSlot)
        {
            // Copies the slot so the save callback uses the slot chosen now, even if _selectedSlot
            // changes while the dialog is open.
            var slot = _selectedSlot;
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1, false, 2f, 0f, 1f, 0ul);
            var text = _gWork.localKingText.GetLocaliseText("UI_SYS_024", (int)_gWork.language);
            // The confirmation text is one of two keys, chosen by whether the target slot already
            // holds data.
            foreach (var exist in _list_existSaveData)
            {
                if (exist == slot)
                {
                    text = _gWork.localKingText.GetLocaliseText("UI_SYS_025", (int)_gWork.language);
                    break;
                }
            }

            // A rich-text sprite tag naming the slot, inserted through string.Format into the
            // confirmation text.
            string slotName = " <sprite=\"Sprite Packer\" index=2> ";
            if (_selectedSlot == SaveManager2.Slot.TWO)
                slotName = "<sprite=\"Sprite Packer\" index=1>";
            else if (_selectedSlot == SaveManager2.Slot.THREE)
                slotName = " <sprite=\"Sprite Packer\" index=0> ";

            // The first callback writes the save, shows a result dialog, and then asks through a
            // second branch dialog whether to end the app. Choosing that sets isAppEnd and loads
            // the "GameEnd" scene. The remaining callbacks of the first dialog both open the
            // stop-save dialog.
            _uiOujiStarSave.ShowDialogBranch(
                string.Format(text, slotName),
                () =>
                {
                    SaveManager2.Save(_gWork, slot, false);
                    UnityEngine.Events.UnityAction askAppEnd = () =>
                    {
                        _uiOujiStarSave.ShowDialogBranch(
                            _gWork.localKingText.GetLocaliseText("UI_PRN_005", (int)_gWork.language),
                            () =>
                            {
                                SingletonMonoBehaviour<GlobalWork>.Instance.isAppEnd = true;
                                UnityEngine.SceneManagement.SceneManager.LoadScene("GameEnd");
                            },
                            () =>
                            {
                                _uiOujiStarSave.Hide();
                            },
                            () =>
                            {
                                _uiOujiStarSave.Hide();
                            },
                            false);
                    };
                    _uiOujiStarSave.ShowDialog(_gWork.localKingText.GetLocaliseText("UI_SYS_028", (int)_gWork.language), askAppEnd, askAppEnd);
                },
                () =>
                {
                    StartCoroutine(ShowStopSaveDialog());
                },
                () =>
                {
                    StartCoroutine(ShowStopSaveDialog());
                },
                false
                );

            // Hiding right after opening the dialog clears _canUpdate, so the picker takes no
            // further input until Show runs again.
            Hide();
        }

        if (_input.IsChancelDown(0, true))
        {
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 0, false, 2f, 0f, 1f, 0ul);
            StartCoroutine(ShowStopSaveDialog());
        }

        // Runs every frame, so the character image follows the current slot even when no key was
        // pressed.
        SetOujiPosition(_selectedSlot);
    }

    /// <summary>
    /// Waits one frame before acting, so the dialog opens after this frame's input has been
    /// handled. The second callback reopens the picker in the same mode and replays the intro. The
    /// other two callbacks close the dialog.
    /// </summary>
    private IEnumerator ShowStopSaveDialog()
    {
        yield return null;

        _uiOujiStarSave.EnableProcessOnly();

        Hide();
        _uiOujiStarSave.ShowDialogBranch(
            _gWork.localKingText.GetLocaliseText("UI_SYS_026", (int)_gWork.language),
            () =>
            {
                _uiOujiStarSave.Hide();
            },
            () =>
            {
                Show(_selectedSave);
            },
            () =>
            {
                _uiOujiStarSave.Hide();
            },
            false
            );
    }

    public void UpdateLoad()
    {
        int count = 0;
        if (_input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Left))
        {
            count++;
        }

        if (_input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Right))
        {
            count++;
        }

        if (_input.IsSelectDown(0, true))
        {
            count++;
        }

        if (_input.IsChancelDown(0, true))
        {
            count++;
        }

        if (count > 1)
        {
            return;
        }


        var clickMovedSlot = false;
        // Clicks on slots without data are ignored, but ClickIndex is still reset so the click is
        // consumed. Clicking the slot that is already highlighted confirms, as in save mode.
        if (btnClick.ClickIndex >= 0)
        {
            var clickedSlot = (SaveManager2.Slot)btnClick.ClickIndex;
            if (_list_existSaveData.Contains(clickedSlot))
            {
                clickMovedSlot = _list_existSaveData[_listIndex] == clickedSlot;
                _listIndex = _list_existSaveData.IndexOf(clickedSlot);
                SetupSelectedSlot(_list_existSaveData[_listIndex]);
                if (!clickMovedSlot)
                {
                    SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2, false, 2f, 0f, 1f, 0ul);
                }
            }
            btnClick.ClickIndex = -1;
        }

        if (_input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Left))
        {
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2, false, 2f, 0f, 1f, 0ul);
            // Navigation moves through the existing-slot list with wraparound. For example, with
            // slots 0 and 2 saved and _listIndex 0, Left gives -1, which wraps to 1 (slot 2).
            _listIndex--;
            if (_listIndex < 0)
            {
                _listIndex = _list_existSaveData.Count - 1;
            }
            SetupSelectedSlot(_list_existSaveData[_listIndex]);
        }

        if (_input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Right))
        {
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2, false, 2f, 0f, 1f, 0ul);
            _listIndex++;
            if (_listIndex > _list_existSaveData.Count - 1)
            {
                _listIndex = 0;
            }
            SetupSelectedSlot(_list_existSaveData[_listIndex]);
        }

        if (_input.IsSelectDown(0, false) || clickMovedSlot)
        {
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1, false, 2f, 0f, 1f, 0ul);
            var text = _gWork.localKingText.GetLocaliseText("UI_SYS_021", (int)_gWork.language);

            string slotName = " <sprite=\"Sprite Packer\" index=2> ";
            var slot = _list_existSaveData[_listIndex];
            if (slot == SaveManager2.Slot.TWO)
                slotName = "<sprite=\"Sprite Packer\" index=1>";
            else if (slot == SaveManager2.Slot.THREE)
                slotName = " <sprite=\"Sprite Packer\" index=0> ";

            // The first callback loads the slot into a fresh SaveData and applies it to
            // GlobalWork. It then stops the BGM and turns off vibration for pads 0 and 1 when they
            // report no connections. Once the final dialog is closed, either way, the active scene
            // is reloaded. The other two callbacks open the stop-load dialog.
            _uiOujiStarSave.ShowDialogBranch(
                string.Format(text, slotName),
                () =>
                {
                    SaveManager2.SaveData saveData;
                    saveData = new SaveManager2.SaveData();
                    saveData.Init();
                    SaveManager2.Load(ref saveData, slot);
                    SaveManager2.SetSaveData(ref saveData, _gWork);

                    SingletonMonoBehaviour<SoundController>.Instance.Stop(SoundController.eChannel.BGM, 0f, false);

                    for (int i = 0; i < 2; i++)
                    {
                        if (MyGame.InputController.Instance.Pad(i).ConnectCount == 0)
                        {
                            _gWork.isVibration[i] = false;
                            MyGame.InputController.Instance.Pad(i).IsVibration = false;
                        }
                    }

                    _uiOujiStarSave.ShowDialog(
                        _gWork.localKingText.GetLocaliseText("UI_SYS_017", (int)_gWork.language),
                        () =>
                        {
                            _uiOujiStarSave.HideLoadEnd();
                            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                        },
                        () =>
                        {
                            _uiOujiStarSave.HideLoadEnd();
                            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                        });
                },
                () =>
                {
                    StartCoroutine(ShowStopLoadDialog());
                },
                () =>
                {
                    StartCoroutine(ShowStopLoadDialog());
                },
                false
                );

            Hide();
        }

        if (_input.IsChancelDown(0, true))
        {
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 0, false, 2f, 0f, 1f, 0ul);
            StartCoroutine(ShowStopLoadDialog());
        }

        SetOujiPosition(_list_existSaveData[_listIndex]);
    }

    /// <summary>
    /// Load-mode counterpart of ShowStopSaveDialog, with its own text. The second callback again
    /// reopens the picker.
    /// </summary>
    private IEnumerator ShowStopLoadDialog()
    {
        yield return null;

        _uiOujiStarSave.EnableProcessOnly();

        Hide();
        _uiOujiStarSave.ShowDialogBranch(
            _gWork.localKingText.GetLocaliseText("UI_SYS_022", (int)_gWork.language),
            () =>
            {
                _uiOujiStarSave.Hide();
            },
            () =>
            {
                Show(_selectedSave);
            },
            () =>
            {
                _uiOujiStarSave.Hide();
            },
            false
            );
    }

    /// <summary>
    /// Runs at the end of the intro. It reloads each slot and writes the date and size lines for
    /// slots with data, or the no-data text for empty ones.
    /// </summary>
    private void SetupSaveData()
    {
        for (int i = 0; i < 3; i++)
        {
            _saveDatas[i].Init();
            if (SaveManager2.Load(ref _saveDatas[i], (SaveManager2.Slot)i))
            {
                _list_existSaveData.Add((SaveManager2.Slot)i);
                SetDate((SaveManager2.Slot)i);
                SetKatamariSize((SaveManager2.Slot)i);
            }
            else
            {
                _text_noData[i].text = _gWork.localKingText.GetLocaliseText("UI_SYS_010", (int)_gWork.language);
            }
        }
    }

    /// <summary>
    /// saveYMD and saveTime are character arrays, shown on two lines of the slot's first text.
    /// </summary>
    private void SetDate(SaveManager2.Slot slot)
    {
        _text_lineOne[(int)slot].text = new string(_saveDatas[(int)slot].saveYMD);
        _text_lineOne[(int)slot].text += "\n" + new string(_saveDatas[(int)slot].saveTime);
    }

    /// <summary>
    /// Builds the second text line: a header in rich-text size 32, followed by the largest
    /// u32ClearSize found in the slot's missions. siMission must be non-empty, since the search
    /// starts from element 0.
    /// </summary>
    private void SetKatamariSize(SaveManager2.Slot slot)
    {
        string text = $"<size=32>{_gWork.localKingText.GetLocaliseText("UI_SYS_009", (int)_gWork.language)}</size>";

        int maxStatusBit = _saveDatas[(int)slot].siMission[0].u32ClearSize;
        foreach (SI_MISSION result in _saveDatas[(int)slot].siMission)
        {
            if (maxStatusBit < result.u32ClearSize)
            {
                maxStatusBit = result.u32ClearSize;
            }
        }

        var tempDic = StringHelper.GetDiplayKatariSizeUnit(maxStatusBit);

        text += "\n";

        // Shows two units from the dictionary. If m is 1 and cm is 20, the text is "1 m 20 cm". If
        // m is 0, cm is 45 and mm is 3, it is "45 cm 3 mm".
        if (tempDic["m"] > 0)
            text += $"{tempDic["m"]} m {tempDic["cm"]} cm";
        else
            text += $"{tempDic["cm"]} cm {tempDic["mm"]} mm";

        _text_lineTwo[(int)slot].text = text;
    }

    /// <summary>
    /// Moves the character image to the anchor for that slot. _rect_oujiPosition must have an entry
    /// for each slot index.
    /// </summary>
    private void SetOujiPosition(SaveManager2.Slot slot)
    {
        _rImage_ouji.rectTransform.localPosition = _rect_oujiPosition[(int)slot].localPosition;
    }

    /// <summary>
    /// Every panel is first dimmed and its animator stopped. The chosen slot, if it has data, then
    /// replays "load_data_change" at full alpha with both text lines hidden. Any other panel,
    /// including a chosen empty slot in save mode, stays dimmed with a colour that depends on
    /// whether it has data.
    /// </summary>
    private void SetupSelectedSlot(SaveManager2.Slot slot)
    {
        for (int i = 0; i < 3; i++)
        {
            var group = _go_saveDataDetail[i].GetComponentInChildren<CanvasGroup>();
            group.alpha = _alpha_disable;
            var anime = _go_saveDataDetail[i].GetComponent<Animator>();
            anime.enabled = false;

            if (i == (int)slot && _list_existSaveData.Contains((SaveManager2.Slot)i))
            {
                _text_lineOne[i].gameObject.SetActive(false);
                _text_lineTwo[i].gameObject.SetActive(false);

                anime.Play("load_data_change", 0, 0f);
                anime.enabled = true;
                group.alpha = _alpha_enable;
            }
            else
            {
                // GetComponentInChildren returns the first Image found, starting with the panel
                // itself.
                var image = _go_saveDataDetail[i].GetComponentInChildren<Image>();
                if (_list_existSaveData.Contains((SaveManager2.Slot)i))
                {
                    image.color = _color_time;
                    _text_lineOne[i].gameObject.SetActive(true);
                    _text_lineTwo[i].gameObject.SetActive(false);

                    group.alpha = _alpha_disable;
                }
                else
                {
                    image.color = _color_noData;
                    _text_lineOne[i].gameObject.SetActive(false);
                    _text_lineTwo[i].gameObject.SetActive(false);

                    group.alpha = _alpha_disable;
                }
            }
        }
    }
}
