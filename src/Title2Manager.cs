/*
 * Runs the title screen. Start first checks each save slot's size and stored checksum and offers
 * to overwrite bad slots with blank data. If no slot loaded, it fades in a logo and goes to the
 * tutorial; otherwise it plays the splash, a camera sweep and the slot menu. After that, outside
 * code drives the menu through the public methods: the selected slot comes from _corocoro,
 * ShowDialog asks whether to start or continue, the choice leads to GoToTutorial or GoToNextScene,
 * and ResetAll on _title2Resetter handles a refusal. ChangeAlphaGaltano fills _saveDatas and
 * GoToNextScene reads it, so the menu must be built before continuing.
 */
using MyGame;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Title2Manager : MonoBehaviour
{
    [SerializeField] Image _image_galtano = null;
    [SerializeField] Image _image_back  = null;
    [SerializeField] GameObject _go_parent  = null;
    [SerializeField] GameObject _go_uiGuide = null;
    [SerializeField] GameObject _go_dialogGuide = null;
    [SerializeField] GameObject _go_oujiAndKatamari = null;
    /// <summary>
    /// ForwardMove indexes this array by the int value of the selected slot, so it needs an element
    /// for every slot value that can be selected, including Slot.MAX, which this class treats as
    /// the new-game choice.
    /// </summary>
    [SerializeField] GameObject[] _go_position = null;
    [SerializeField] int     _oujiMoveCount = 70; 
    [SerializeField] Vector3 _cameraStartPos = Vector3.zero;
    [SerializeField] Vector3 _cameraStartAngle = Vector3.zero;
    [SerializeField] Vector3 _cameraEndPos = Vector3.zero;
    [SerializeField] Vector3 _cameraEndAngle = Vector3.zero;
    [SerializeField] Transform _cameraTran;
    [SerializeField] CoroCoroController _corocoro = null;
    [SerializeField] Title2Selector _title2Selector = null;
    [SerializeField] Image[] _image_saveData;
    [SerializeField] Text[] _text_time;
    [SerializeField] Text[] _text_size;
    [SerializeField] Text[] _text_noData;
    [SerializeField] UIDialogYesNo _uiDialogYesNo;
    [SerializeField] Text _text_dialogYes;
    [SerializeField] Text _text_dialogNo;
    [SerializeField] Text _text_newGame;
    [SerializeField] Title2Resetter _title2Resetter;
    [SerializeField] Fade2D _fade2D;
    /// <summary>
    /// SetupSelectedSlot applies this tint to slots that hold data but are not selected.
    /// </summary>
    [SerializeField] Color _color_gray;
    /// <summary>
    /// Alpha change per second for the logo fade-out in ChangeAlphaGaltano, and for ChangeAlpha
    /// once select is pressed; at 2.5 a full fade takes 0.4 s.
    /// </summary>
    private float _fullSpeed = 2.5f;
    [SerializeField] UIDialogOne _uiDialogOne;

    /// <summary>
    /// Holds one entry per slot; ChangeAlphaGaltano loads them for the menu and GoToNextScene hands
    /// the selected one to SaveManager2.
    /// </summary>
    private SaveManager2.SaveData[] _saveDatas;

    private InputController _input;
    private GlobalWork _gWork;

    void Awake()
    {
        // The logo starts invisible so nothing shows before Start picks between the logo fade-in
        // and the splash.
        _image_galtano.canvasRenderer.SetAlpha(0f);

        _go_parent.SetActive(false);
        _title2Selector.gameObject.SetActive(false);

        foreach (Image image in _image_saveData)
        {
            image.gameObject.SetActive(false);
            // Animators stay off until SetupSelectedSlot turns on the one for the selected slot.
            image.GetComponent<Animator>().enabled = false;
        }

        _text_newGame.gameObject.SetActive(false);
        _go_uiGuide.SetActive(false);
        _go_dialogGuide.SetActive(false);

        _saveDatas = new SaveManager2.SaveData[(int)SaveManager2.Slot.MAX];
        OujiStarRotator.ResetHomeQuaternion();
    }

    IEnumerator Start()
    {
        Camera camera = _cameraTran.GetComponent<Camera>();

        if (camera != null)
        {
            // Only these two full-screen aspects get a new field of view (48 for 4:3, 42 for
            // 16:10); any other aspect keeps the camera's value from the scene.
            if (UIScreenHelper.IsSameAspectFullScreen(UIScreenHelper.ASPECT._4_3))
            {
                camera.fieldOfView = 48f;
            }

            if (UIScreenHelper.IsSameAspectFullScreen(UIScreenHelper.ASPECT._16_10))
            {
                camera.fieldOfView = 42f;
            }
        }

        _input = SingletonMonoBehaviour<MyGame.InputController>.Instance;
        _gWork = GlobalWork.Instance;
        SingletonMonoBehaviour<SoundController>.Instance.Stop(SoundController.eChannel.BGM);

        SaveManager2.SwitchInit();
        // Two frames pass after SwitchInit before any save file or system data is read.
        yield return null;

        yield return null;

        var dataEmpty = new SaveManager2.SaveData();

        //最初回用意
        bool inited = false;

        SystemSaveData sysData = new SystemSaveData();
        // If system data exists but fails to load, a fresh SystemSaveData is written and inited is
        // set, which later flags every slot for reset instead of checking each one.
        if (SaveManager2.ExistSystemData() && !SaveManager2.SystemLoad(ref sysData))
        {
            SaveManager2.SystemSave(ref sysData);
            inited = true;
        }
        dataEmpty.Init();
        // dataEmpty is reinitialised and pushed into _gWork here; the reset dialog's action below
        // repeats this before each save, so every flagged slot gets the same blank state.
        SaveManager2.SetSaveData(ref dataEmpty, _gWork);

        bool[] checkFileData = new bool[(int)SaveManager2.Slot.MAX];
        bool isCrcError = false;
        if (!inited)
        {
            // For each slot, a missing file is left alone and a file that fails the size check is
            // flagged. A file that does not load is skipped without a flag. A file that loads is
            // compared with the CRC32 stored under crcSlot1, crcSlot2 and so on (slot index plus
            // one), and is flagged when that value is unparsable or differs.
            for (int i = 0; i < (int)SaveManager2.Slot.MAX; ++i)
            {
                var trySaveData = new SaveManager2.SaveData();
                trySaveData.Init();

                bool exist = SaveManager2.ExistFile((SaveManager2.Slot)i);

                if (!exist)
                {
                    continue;
                }

                bool sizeCheck = SaveManager2.FileSizeCheck((SaveManager2.Slot)i);
                if (!sizeCheck)
                {
                    checkFileData[i] = true;
                    continue;
                }

                //CRCチェック
                bool result = SaveManager2.Load(ref trySaveData, (SaveManager2.Slot)i);
                if (!result)
                {
                    continue;
                }

                // Set for any slot that loads, whether or not its checksum matches; while it stays
                // false, Start ends on the logo-then-tutorial path instead of the splash menu.
                isCrcError = true;
                string crcString = sysData.GetData($"crcSlot{i + 1}");
                uint crc = 0;
                if (!uint.TryParse(crcString, out crc))
                {
                    checkFileData[i] = true;
                    continue;
                }

                byte[] bytes;
                SaveManager2.LoadBytes(out bytes, (SaveManager2.Slot)i);
                uint checkCrc = MyUtility.Crc32(bytes, 0, bytes.Length);
                if (checkCrc != crc)
                {
                    checkFileData[i] = true;
                    continue;
                }
            }
        }
        else
        {
            for (int i = 0; i < checkFileData.Length; ++i)
            {
                checkFileData[i] = true;
            }
        }

        // Each flagged slot gets its own one-button dialog in turn; Yes and Cancel both overwrite
        // that slot with blank data.
        for (int slotIndex = 0; slotIndex < (int)SaveManager2.Slot.MAX; ++slotIndex)
        {
            if (!checkFileData[slotIndex])
            {
                continue;
            }

            // Picks the sprite tag inserted into the UI_SYS_288 text: index 1 for Slot.TWO, index
            // 0 for Slot.THREE, index 2 otherwise.
            string kafunText = " <sprite=\"Sprite Packer\" index=2> "; //0(可変)
            if (slotIndex == (int)SaveManager2.Slot.TWO)      //2
            {
                kafunText = "<sprite=\"Sprite Packer\" index=1>";
            }

            if (slotIndex == (int)SaveManager2.Slot.THREE)    //3
            {
                kafunText = " <sprite=\"Sprite Packer\" index=0> "; //0(可変)
            }

            string dialogStr = string.Format(
                _gWork.localKingText.GetLocaliseText("UI_SYS_288", (int)_gWork.language), kafunText);

            _uiDialogOne.textMP_description.text = dialogStr;

            // The lambda captures the shared for-loop variable; it still sees this slot because
            // the loop below stays on this iteration until the dialog deactivates.
            var func = new UnityEngine.Events.UnityAction(() =>
            {
                dataEmpty.Init();
                SaveManager2.SetSaveData(ref dataEmpty, _gWork);
                SaveManager2.Save(_gWork, (SaveManager2.Slot)slotIndex, true);
            });

            // Listeners are cleared first so the handler left from a previous flagged slot does
            // not run as well.
            _uiDialogOne._eventYes.RemoveAllListeners();
            _uiDialogOne._eventYes.AddListener(func);
            _uiDialogOne._eventCancel.RemoveAllListeners();
            _uiDialogOne._eventCancel.AddListener(func);

            _uiDialogOne.gameObject.SetActive(true);

            while (_uiDialogOne.gameObject.activeSelf)
            {
                yield return null;
            }

            // Clears pending pad input so the press that closed the dialog does not carry into the
            // next dialog or the menu.
            SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad().RequestClear();
            yield return null;
        }

        // Fades the logo in at 0.5 per second, about 2 s, then runs InitObjMessage and pads the
        // time measured around it up to 3 s; for example, if that frame took 0.4 s, it waits
        // another 2.6 s before the tutorial.
        if (!isCrcError)
        {
            float upValue = 0.5f;
            _image_galtano.canvasRenderer.SetAlpha(0f);

            while (_image_galtano.canvasRenderer.GetAlpha() < 1f)
            {
                yield return null;
                float alpha = _image_galtano.canvasRenderer.GetAlpha();
                _image_galtano.canvasRenderer.SetAlpha(alpha + upValue * Time.deltaTime);
            }

            float tempTime = Time.realtimeSinceStartup;

            _gWork.InitObjMessage();

            yield return null;

            tempTime = Time.realtimeSinceStartup - tempTime;

            if (tempTime < 3.0f)
            {
                yield return new WaitForSeconds(3.0f - tempTime);
            }

            StartCoroutine(GoToTutorial());
            yield break;
        }

        SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.EtcBank, 2);
        StartCoroutine(StartSplash());
    }

    void Update()
    {

    }

    public void HideNotSelectMenu()
    {
        // Every slot image except the selected one is hidden. When the selection is Slot.MAX,
        // which no slot index equals, all slot images are hidden and the new-game text stays
        // visible.
        SaveManager2.Slot slot = _corocoro.getSelectedSaveDataSlot();

        for (int i = 0; i < _image_saveData.Length; ++i)
        {
            if (i != (int)slot)
            {
                _image_saveData[i].gameObject.SetActive(false);
            }
        }

        if (slot != SaveManager2.Slot.MAX)
        {
            _text_newGame.gameObject.SetActive(false);    
        }
    }

    public void ShowDialog()
    {
        _go_dialogGuide.SetActive(true);
        _go_uiGuide.SetActive(false);
        
        var slot = _corocoro.getSelectedSaveDataSlot();
        if (slot != SaveManager2.Slot.MAX)
        {
            _image_saveData[(int)slot].gameObject.SetActive(false);
        }
        _text_newGame.gameObject.SetActive(false);

        //ニューゲ確認か続きから確認かで振り分け
        bool isNewGame = true;
        // A slot counts as a new game when nothing is selected (Slot.MAX) or its no-data label is
        // showing, which ChangeAlphaGaltano sets for slots that fail to load.
        if (slot != SaveManager2.Slot.MAX && !_text_noData[(int)slot].gameObject.activeSelf)
        {
            isNewGame = false;
        }

        
        if (isNewGame)
        {
            _uiDialogYesNo.textMP_description.text = _gWork.localKingText.GetLocaliseText("UI_SYS_018", (int)_gWork.language);
            _uiDialogYesNo.text_yes.text = _gWork.localKingText.GetLocaliseText("UI_SYS_029", (int)_gWork.language);
            _uiDialogYesNo.text_no.text = _gWork.localKingText.GetLocaliseText("UI_SYS_030", (int)_gWork.language);
            _uiDialogYesNo.gameObject.SetActive(true);
            
            // Each open replaces all listeners, so repeated calls to ShowDialog leave one handler
            // per button; Yes starts the tutorial, while No and Cancel both call ResetAll.
            _uiDialogYesNo._eventYes.RemoveAllListeners();
            _uiDialogYesNo._eventYes.AddListener(() =>
            {
                StartCoroutine(GoToTutorial());
            });

            _uiDialogYesNo._eventNo.RemoveAllListeners();
            _uiDialogYesNo._eventNo.AddListener(_title2Resetter.ResetAll);

            _uiDialogYesNo._eventCancel.RemoveAllListeners();
            _uiDialogYesNo._eventCancel.AddListener(_title2Resetter.ResetAll);

            _text_newGame.gameObject.SetActive(false);
        }
        else
        {
            string dialogText = _gWork.localKingText.GetLocaliseText("UI_SYS_015", (int)_gWork.language);

            string kafunText = " <sprite=\"Sprite Packer\" index=2> "; //0(可変)
            if (slot == SaveManager2.Slot.TWO)      //2
            {
                kafunText = "<sprite=\"Sprite Packer\" index=1>";
            }

            if (slot == SaveManager2.Slot.THREE)    //3
            {
                kafunText = " <sprite=\"Sprite Packer\" index=0> "; //0(可変)
            }

            //UI_SYS_015
            _uiDialogYesNo.textMP_description.text = string.Format(dialogText, kafunText);
            _uiDialogYesNo.text_yes.text = _gWork.localKingText.GetLocaliseText("UI_SYS_029", (int)_gWork.language);
            _uiDialogYesNo.text_no.text = _gWork.localKingText.GetLocaliseText("UI_SYS_030", (int)_gWork.language);
            _uiDialogYesNo.gameObject.SetActive(true);
            

            // Yes continues from the selected slot through GoToNextScene; slot is never MAX on
            // this branch, so the array lookups there stay in range.
            _uiDialogYesNo._eventYes.RemoveAllListeners();
            _uiDialogYesNo._eventYes.AddListener(() =>
            {
                StartCoroutine(GoToNextScene());
            });

            _uiDialogYesNo._eventNo.RemoveAllListeners();
            _uiDialogYesNo._eventNo.AddListener(_title2Resetter.ResetAll);

            _uiDialogYesNo._eventCancel.RemoveAllListeners();
            _uiDialogYesNo._eventCancel.AddListener(_title2Resetter.ResetAll);
        }
    }

    IEnumerator GoToNextScene()
    {
        // Fades from transparent black to opaque black and waits for Fade2D to report the end
        // before touching the selector, the sound or the scene.
        _fade2D.gameObject.SetActive(true);
        Fade2D fade = _fade2D;
        fade.startColor = new Color(Color.black.r, Color.black.g, Color.black.b, 0f);
        _fade2D.endColor = Color.black;
        _fade2D.Reset();

        while (!_fade2D.IsEnd())
        {
            yield return null;
        }

        _title2Selector.ResetForwardLoop();
        yield return null;

        SingletonMonoBehaviour<SoundController>.Instance.SetVolume(SoundController.eAudioMixerGroup.VOICE, 1.0f);
        SingletonMonoBehaviour<SoundController>.Instance.Stop(SoundController.eChannel.BGM);

        SaveManager2.Slot slot = _corocoro.getSelectedSaveDataSlot();
        // Copies into _gWork the slot data that ChangeAlphaGaltano loaded and records the slot
        // index, so the main menu scene starts from that save.
        SaveManager2.SetSaveData(ref _saveDatas[(int)slot], _gWork);
        _gWork.saveSlotIndex = (int)slot;

        SceneManager.LoadScene("UI_MainMenu");
    }

    IEnumerator GoToTutorial()
    {
        _fade2D.gameObject.SetActive(true);
        Fade2D fade = _fade2D;
        fade.startColor = new Color(Color.black.r, Color.black.g, Color.black.b, 0f);
        _fade2D.endColor = Color.black;
        _fade2D.Reset();

        while (!_fade2D.IsEnd())
        {
            yield return null;
        }

        _title2Selector.ResetForwardLoop();
        yield return null;

        // Unlike GoToNextScene, this sets no save data, leaves the BGM as it is and loads the
        // scene asynchronously.
        yield return SceneManager.LoadSceneAsync("TutorialOpening");
    }

    IEnumerator StartSplash()
    {
        // The selector is enabled only after the splash, camera sweep, move and slot setup in
        // ChangeAlphaGaltano have all finished.
        yield return StartCoroutine(ChangeAlphaGaltano());
        _title2Selector.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fades an image in at 0.5 per second, holds it for 1 s, then fades it out at the same rate. A
    /// select press on pad 0 switches the rate to _fullSpeed for the rest, so a 2 s fade-in can
    /// finish in 0.4 s.
    /// </summary>
    IEnumerator ChangeAlpha(Image image)
    {
        float upValue = 0.5f;

        while (image.canvasRenderer.GetAlpha() < 1f)
        {
            yield return null;
            float alpha = image.canvasRenderer.GetAlpha();
            image.canvasRenderer.SetAlpha(alpha + upValue * Time.deltaTime);

            if (_input.IsSelectDown(0))
            {
                upValue = _fullSpeed;
            }
        }

        yield return new WaitForSeconds(1f);

        while (image.canvasRenderer.GetAlpha() > 0f)
        {
            yield return null;
            float alpha = image.canvasRenderer.GetAlpha();
            image.canvasRenderer.SetAlpha(alpha - upValue * Time.deltaTime);

            if (_input.IsSelectDown(0))
            {
                upValue = _fullSpeed;
            }
        }
    }

    IEnumerator ChangeAlphaGaltano()
    {
        // Starts the logo at full alpha, runs InitObjMessage over one frame, then shows _go_parent
        // behind it.
        _image_galtano.canvasRenderer.SetAlpha(1f);
        float tempTime = Time.realtimeSinceStartup;

        _gWork.InitObjMessage();
        yield return null;

        tempTime = Time.realtimeSinceStartup - tempTime;
        _go_parent.SetActive(true);

        // The logo and the background fade together at _fullSpeed, taking about 0.4 s from full
        // alpha.
        while (_image_galtano.canvasRenderer.GetAlpha() > 0f)
        {
            yield return null;
            float alpha = _image_galtano.canvasRenderer.GetAlpha() - _fullSpeed * Time.deltaTime;
            _image_galtano.canvasRenderer.SetAlpha(alpha);
            _image_back.canvasRenderer.SetAlpha(alpha);
        }

        float progress = 0f;

        // The camera sweep runs at 5.8 progress per second, about 0.17 s; progress is clamped to 1
        // so the last frame lands exactly on the end pose.
        while (progress < 1f)
        {
            yield return null;

            progress += 5.8f * Time.deltaTime;
            if (progress > 1f)
            {
                progress = 1f;
            }

            _cameraTran.position = Vector3.Lerp(_cameraStartPos, _cameraEndPos, progress);
            _cameraTran.rotation = Quaternion.Lerp(Quaternion.Euler(_cameraStartAngle), Quaternion.Euler(_cameraEndAngle), progress);
        }

        yield return StartCoroutine(ForwardMove());

        // For slots that load, the text is filled in here but the time label stays hidden;
        // SetupSelectedSlot decides which labels appear.
        _text_newGame.gameObject.SetActive(true);

        for (int i = 0; i < (int)SaveManager2.Slot.MAX; ++i)
        {
            //ファイルの日付を持ってくる
            _image_saveData[i].gameObject.SetActive(true);
            _saveDatas[i].Init();
            if (!SaveManager2.Load(ref _saveDatas[i], (SaveManager2.Slot)i))
            {
                _text_size[i].gameObject.SetActive(false);
                _text_time[i].gameObject.SetActive(false);
                _text_noData[i].gameObject.SetActive(true);
            }
            else
            {
                _text_time[i].gameObject.SetActive(false);
                _text_noData[i].gameObject.SetActive(false);

                _text_time[i].text =
                    new string(_saveDatas[i].saveYMD) + "\n" + new string(_saveDatas[i].saveTime);

                string diplayStr = "<size=32>" +
                    _gWork.localKingText.GetLocaliseText("UI_SYS_009", (int)_gWork.language) + "</size>";

                // The displayed size is the largest u32ClearSize over all missions, seeded from
                // mission 0, so siMission needs at least one entry.
                int maxAll = _saveDatas[i].siMission[0].u32ClearSize;
                SI_MISSION[] missions = _saveDatas[i].siMission;

                foreach (var miss in missions)
                {
                    if (maxAll < miss.u32ClearSize)
                    {
                        maxAll = miss.u32ClearSize;
                    }
                }

                var sizeSet = StringHelper.GetDiplayKatariSizeUnit((int)maxAll);

                diplayStr += "\n";

                // Below one metre the size shows as cm and mm, otherwise as m and cm; for example,
                // a split of 0 m, 45 cm, 3 mm gives "45 cm 3 mm".
                if (sizeSet["m"] <= 0)
                {
                    diplayStr += $"{sizeSet["cm"]} cm {sizeSet["mm"]} mm";
                }
                else
                {
                    diplayStr += $"{sizeSet["m"]} m {sizeSet["cm"]} cm";
                }

                _text_size[i].text = diplayStr;
            }
        }

        // Slot.TWO is highlighted first, whichever slots hold data.
        SetupSelectedSlot(SaveManager2.Slot.TWO);
    }

    IEnumerator ForwardMove()
    {
        // The selected slot's int value picks the target position. The move runs at 8.7 per
        // second, about 0.11 s, rolling every frame, and the guide appears once it stops.
        int oujiMoveCount = (int)_corocoro.getSelectedSaveDataSlot(); 

        GameObject targetObj = _go_position[oujiMoveCount];
        Vector3 startPos = _go_oujiAndKatamari.transform.position;

        float move = 0f;

        while (move < 1f)
        {
            yield return null;
            move += 8.7f * Time.deltaTime;
            _corocoro.ForwardRollOnly();

            _go_oujiAndKatamari.transform.position = Vector3.Lerp(startPos, targetObj.transform.position, move);
        }

        _corocoro.Stop();
        _go_uiGuide.SetActive(true);
        _go_dialogGuide.SetActive(false);
    }

    public void HideGuide()
    {
        _go_uiGuide.SetActive(false);
        _go_dialogGuide.SetActive(false);
    }

    /// <summary>
    /// Called from outside to replay the move to the selected position and bring back all slot
    /// images, the guide and the new-game text.
    /// </summary>
    public IEnumerator ReStart()
    {
        yield return StartCoroutine(ForwardMove());

        foreach (var image in _image_saveData)
        {
            image.gameObject.SetActive(true);
        }

        _go_uiGuide.SetActive(true);
        _text_newGame.gameObject.SetActive(true);
    }

    /// <summary>
    /// If the selected slot has data, its labels are hidden and load_data_change plays from the
    /// start. Other slots with data are grayed and show their time. Slots showing the no-data label
    /// are left as they are, except that their animator is turned off.
    /// </summary>
    public void SetupSelectedSlot(SaveManager2.Slot slot)
    {
        for (int i = 0; i < (int)SaveManager2.Slot.MAX; ++i)
        {
            Animator anim = _image_saveData[i].GetComponent<Animator>();
            anim.enabled = false;

            if (i == (int)slot && !_text_noData[i].gameObject.activeSelf)
            {
                _text_size[i].gameObject.SetActive(false);
                _text_time[i].gameObject.SetActive(false);

                //データ無いときはチラつき防止でアニメーションなしさせてる。
                anim.Play("load_data_change", 0, 0.0f);
                anim.enabled = true;
            }
            else
            {   

                if (!_text_noData[i].gameObject.activeSelf)
                {
                    _image_saveData[i].color = _color_gray;
                    _text_time[i].gameObject.SetActive(true);
                    _text_size[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
