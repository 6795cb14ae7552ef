/*
 * Runs a two-player versus character-select screen. OnEnable fetches the input and global-work
 * singletons, resets both selections and calls Show to rebuild the screen. Update then runs every
 * frame: it polls pad connections, toggles the play guide and its per-player pages, opens the
 * controller applet, and raises the Yes/No dialog once both static selections are above zero.
 * Other code reports a pick through SetOujiName, which also stores that player's cancel callback.
 * Yes starts StartVS, which fades to black, copies the picks into GlobalWork, loads the game and
 * unloads the main-menu scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using MyGame;


public class UIKinoko : MonoBehaviour
{
    [SerializeField]
    private Canvas _canvas = null;
    [SerializeField]
    private Text _text_playerLName = null;
    [SerializeField]
    private Text _text_playerRName = null;
    [SerializeField]
    private UIDialogYesNo _uiDialog = null;

    [SerializeField]
    private RawImage _rImage_playerL = null;
    [SerializeField]
    private RawImage _rImage_playerR = null;

    [SerializeField]
    private GameObject _go_guideMenu = null;
    [SerializeField]
    private GameObject _go_guidePlay = null;

    [SerializeField]
    private Image _image_cursor1P = null;
    [SerializeField]
    private Image _image_cursor2P = null;

    [SerializeField]
    private UIKinokoCursor _uiKinokoCursor1Player = null;
    [SerializeField]
    private UIKinokoCursor _uiKinokoCursor2Player = null;

    [SerializeField]
    private Fade2D _fade2D = null;

    [SerializeField]
    private Text _text_infoItoko = null;
    [SerializeField]
    private LREffector _lrEffector = null;

    [SerializeField]
    private GameObject _obj_2p_connect = null;
    [SerializeField]
    private GameObject _obj_input_text = null;

    [SerializeField]
    private Image _rImage_arrowL = null;
    [SerializeField]
    private Image _rImage_arrowR = null;
    [SerializeField]
    private Text _rText_arrowL = null;
    [SerializeField]
    private Text _rText_arrowR = null;

    /// <summary>
    /// Only indexes 0 and 1 are used, so the array needs at least two entries. showPlayerNo
    /// switches between them.
    /// </summary>
    [SerializeField]
    private GameObject[] _obj_guaid_player = null;

    /// <summary>
    /// Set by SetOujiName. CancelDailog calls both with no null check, so each must be assigned
    /// before the dialog's No or Cancel fires.
    /// </summary>
    private System.Action _funcCancel1Player = null;
    private System.Action _funcCancel2Player = null;

    /// <summary>
    /// Per-pad countdown in seconds. While a pad is disconnected, Update refreshes it at most about
    /// once per second.
    /// </summary>
    private float[] reconnectTime = new float[2];
    private InputController _input = null;
    private GlobalWork _gWork = null;

    /// <summary>
    /// showPlayerNo is 0 or 1 and picks the guide page. guidePlayPross 0 means the guide overview
    /// is showing; 1 means a per-player page is open.
    /// </summary>
    int showPlayerNo = 0;
    int guidePlayPross = 0;
    /// <summary>
    /// True while the ShowController coroutine runs. Update does nothing for that whole time.
    /// </summary>
    bool _is_show_controller = false;

    /// <summary>
    /// Zero means no character is picked. Every write in this class sets them to zero, so nonzero
    /// values come from outside it.
    /// </summary>
    public static int selectCharacter1Player = 0;
    public static int selectCharacter2Player = 0;

    /// <summary>
    /// Captured in Awake, before any cursor moves. Show puts the cursors back here.
    /// </summary>
    private Vector3 _initPos1Player = Vector3.zero;
    private Vector3 _initPos2Player = Vector3.zero;

    /// <summary>
    /// Set when Yes is pressed and never cleared in this class. From then on Update ignores all
    /// input.
    /// </summary>
    bool _loadingVSMission = false;

    /// <summary>
    /// The canvas stays hidden until Show runs from OnEnable.
    /// </summary>
    private void Awake()
    {
        _canvas.gameObject.SetActive(false);
        _initPos1Player = _image_cursor1P.transform.position;
        _initPos2Player = _image_cursor2P.transform.position;
    }


    void Start()
    {
        _rImage_playerL.gameObject.SetActive(false);
        _rImage_playerR.gameObject.SetActive(false);

        // Clearing the runtime listeners first leaves each dialog button with exactly one handler
        // from this class.
        _uiDialog._eventYes.RemoveAllListeners();
        _uiDialog._eventYes.AddListener(() =>
        {
            // The flag is set before the coroutine starts, so Update stops reacting that same
            // frame.
            _loadingVSMission = true;

            StartCoroutine(StartVS());
        });

        _uiDialog._eventCancel.RemoveAllListeners();
        _uiDialog._eventCancel.AddListener(CancelDailog);


        _uiDialog._eventNo.RemoveAllListeners();
        _uiDialog._eventNo.AddListener(CancelDailog);
    }

    /// <summary>
    /// Resets both selections and runs both stored cancel callbacks, one per player.
    /// </summary>
    private void CancelDailog()
    {
        selectCharacter1Player = 0;
        selectCharacter2Player = 0;

        _funcCancel1Player();
        _funcCancel2Player();
    }

    /// <summary>
    /// The selections are copied to locals and zeroed before the fade. The GlobalWork writes only
    /// happen after the fade reaches black. The main-menu scene is unloaded only after
    /// LoadSinglePlayerGame finishes.
    /// </summary>
    private IEnumerator StartVS()
    {
        int p1 = selectCharacter1Player;
        int p2 = selectCharacter2Player;

        selectCharacter1Player = selectCharacter2Player = 0;

        _fade2D.gameObject.SetActive(true);
        // Black with zero alpha as the start colour means the fade goes from transparent to opaque
        // black.
        _fade2D.startColor = new Color(Color.black.r, Color.black.g, Color.black.b, 0);
        _fade2D.endColor = Color.black;
        _fade2D.Reset();

        while (_fade2D.IsEnd() == false)
        {
            yield return null;
        }

        _gWork.selectCharacter[0] = p1;
        _gWork.selectCharacter[1] = p2;

        _gWork.playMission = DefineEnum.GAMEINFO_MIS.GAMEINFO_VS_00;
        _gWork.SetRandomMission();
        _gWork.LoadMissionData();
        _gWork.playArea = 0;


        GlobalManager Gmng = SingletonMonoBehaviour<GlobalManager>.Instance;
        Gmng.gYm_Game2dInit();

        yield return StartCoroutine(Gmng.LoadSinglePlayerGame(true));
        yield return SceneManager.UnloadSceneAsync("UI_MainMenu");
    }

    /// <summary>
    /// The singletons are fetched here, before Show, because Show reads _gWork.
    /// </summary>
    private void OnEnable()
    {
        _input = SingletonMonoBehaviour<InputController>.Instance;
        _gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        SetEnableLR(true);
        selectCharacter1Player = selectCharacter2Player = 0;
        Show();
    }

    void Update()
    {
        // Each early return skips input handling and the cursor update for this frame. The checks
        // cover the controller applet, a hidden canvas and a pending VS load.
        if(_is_show_controller)
        {
            return;
        }

        if(!_canvas.gameObject.activeSelf)
        {
            return;
        }

        if(_loadingVSMission)
        {
            return;
        }

        if(_go_guidePlay.activeSelf)
        {
            //　プレイガイド説明中なら1P2P表示を隠す
            if(_obj_2p_connect.activeSelf)
            {
                _obj_2p_connect.SetActive(false);
            }

            if(_obj_input_text.activeSelf)
            {
                _obj_input_text.SetActive(false);
            }
        }
        else
        {
            // With fewer than two pads connected, each disconnected pad is retried on its own
            // timer and its cursor becomes fully transparent. Example: reconnectTime[0] is 0, so
            // Refresh runs and the timer is set to 1. At 60 fps it then takes about 60 frames of
            // deltaTime subtraction before the next retry.
            if(_input.GetConnectCount() < 2)
            {
                if(!_input.Pad(0).IsConnectPad)
                {
                    if(reconnectTime[0] <= 0)
                    {
                        _input.Pad(0).Refresh();
                        reconnectTime[0] = 1;
                    }
                    else
                    {
                        reconnectTime[0] -= Time.deltaTime;
                    }
                    _image_cursor1P.color = new Color(1,1,1,0f);
                }
                else
                {
                    _image_cursor1P.color = Color.white;
                }

                if(!_input.Pad(1).IsConnectPad)
                {
                    if(reconnectTime[1] <= 0)
                    {
                        _input.Pad(1).Refresh();
                        reconnectTime[1] = 1;
                    }
                    else
                    {
                        reconnectTime[1] -= Time.deltaTime;
                    }
                    _image_cursor2P.color = new Color(1,1,1,0f);
                }
                else
                {
                    _image_cursor2P.color = Color.white;
                }

                if(!_obj_2p_connect.activeSelf)
                {
                    _obj_2p_connect.SetActive(true);
                }
            }
            else
            {
                _image_cursor1P.color = Color.white;
                _image_cursor2P.color = Color.white;

                if(_obj_2p_connect.activeSelf)
                {
                    _obj_2p_connect.SetActive(false);
                }
            }

            if(!_obj_input_text.activeSelf)
            {
                _obj_input_text.SetActive(true);
            }
        }

        // X opens the guide. It closes the guide only from the overview (guidePlayPross 0), so X
        // does nothing while a player page is open. guidePlayPross is reset to 0 each time the
        // guide opens.
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.X))
        {
            if (_go_guidePlay.activeSelf)
            {
                if(guidePlayPross == 0)
                {
                    HidePlayGuide();
                }
            }
            else
            {
                ShowPlayGuide();
                guidePlayPross = 0;
            }
        }
        else if (_input.Pad(0).IsDown(InputStatus.KeyMap.Y) && !_go_guidePlay.activeSelf)
        {
            StartCoroutine(ShowController());
            return;
        }

        // This is re-activated every frame while both players have picked. CanChangeCharacter then
        // reports false.
        if ((selectCharacter1Player > 0 && selectCharacter2Player > 0) && !_go_guidePlay.activeSelf)
        {
            //2P選択＋１P決定で次に進む
            _uiDialog.gameObject.SetActive(true);
        }

        // Guide page state machine. From the overview, Y opens page 0. On a page, Y flips to the
        // other page, and cancel closes both pages and returns to the overview.
        if (_go_guidePlay.activeSelf)
        {
            if (guidePlayPross == 0)
            {
                if (_input.Pad(0).IsDown(InputStatus.KeyMap.Y))
                {
                    showPlayerNo = 0;
                    guidePlayPross = 1;
                    _obj_guaid_player[showPlayerNo].SetActive(true);
                }
            }
            else if (guidePlayPross == 1)
            {
                if (_input.Pad(0).IsDown(InputStatus.KeyMap.Y))
                {
                    _obj_guaid_player[showPlayerNo].SetActive(false);
                    // XOR with 1 toggles between pages: 0^1 = 1 and 1^1 = 0.
                    showPlayerNo ^= 1;
                    _obj_guaid_player[showPlayerNo].SetActive(true);
                }
                else if (_input.IsChancelDown(0, true))
                {
                    showPlayerNo = 0;
                    guidePlayPross = 0;
                    _obj_guaid_player[0].SetActive(false);
                    _obj_guaid_player[1].SetActive(false);
                }
            }
        }

        // Runs last, so the cursors match any guide change made earlier this frame.
        UpdateCursor();
    }

    /// <summary>
    /// First sets controller mode and support with arguments 2, waits 0.2 s and refreshes. If
    /// exactly one pad is then connected (count is 1), it repeats the steps with arguments 1 and a
    /// 0.1 s wait. The flag is cleared only at the end, so Update stays paused for the whole
    /// sequence.
    /// </summary>
    IEnumerator ShowController()
    {
        _is_show_controller = true;
        SingletonMonoBehaviour<InputController>.Instance.SetControllerMode(2, true);
        SingletonMonoBehaviour<InputController>.Instance.ShowControllerSupport(2, 2);

        yield return new WaitForSeconds(0.2f);
        SingletonMonoBehaviour<InputController>.Instance.Refresh();

        yield return null;


        int count = SingletonMonoBehaviour<InputController>.Instance.GetConnectCount();

        if(count > 0 && count < 2)
        {
            SingletonMonoBehaviour<InputController>.Instance.SetControllerMode(1, false);
            SingletonMonoBehaviour<InputController>.Instance.ShowControllerSupport(1, 1);

            yield return new WaitForSeconds(0.1f);
            SingletonMonoBehaviour<InputController>.Instance.Refresh();

            yield return null;
        }

        yield return null;

        _is_show_controller = false;
    }

    /// <summary>
    /// During the guide both cursor controllers are hidden. Otherwise each player's controller is
    /// active only while that player's selection is zero or less.
    /// </summary>
    private void UpdateCursor()
    {
        if(_go_guidePlay.activeSelf)
        {
            Set1PlayerCursor(false);
            Set2PlayerCursor(false);
            return;
        }

        if(selectCharacter1Player <= 0)
        {
            Set1PlayerCursor(true);
        }
        else
        {
            Set1PlayerCursor(false);
        }

        if(selectCharacter2Player <= 0)
        {
            Set2PlayerCursor(true);
        }
        else
        {
            Set2PlayerCursor(false);
        }
    }

    /// <summary>
    /// SetActive is called only when the state differs. Update calls this every frame, and this
    /// avoids repeated enable and disable callbacks.
    /// </summary>
    private void Set1PlayerCursor(bool fg)
    {
        if (_uiKinokoCursor1Player.gameObject.activeSelf != fg)
        {
            _uiKinokoCursor1Player.gameObject.SetActive(fg);
        }
    }

    private void Set2PlayerCursor(bool fg)
    {
        if (_uiKinokoCursor2Player.gameObject.activeSelf != fg)
        {
            _uiKinokoCursor2Player.gameObject.SetActive(fg);
        }
    }
    /// <summary>
    /// Resets the whole screen and puts both cursors back at their Awake positions. The new-prince
    /// notice starts only when the flag is ON. The flag is then switched OFF, so later Show calls
    /// skip it.
    /// </summary>
    public void Show()
    {
        _canvas.gameObject.SetActive(true);

        HidePlayGuide();

        _uiDialog.gameObject.SetActive(false);

        _text_playerLName.gameObject.SetActive(false);
        _text_playerRName.gameObject.SetActive(false);

        _rImage_playerL.gameObject.SetActive(false);
        _rImage_playerR.gameObject.SetActive(false);


        _uiKinokoCursor1Player.gameObject.SetActive(true);
        _uiKinokoCursor2Player.gameObject.SetActive(true);

        _uiKinokoCursor1Player.autoMode = false;
        _uiKinokoCursor2Player.autoMode = false;

        _image_cursor1P.transform.position = _initPos1Player;
        _image_cursor2P.transform.position = _initPos2Player;


        selectCharacter1Player = selectCharacter2Player = 0;

        if (_gWork.siGame.u8SwAppearNewPrince == Define.ON)
        {
            StartCoroutine(ShowInfoItoko());
            _gWork.siGame.u8SwAppearNewPrince = Define.OFF;
        }
    }

    /// <summary>
    /// The guide and cursor images hide at once. The guide menu and canvas hide only after the LR
    /// effector coroutine for the given key finishes.
    /// </summary>
    public void Hide(InputStatus.KeyMap keyMap)
    {
        _go_guidePlay.SetActive(false);
        _image_cursor1P.gameObject.SetActive(false);
        _image_cursor2P.gameObject.SetActive(false);
        StartCoroutine(HideCoroutine(keyMap));
    }

    IEnumerator HideCoroutine(InputStatus.KeyMap keyMap)
    {
        yield return StartCoroutine(_lrEffector.StartEffector(keyMap));
        _go_guideMenu.SetActive(false);
        _canvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Needs a child named "vs_scale2" with an Animator. Otherwise Find returns null and the
    /// chained call throws.
    /// </summary>
    private void ShowPlayGuide()
    {
        _go_guideMenu.SetActive(false);
        _go_guidePlay.SetActive(true);
        _go_guidePlay.transform.Find("vs_scale2").gameObject.GetComponent<Animator>().Play("vs_scale_c");
        _uiDialog.gameObject.SetActive(false);
        _image_cursor1P.gameObject.SetActive(false);
        _image_cursor2P.gameObject.SetActive(false);
    }

    /// <summary>
    /// Also closes any open per-player guide page. Show calls this too, so every Show starts on the
    /// menu guide.
    /// </summary>
    private void HidePlayGuide()
    {
        _go_guideMenu.SetActive(true);
        _go_guidePlay.SetActive(false);

        _image_cursor1P.gameObject.SetActive(true);
        _image_cursor2P.gameObject.SetActive(true);

        if(_obj_guaid_player[0].activeSelf)
            _obj_guaid_player[0].SetActive(false);
        if(_obj_guaid_player[1].activeSelf)
            _obj_guaid_player[1].SetActive(false);
    }

    /// <summary>
    /// Clears both selections and runs both cancel callbacks before hiding the dialog.
    /// </summary>
    public void CloseDialog()
    {
        CancelDailog();

        if (_uiDialog != null)
        {
            _uiDialog.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// False dims both arrows and both labels to mid grey (0.5). True restores white.
    /// </summary>
    public void SetEnableLR(bool value)
    {
        _rImage_arrowL.color = value == false ? new Color(0.5f, 0.5f, 0.5f) : Color.white;
        _rImage_arrowR.color = value == false ? new Color(0.5f, 0.5f, 0.5f) : Color.white;
        _rText_arrowL.color = value == false ? new Color(0.5f, 0.5f, 0.5f) : Color.white;
        _rText_arrowR.color = value == false ? new Color(0.5f, 0.5f, 0.5f) : Color.white;
    }

    public bool CanChangeCharacter()
    {
        return !_uiDialog.gameObject.activeSelf && !_go_guidePlay.activeSelf;
    }

    public bool SelectedAllPlayer()
    {
        return selectCharacter1Player > 0 && selectCharacter2Player > 0;
    }

    /// <summary>
    /// True while either player has picked, the guide is open or a VS load is pending.
    /// </summary>
    public bool IsSelelctingVS()
    {
        return  selectCharacter1Player > 0 ||
                selectCharacter2Player > 0 ||
                _go_guidePlay.activeSelf    ||
                _loadingVSMission;
    }

    public bool IsLoadingVSMission()
    {
        return _loadingVSMission;
    }

    public bool IsShowController()
    {
        return _is_show_controller;
    }

    public Vector3 Get1PlayerCursor()
    {
        return _image_cursor1P.transform.position;
    }

    public Vector3 Get2PlayerCursor()
    {
        return _image_cursor2P.transform.position;
    }

    public void SetOnePlayerCursor(Vector3 pos)
    {
        _image_cursor1P.transform.position = pos;
    }

    public void SetTwoPlayerCursor(Vector3 pos)
    {
        _image_cursor2P.transform.position = pos;
    }

    public bool IsAutoModeOnePlayer()
    {
        return _uiKinokoCursor1Player.autoMode;
    }
    public bool IsAutoModeTwoPlayer()
    {
        return _uiKinokoCursor2Player.autoMode;
    }



    public void SetRenderTexture(Texture tex_1player, Texture tex_2player)
    {
        _rImage_playerL.texture = tex_1player;
        _rImage_playerR.texture = tex_2player;
    }

    /// <summary>
    /// Ids 1 to 24 map to keys numbered id + 2, zero-padded to three digits. For example, id 5
    /// gives "OT_KNG_007". Any other id leaves the key empty. The looked-up name is wrapped in "・"
    /// marks. The player's cursor controller is switched to auto mode and the cancel callback is
    /// stored for CancelDailog.
    /// </summary>
    public void SetOujiName(int id, bool isOnePlayer, System.Action funcCancel)
    {
        string local = string.Empty;
        if (id == 1) local = "OT_KNG_003";
        if (id == 2) local = "OT_KNG_004";
        if (id == 3) local = "OT_KNG_005";
        if (id == 4) local = "OT_KNG_006";
        if (id == 5) local = "OT_KNG_007";
        if (id == 6) local = "OT_KNG_008";
        if (id == 7) local = "OT_KNG_009";
        if (id == 8) local = "OT_KNG_010";
        if (id == 9) local = "OT_KNG_011";
        if (id == 10) local = "OT_KNG_012";
        if (id == 11) local = "OT_KNG_013";
        if (id == 12) local = "OT_KNG_014";
        if (id == 13) local = "OT_KNG_015";
        if (id == 14) local = "OT_KNG_016";
        if (id == 15) local = "OT_KNG_017";
        if (id == 16) local = "OT_KNG_018";
        if (id == 17) local = "OT_KNG_019";
        if (id == 18) local = "OT_KNG_020";
        if (id == 19) local = "OT_KNG_021";
        if (id == 20) local = "OT_KNG_022";
        if (id == 21) local = "OT_KNG_023";
        if (id == 22) local = "OT_KNG_024";
        if (id == 23) local = "OT_KNG_025";
        if (id == 24) local = "OT_KNG_026";

        if (isOnePlayer)
        {
            _text_playerLName.gameObject.SetActive(true);
            _text_playerLName.text = "・" + _gWork.localKingText.GetLocaliseText(local, (int)_gWork.language) + "・";
            _uiKinokoCursor1Player.autoMode = true;

            _funcCancel1Player = funcCancel;
            _rImage_playerL.gameObject.SetActive(true);
        }
        else
        {
            _text_playerRName.gameObject.SetActive(true);
            _text_playerRName.text = "・" + _gWork.localKingText.GetLocaliseText(local, (int)_gWork.language) + "・";
            _uiKinokoCursor2Player.autoMode = true;

            _funcCancel2Player = funcCancel;
            _rImage_playerR.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only the name text is cleared and hidden. The portrait and auto mode stay as they are;
    /// ClearAutoMode handles auto mode.
    /// </summary>
    public void HideOujiName(bool isOnePlayer)
    {
        if(isOnePlayer)
        {
            _text_playerLName.text = string.Empty;
            _text_playerLName.gameObject.SetActive(false);
        }
        else
        {
            _text_playerRName.text = string.Empty;
            _text_playerRName.gameObject.SetActive(false);
        }
    }

    public void ClearAutoMode(bool isOnePlayer)
    {
        if(isOnePlayer)
        {
            _uiKinokoCursor1Player.autoMode = false;
        }
        else
        {
            _uiKinokoCursor2Player.autoMode = false;
        }
    }

    /// <summary>
    /// Ensures the notice fades at most once per component instance, even if Show triggers it
    /// again.
    /// </summary>
    bool _calledShowInfoItoko = false;
    /// <summary>
    /// Alpha rises by deltaTime each frame from 0 to 1 or more, roughly one second. It then holds
    /// for 0.5 s and falls back to 0 or below at the same rate. At 60 fps each ramp takes about 60
    /// frames.
    /// </summary>
    IEnumerator ShowInfoItoko()
    {
        if(!_calledShowInfoItoko)
        {
            _calledShowInfoItoko = true;

            CanvasRenderer rend = _text_infoItoko.canvasRenderer;

            float time = 0;
            rend.SetAlpha(time);
            _text_infoItoko.gameObject.SetActive(true);

            while (time < 1)
            {
                time += (1f * Time.deltaTime);
                rend.SetAlpha(time);
                yield return null;
            }

            yield return new WaitForSeconds(0.5f);

            while (time > 0)
            {
                time -= (1f * Time.deltaTime);
                rend.SetAlpha(time);
                yield return null;
            }

            _text_infoItoko.gameObject.SetActive(false);
            rend = null;
        }
    }

    /// <summary>
    /// The portrait scale is set on x and y from one value. Only the name's local y changes; its x
    /// and z stay as they were.
    /// </summary>
    public void Set1P(float scale, float nameY)
    {
        _rImage_playerL.rectTransform.localScale = new Vector3(scale, scale);
        var pos = _text_playerLName.rectTransform.localPosition;
        pos.y = nameY;
        _text_playerLName.rectTransform.localPosition = pos;
    }

    /// <summary>
    /// Same as Set1P, but for the right-hand portrait and name.
    /// </summary>
    public void Set2P(float scale, float nameY)
    {
        _rImage_playerR.rectTransform.localScale = new Vector3(scale, scale);
        var pos = _text_playerRName.rectTransform.localPosition;
        pos.y = nameY;
        _text_playerRName.rectTransform.localPosition = pos;
    }
}
