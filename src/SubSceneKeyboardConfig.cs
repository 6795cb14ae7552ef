/*
 * Runs a keyboard rebinding screen: the player picks one of thirteen game actions and presses a
 * key, which is written through InputController, with a yes/no window when the key already serves
 * another listed action. Update drives a state machine in pross (0 selecting, 1 waiting for a key,
 * 20 and 21 the conflict window, 30 applying, any other value closing windows and returning to 0).
 * Two UguiUtility menus report focus through FocusChange and FocusEnter. The frame counters wait
 * and wait_window hold off input after windows open or close. The EventSystem's submit and cancel
 * axis names follow the pad's icon type until OnDestroy restores them.
 */
using MyGame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class SubSceneKeyboardConfig : MonoBehaviour
{
    /// <summary>
    /// Labels for the actions, in the same order as keycode.
    /// </summary>
    string[] moji = new string[] {
		"Lスティック↑", 
		"Lスティック←", 
		"Lスティック↓", 
		"Lスティック→",
		"LBボタン",
		"LTボタン",
		"Lスティックボタン",
		"Rスティック↑",
		"Rスティック←",
		"Rスティック↓",
		"Rスティック→",
		"RBボタン",
		"Rスティックボタン"	};

    /// <summary>
    /// The rebindable actions. An index here is also the index into imageKey and window0Object, and
    /// into window1Object for a conflict; cursorIndex selects from it.
    /// </summary>
    InputStatus.KeyMap[] keycode = new InputStatus.KeyMap[]
    {
		InputStatus.KeyMap.StickLeftUp,
        InputStatus.KeyMap.StickLeftLeft,
        InputStatus.KeyMap.StickLeftDown,
        InputStatus.KeyMap.StickLeftRight,
        InputStatus.KeyMap.L1,
        InputStatus.KeyMap.L2,
        InputStatus.KeyMap.L3,
        InputStatus.KeyMap.StickRightUp,
        InputStatus.KeyMap.StickRightLeft,
        InputStatus.KeyMap.StickRightDown,
        InputStatus.KeyMap.StickRightRight,
        InputStatus.KeyMap.R1,
        InputStatus.KeyMap.R3,
    };



    /// <summary>
    /// Only text[0] is read here, to place the cursor when the screen opens.
    /// </summary>
    [SerializeField] Text[] text;
    /// <summary>
    /// Current key icon per action, filled by SetUI; it needs at least as many entries as keycode.
    /// </summary>
    [SerializeField] Image[] imageKey;

    [SerializeField] GameObject cursor;
    [SerializeField] Text textItem;

    /// <summary>
    /// window[0] is the press-a-key prompt and window[1] the conflict confirmation, which also
    /// carries the second UguiUtility.
    /// </summary>
    [SerializeField] GameObject[] window;
    /// <summary>
    /// Per-action contents of the prompt; only the one at cursorIndex is shown.
    /// </summary>
    [SerializeField] GameObject[] window0Object;
    [SerializeField] Text[] window1Text;
    /// <summary>
    /// [0] shows the icon for the conflicting action, [1] the icon for the action being edited.
    /// </summary>
    [SerializeField] Image[] window1Image;
    [SerializeField] GameObject[] window1Object;

    StandaloneInputModule standaloneInputModule;

    // 1：選択中
    int pross = 0;
    /// <summary>
    /// Row of the main list whose action is edited; it moves only while pross is 0.
    /// </summary>
    int cursorIndex = 0;
    int cursorIndexWindow = 0;
    // キーボードで入力した場合の保持用
    int inputCodeIndex = 0;
    // キーボードが無いためKeyCodeはキー以降に
    KeyCode inputKeyCode;

    // 現在のアイコンの種類
    private InputStatus.IconType iconType = InputStatus.IconType.End;

    /// <summary>
    /// [0] is this object's main list and [1] the confirmation window's. They are created in Start,
    /// so the array is null during the first OnEnable.
    /// </summary>
    UguiUtility[] uguiUtility;

    bool isEnable = false;
    /// <summary>
    /// Choice made in the confirmation window: -1 none yet, 0 yes, 1 cancel; state 21 reads it.
    /// </summary>
    int window2SelecttedIndex = -1;

    EventSystem mainEventSystem = null;
    /// <summary>
    /// Set by FocusChange and cleared at the end of Update, so a focus move does not also open the
    /// prompt through FocusEnter in the same frame.
    /// </summary>
    bool isFocusChange = false;
    /// <summary>
    /// wait counts frames during which the main list ignores input; its raycasts come back on when
    /// it reaches 0. wait_window counts frames before the confirmation accepts a choice.
    /// </summary>
    int wait = 0;
    int wait_window = 0;

    /// <summary>
    /// Axis names the input module had before this screen changed them; OnDestroy restores them.
    /// </summary>
    private string submitButton = string.Empty;
    private string cancelButton = string.Empty;

    private void OnEnable()
    {
        // Update ignores selection input for the first five frames.
        wait = 5;
        for (int ii = 0; ii < window.Length; ii++)
        {
            window[ii].SetActive(false);
        }

        cursor.transform.position = text[0].transform.position;

        SetUI();
        // Unity calls OnEnable before Start on first activation, so focus is reset only on later
        // activations, once both menus exist.
        if (uguiUtility != null)
        {
            isEnable = true;
            uguiUtility[0].SetFocus(0, true);
            uguiUtility[1].SetFocus(0, true);
        }

        //SEの修正
        SingletonMonoBehaviour<SoundController>.Instance.SetVolume(SoundController.eAudioMixerGroup.SE, SingletonMonoBehaviour<GlobalWork>.Instance.seVolume);
    }

    // Use this for initialization
    void Start()
    {
        CheckInputModule();

        // Both menus report to the same handlers, which tell them apart by menuID.
        uguiUtility = new UguiUtility[2];
        uguiUtility[0] = GetComponent<UguiUtility>();
        uguiUtility[0].OnButtonClick = new UguiUtility.ButtonClickCallback(ButtonClick);
        uguiUtility[0].OnFocusChange = new UguiUtility.FocusCallback(FocusChange);
        uguiUtility[0].OnFocusEnter = new UguiUtility.FocusCallback(FocusEnter);
        uguiUtility[1] = window[1].GetComponent<UguiUtility>();
        uguiUtility[1].OnButtonClick = new UguiUtility.ButtonClickCallback(ButtonClick);
        uguiUtility[1].OnFocusChange = new UguiUtility.FocusCallback(FocusChange);
        uguiUtility[1].OnFocusEnter = new UguiUtility.FocusCallback(FocusEnter);

        // The confirmation window takes no pointer input until state 20 has waited its frames.
        uguiUtility[1].BlocksRaycast = false;
    }

    private void CheckInputModule()
    {
        // Runs every frame but returns early unless the pad's icon type has changed. iconType
        // starts at End, so the first call sets the module up unless the pad reports End.
        var type = SingletonMonoBehaviour<InputController>.Instance.Pad(0).IconType;
        if (type == iconType)
        {
            return;
        }

        // The original axis names are captured only on first use, so later switches cannot
        // overwrite what OnDestroy restores.
        if (standaloneInputModule == null)
        {
            mainEventSystem = EventSystem.current;
            standaloneInputModule = mainEventSystem.GetComponent<StandaloneInputModule>();

            submitButton = standaloneInputModule.submitButton;
            cancelButton = standaloneInputModule.cancelButton;
        }

        // テキスト内容のキーが異なる場合は再度評価
        iconType = type;

        // Each pad type points submit and cancel at its own pair of input axes; PS4 uses a
        // separate pair when the language is not Japanese.
        switch (type)
        {
            case InputStatus.IconType.PS4:
                if (SingletonMonoBehaviour<GlobalWork>.Instance.language == DefineEnum.LANGUAGE.JAPANESE)
                {
                    standaloneInputModule.submitButton = "SubmitPS4";
                    standaloneInputModule.cancelButton = "CancelPS4";
                }
                else
                {
                    standaloneInputModule.submitButton = "SubmitPS4_EN";
                    standaloneInputModule.cancelButton = "CancelPS4_EN";
                }
                standaloneInputModule.UpdateModule();
                break;
            case InputStatus.IconType.Switch:
                standaloneInputModule.submitButton = "SubmitSwitch";
                standaloneInputModule.cancelButton = "CancelSwitch";
                standaloneInputModule.UpdateModule();
                break;
            default:
                standaloneInputModule.submitButton = "Submit";
                standaloneInputModule.cancelButton = "Cancel";
                standaloneInputModule.UpdateModule();
                break;
        }
    }

    // 入力モジュールのボタン設定を戻す
    private void OnDestroy()
    {
        // Runs only if CheckInputModule captured the module; clearing the reference makes a repeat
        // call do nothing.
        if (standaloneInputModule != null)
        {
            standaloneInputModule.submitButton = submitButton;
            standaloneInputModule.cancelButton = cancelButton;
            standaloneInputModule = null;
        }
    }

    /// <summary>
    /// UIの反映
    /// </summary>
    private void SetUI()
    {

        // Reloads every action's icon from the current keyboard map. It runs on enable, after a
        // default reset and after a rebind.
        for (int i = 0; i < keycode.Length; i++)
        {
            imageKey[i].sprite = SingletonMonoBehaviour<InputController>.Instance.GetIconKeyboard(keycode[i], InputController.eKeyboradInputType.Game);

        }
    }

    private void FocusChange(int menuID, int focusID, GameObject obj)
    {
        // menuID 0 is the main list; any other value is the confirmation window.
        if (menuID == 0)
        {
            // Negative focus, or a focus change while a window is open, leaves cursorIndex
            // unchanged.
            if (focusID < 0 || pross != 0)
            {
                return;
            }
            cursorIndex = focusID;
        }
        else
        {
            // Focus 0 highlights Yes; any other value greys Yes and highlights Cancel.
            if (focusID == 0)
            {
                uguiUtility[1].SetTextColor("TextWin2Yes", Color.white);
                uguiUtility[1].SetTextColor("TextWin2Chancel", Color.gray);
            }
            else
            {
                uguiUtility[1].SetTextColor("TextWin2Yes", Color.gray);
                uguiUtility[1].SetTextColor("TextWin2Chancel", Color.white);
            }
        }

        // No cursor sound while the lockout is still counting.
        if (wait == 0)
        {
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE,
                SoundData.eClipGroup.CommonBank,
                (int)SoundData.CommonID.Colsor, false, 1.0f, 0.0f, 1.0f, 0ul);
        }

        isEnable = false;
        isFocusChange = true;
    }

    private void FocusEnter(int menuID, int focusID, GameObject obj)
    {
        // Entering a row opens the prompt only when idle, unlocked and not in a frame that already
        // had a focus change.
        if (menuID == 0)
        {
            if (wait <= 0 && pross == 0 && isFocusChange == false)
            {
                CursorEnter();
            }
        }
        else//Windowのオブジェクトの領域に入った
        {
            // Recorded for state 21. Index 0 (yes) plays the select sound; anything else plays the
            // cancel sound.
            window2SelecttedIndex = focusID;

            if (focusID == 0)
            {
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE,
                SoundData.eClipGroup.CommonBank,
                (int)SoundData.CommonID.Select, false, 1.0f, 0.0f, 1.0f, 0ul);
            }
            else
            {
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE,
                SoundData.eClipGroup.CommonBank,
                (int)SoundData.CommonID.Cancel, false, 1.0f, 0.0f, 1.0f, 0ul);
            }
        }
    }

    private void CursorEnter()
    {
        // Actions mapped to 0 or B open no prompt.
        if (keycode[cursorIndex] == 0 || keycode[cursorIndex] == InputStatus.KeyMap.B)
        {
            return;
        }

        window[0].SetActive(true);
        window[1].SetActive(false);

        // Hides every prompt content, then shows only the one for this action.
        for (int i = 0; i < window0Object.Length; i++)
        {
            if (window0Object[i].activeSelf)
            {
                window0Object[i].SetActive(false);
            }
        }

        window0Object[cursorIndex].SetActive(true);

        // Enters state 1 with counters reset and no stale confirmation choice, and the main list
        // stops taking pointer input.
        wait = 0;
        wait_window = 0;
        pross = 1;
        window2SelecttedIndex = -1;
        uguiUtility[0].BlocksRaycast = false;


        SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE,
                SoundData.eClipGroup.CommonBank,
                (int)SoundData.CommonID.Select, false, 1.0f, 0.0f, 1.0f, 0ul);
    }

    private void ButtonClick(int menuID, GameObject obj, bool longPress)
    {
    }

    private void Chancel(int menuID)
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Placed first so the button axes follow a pad change even while a window is open.
        CheckInputModule();

        // On the frame wait reaches 0 the main list takes pointer input again, so every wait value
        // set below also acts as a lockout.
        if (wait > 0)
        {
            wait--;
            if (wait == 0)
            {
                uguiUtility[0].BlocksRaycast = true;
            }
        }




        if (pross == 0)  // 選択可能
        {
            if (wait <= 0)
            {

                // X resets the keyboard map to defaults, refreshes icons and locks input for three
                // frames.
                if (SingletonMonoBehaviour<InputController>.Instance.Pad(0).IsDown(InputStatus.KeyMap.X))
                {
                    SingletonMonoBehaviour<InputController>.Instance.DefaultKeyboardMap();
                    SetUI();

                    SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE,
                        SoundData.eClipGroup.SELECT,
                        (int)SoundData.ClipKey.SELECT_DEFAULT, false, 1.0f, 0.0f, 1.0f, 0ul);

                    wait = 3;
                    uguiUtility[0].BlocksRaycast = false;
                    return;
                }

                // Cancel deactivates the whole screen; OnEnable resets it the next time it is
                // shown.
                if (SingletonMonoBehaviour<InputController>.Instance.IsChancelDown(0, true))
                {
                    gameObject.SetActive(false);
                    SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE,
                SoundData.eClipGroup.CommonBank,
                        (int)SoundData.CommonID.Cancel, false, 1.0f, 0.0f, 1.0f, 0ul);
                    return;
                }
                if (SingletonMonoBehaviour<InputController>.Instance.IsSelectDown(0, false))
                {
                    CursorEnter();
                    return;
                }
            }
        }
        else if (pross == 1)  // 指定待ち
        {
            // Cancel or Escape drops the edit; pross -1 runs cleanup on the next frame.
            if (SingletonMonoBehaviour<InputController>.Instance.IsChancelDown(0, true))
            {
                window[0].SetActive(false);
                pross = -1;
                return;
            }


            if (Input.anyKeyDown)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    window[0].SetActive(false);
                    pross = -1;
                    return;
                }

                // Scans every KeyCode and takes the first one pressed this frame. The loop stops
                // after that key even if CheckKeyCode rejects it, and state 1 then keeps waiting.
                foreach (KeyCode tempCode in System.Enum.GetValues(typeof(KeyCode)))
                {
                    if (Input.GetKeyDown(tempCode))
                    {
                        inputKeyCode = tempCode;

                        // まずはキーボードで対応しているキーかチェックし
                        // 問題なければ中身まで調べる
                        if (SingletonMonoBehaviour<InputController>.Instance.CheckKeyCode(tempCode))
                        {
                            // Result for the edited action and the pressed key; a non-negative
                            // value is compared with the listed actions below.
                            inputCodeIndex = SingletonMonoBehaviour<InputController>.Instance.CheckKeyboardMap((int)keycode[cursorIndex], tempCode);
                            // 被り無し
                            if (inputCodeIndex >= 0)
                            {
                                bool isInputCode = false;
                                // A result equal to one of the listed actions fills the conflict
                                // window with that action's row and both icons.
                                for (int ii = 0; ii < keycode.Length; ii++)
                                {
                                    // 入力しているのはエラー消しのため
                                    if ((int)keycode[ii] == inputCodeIndex)
                                    {
                                        isInputCode = true;
                                        for (int jj = 0; jj < window1Object.Length; jj++)
                                        {
                                            if (window1Object[jj].activeSelf)
                                            {
                                                window1Object[jj].SetActive(false);
                                            }
                                        }

                                        window1Image[0].sprite = SingletonMonoBehaviour<InputController>.Instance.GetIconKeyboard(keycode[ii], InputController.eKeyboradInputType.Game);
                                        window1Image[1].sprite = SingletonMonoBehaviour<InputController>.Instance.GetIconKeyboard(keycode[cursorIndex], InputController.eKeyboradInputType.Game);

                                        window1Object[ii].SetActive(true);

                                        break;
                                    }
                                }

                                // A match opens the confirmation (state 20). No match, or a
                                // negative result, goes straight to applying the key (state 30).
                                if (isInputCode)
                                {
                                    cursorIndexWindow = 1;
                                    window[0].SetActive(false);
                                    window[1].SetActive(true);
                                    uguiUtility[1].SetTextColor("TextWin2Yes", Color.gray);
                                    uguiUtility[1].SetTextColor("TextWin2Chancel", Color.gray);

                                    wait_window = 0;

                                    SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE,
                                        SoundData.eClipGroup.CommonBank,
                                        (int)SoundData.CommonID.Select, false, 1.0f, 0.0f, 1.0f, 0ul);
                                    pross = 20;
                                }
                                else
                                {
                                    window[0].SetActive(false);
                                    pross = 30;
                                    SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE,
                                        SoundData.eClipGroup.CommonBank,
                                        (int)SoundData.CommonID.Submit, false, 1.0f, 0.0f, 1.0f, 0ul);
                                }

                            }
                            // 重複有り
                            else
                            {
                                window[0].SetActive(false);
                                pross = 30;
                                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE,
                                        SoundData.eClipGroup.CommonBank,
                                        (int)SoundData.CommonID.Submit, false, 1.0f, 0.0f, 1.0f, 0ul);
                            }
                        }
                        break;
                    }
                }
            }
        }
        // 重複確認時用のウィンドウ表示前
        else if (pross == 20)
        {
            // 初期位置がYesなのはタップで決めるため

            wait_window++;

            // Keeps Cancel highlighted on every frame of the delay, overriding focus callbacks.
            uguiUtility[1].SetTextColor("TextWin2Yes", Color.gray);
            uguiUtility[1].SetTextColor("TextWin2Chancel", Color.white);

            // wait_window first exceeds 10 on the eleventh frame; the window then goes live with
            // focus on item 1 and pointer input on.
            if (wait_window > 10)
            {
                // システム挙動でEnterで最初にフォーカスが合っているNOを押すかの判別が効かないため
                pross = 21;
                uguiUtility[1].SetFocus(1, true);
                uguiUtility[1].BlocksRaycast = true;
            }
        }
        else if (pross == 21)  // 重複確認
        {
            // Waits until FocusEnter records a choice: 0 applies the key, 1 drops it, and -1 keeps
            // waiting.
            if (window2SelecttedIndex == 0)
            {
                pross = 30;
                window[1].SetActive(false);
            }
            else if (window2SelecttedIndex == 1)
            {
                pross = -1;
                window[1].SetActive(false);
            }
        }
        else if (pross == 30)  // キーボード交換
        {
            // Writes inputKeyCode for the edited action and refreshes icons; cleanup runs on the
            // next frame.
            SingletonMonoBehaviour<InputController>.Instance.SetKeyboardMap((int)keycode[cursorIndex], inputKeyCode);
            pross = -1;
            SetUI();
        }
        else  // 最後の処理
        {
            // Cleanup for -1 and any other value: closes both windows, turns off confirmation
            // input, and sets ten frames of lockout before state 0 accepts input.
            window[0].SetActive(false);
            window[1].SetActive(false);
            uguiUtility[1].BlocksRaycast = false;
            wait = 10;
            pross = 0;
        }

        // Reached only when Update does not return early, so the flag can stay set past a frame
        // that returned.
        isFocusChange = false;
    }
}
