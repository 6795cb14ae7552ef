/*
 * Drives the overworld's flights between three planets and the prince's landing on each one. Pad
 * input read in Update and UpdateStarKind, or GoToOujiStar from the title scene, steps the current
 * STAR_KIND around a three-planet ring and calls UpdatePlayList. UpdatePlayList hides every planet
 * set and plays the three animators for that planet pair, forward or reversed. It also starts the
 * prince's flight clip, notifies PModOverworld.ChangePlanet, and launches FollowingAnimation
 * coroutines that swap static planets with their animated meshes. StartAnimation blocks input
 * through _canInput until the landing coroutine calls back, and landings wait on
 * _playingMainAnimation so the prince lands only after every planet animator has stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyGame;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using PMod.Overworld;
using PMod;
using TMPro;


/// <summary>
/// 星移動統括スクリプト
///
/// 惑星間の移動が確定した段階で PModOverworld.ChangePlanet に通知を行っている
/// </summary>
/// 

public class StartsMover : MonoBehaviour
{
    /// <summary>
    /// Shared overworld state. It supplies the BGM, the starting planet and the home-planet prince
    /// swap, and it receives planet-change events.
    /// </summary>
    PModOverworld overworld = SingletonMonoBehaviour<PModOverworld>.Instance;
    EarthMovementTimer earthMovementTimer = SingletonMonoBehaviour<EarthMovementTimer>.Instance;

    /// <summary>
    /// A ring of planets in which MIN and MAX only mark the ends, so stepping past either one
    /// wraps. L input counts up EARCH, OUJI_STAR, KINOKO and then back to EARCH; R input counts
    /// down.
    /// </summary>
    public enum STAR_KIND
    {

        MIN,
        EARCH,
        OUJI_STAR,
        KINOKO,

        MAX,
    }

    [SerializeField]
    GameObject _go_planetEarch, _go_planetKinoko, _go_planetOujiStar;
    [SerializeField]
    GameObject _go_moon;
    [SerializeField]
    GameObject[] _gObjects_earth, _gObjects_oujiStar, _gObjects_kinoko;
    [SerializeField]
    GameObject[] _go_moonMotionArray;
    [SerializeField]
    Animator _animator_earchMigiHeDeru, _animator_earchHidariKaraMigiHaikei, _animator_earchHidariKaraHairu;
    [SerializeField]
    Animator _animator_kinoko, _animator_kinoko2, _animator_kinoko3;
    [SerializeField]
    Animator _animator_prince, _animator_prince2, _animator_prince3;
    [SerializeField]
    public UICommon _uiCommon;
    [SerializeField]
    public EarchRotator _earchRotator;
    [SerializeField]
    Animator _animator_ouji, _animator_oujiInner;
    [SerializeField]
    Transform _tran_ouji, _tran_particle_star;

    [SerializeField, Header("王子が惑星間移動するときのアニメーション速度")]
    float _oujiSpeed = 0.5f;
    [SerializeField, Header("王子のバタ足速度（L1 R1）")]
    float _oujiBataAsiSpeed = 0.3f;
    [SerializeField, Header("王子のバタ足速度（L2 R2）")]
    float _oujiBataAsiFullSpeed = 0.5f;

    [SerializeField, Header("星クズの通常時の移動速度")]
    float _starDustSpeed = 0.1f;
    [SerializeField, Header("惑星間移動時の星クズの移動速度")]
    float _starDustSpeedByPlanet = 5f;

    [SerializeField]
    KinokoRotator _kinokoRatator;

    [SerializeField]
    public OujiStarRotator _oujiStarRotator;
    [SerializeField]
    OujiStarCharacter _oujiStarCharacter;

    [SerializeField]
    Transform _tran_earchLandingPosition;
    [SerializeField]
    Transform _tran_kinokoLandingLeftPosition, _tran_kinokoLandingRightPosition;
    [SerializeField]
    Transform _tran_oujiStarLandingPosition;

    /// <summary>
    /// False from the start of a flight until the landing callback runs. While it is false,
    /// UpdateStarKind ignores input and StartAnimation does nothing.
    /// </summary>
    bool _canInput = true;
    GlobalWork _gWork;

    /// <summary>
    /// Animation speed for the current flight: 6 for L1/R1, 8 for L2/R2 and 1 for the title flight.
    /// It goes to the prince's flight animator and, signed by direction, to each planet animator's
    /// Speed parameter.
    /// </summary>
    float _rateSpeed = 1f;

    /// <summary>
    /// Needs six entries, one per flight clip ouji_motion1 to ouji_motion6. Each entry is applied
    /// as Euler angles to _tran_ouji when its clip starts.
    /// </summary>
    [SerializeField, Header("惑星間移動時の王子の角度 0がmotion1、1がmotion1　……　")]
    Vector3[] _vec_motionAngle;

    /// <summary>
    /// Current planet. Start sets it from the starting planet, and each flight moves it one step
    /// around the ring.
    /// </summary>
    STAR_KIND _starKind = STAR_KIND.EARCH;
    /// <summary>
    /// The planet being left on the current flight. It picks the transition branch in
    /// UpdatePlayList, the landing side and rotator direction, and which planet FollowingAnimation
    /// fades out.
    /// </summary>
    STAR_KIND _starKindBefore;

    [SerializeField]
    Fade2D _fade2D;
    [SerializeField]
    public Camera _cameraMain;

    InputController _input;
    [SerializeField]
    UVScroller _uvScroller;

    /// <summary>
    /// Restarts the BGM channel with the clip the overworld reports as active, passing its enum
    /// value as the clip index.
    /// </summary>
    void StartOverworldBgm()
    {

        DefineEnum.BGM_M overworldBgm = overworld.ActiveOverworldBgm();

     
        SingletonMonoBehaviour<SoundController>.Instance.Stop(SoundController.eChannel.BGM);
        SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, (int)overworldBgm);

    }

    /// <summary>
    /// Prepares for Start. rotateWait of 15 makes UpdateStarKind skip its first 15 eligible calls.
    /// The camera stays off until its field of view is set, and a fully black fade is parked at
    /// speed 0 so nothing shows until StartFadeIn raises the speed. Mod objects are initialised
    /// before the overworld receives this mover.
    /// </summary>
    void Awake()
    {

        //１回動かさないとアニメーションが２回動かない
        rotateWait = 15;

        Application.targetFrameRate = 60;

        _cameraMain.gameObject.SetActive(false);

        _fade2D.startColor = new Color(Color.black.r, Color.black.g, Color.black.b, 1f);
        _fade2D.endColor = new Color(Color.black.r, Color.black.g, Color.black.b, 0);
        _fade2D.speed = 0f;
        _fade2D.Reset();
        _fade2D.gameObject.SetActive(true);


        SingletonMonoBehaviour<PModInit>.Instance.InitModObjects();

        overworld.StartOverworld(this);
    }


    /// <summary>
    /// Overrides the field of view only for full-screen 4:3 (40) and 16:10 (36); any other aspect
    /// keeps the camera's own value.
    /// </summary>
    public void SetCameraFieldOfView()
    {
        var is4_3 = UIScreenHelper.IsSameAspectFullScreen(UIScreenHelper.ASPECT._4_3, _cameraMain);
        if (is4_3)
            _cameraMain.fieldOfView = 40;

        var is16_10 = UIScreenHelper.IsSameAspectFullScreen(UIScreenHelper.ASPECT._16_10, _cameraMain);
        if (is16_10)
            _cameraMain.fieldOfView = 36;
    }

    /// <summary>
    /// Order matters here. The camera is enabled before its field of view is measured, and _gWork
    /// is cached before UpdateGameObjects reads it. _animator_oujiInner is replaced by the cousin's
    /// Animator only after the prince swap, which overrides the Inspector value.
    /// </summary>
    void Start()
    {
        InputController.Instance.KeyboradInputType = InputController.eKeyboradInputType.Default;

        // Pads 0 and 1 with no connections get vibration turned off, both in the global settings
        // and on the pad itself.
        for (int playerID = 0; playerID < 2; playerID++)
        {
            if (InputController.Instance.Pad(playerID).ConnectCount == 0)
            {
                GlobalWork.Instance.isVibration[playerID] = false;
                InputController.Instance.Pad(playerID).IsVibration = false;
            }
        }

        _cameraMain.gameObject.SetActive(true);

        SetCameraFieldOfView();

        // Without the GlobalManager scene, the GameDebug scene is loaded additively alongside this
        // one.
        if (!GlobalManager.existScene())
        {
            SceneManager.LoadSceneAsync("GameDebug", LoadSceneMode.Additive);
        }
        _input = InputController.Instance;
        _gWork = GlobalWork.Instance;

        _kinokoRatator.CloneItoko();

        _earchRotator.Start();

        if (!isTitleEarchMode)
        {
            StartOverworldBgm();
        }

        _animator_ouji.gameObject.SetActive(false);

        // The overworld's requested starting planet is used once and reset to EARCH, so later
        // entries start on earth unless it is set again.
        firstStarKind = overworld.startingPlanet;
        overworld.startingPlanet = STAR_KIND.EARCH;

        // Each start routine freezes (Speed 0) one planet animator at the end of the flight that
        // arrives there and one at the start of a flight that leaves, so the scene matches a
        // finished landing. The KINOKO start also activates the prince on the kinoko rotator once
        // that rotator is active.
        if (firstStarKind == STAR_KIND.EARCH)
        {
            StartEarch();
            _starKind = STAR_KIND.EARCH;
        }
        else if (firstStarKind == STAR_KIND.KINOKO)
        {
            StartCoroutine(ActiveOujiContinue());
            StartKinoko();
            _starKind = STAR_KIND.KINOKO;
        }
        else
        {
            StartOujiStar();
            _starKind = STAR_KIND.OUJI_STAR;
        }


        StartCoroutine(StartFadeIn());
        firstStarKind = STAR_KIND.OUJI_STAR;
        UpdateGameObjects();

        // In title mode the overworld earth and its objects stay hidden. During the first flight,
        // ReplacePlanet fades out the title scene's earth passed to GoToOujiStar in its place.
        if (isTitleEarchMode)
        {

            _go_planetEarch.SetActive(false);

            var earths = _gObjects_earth;
            foreach (var earth in earths)
                earth.SetActive(false);
        }

        overworld.ReplaceHomePlanetPrinceWithCousin();

        _animator_oujiInner = overworld.innerCousin.GetComponent<Animator>();
    }

    /// <summary>
    /// Polls once per frame until the kinoko rotator's object is active, then activates its prince.
    /// </summary>
    IEnumerator ActiveOujiContinue()
    {

        while (!this._kinokoRatator.gameObject.activeSelf)
            yield return null;

        this._kinokoRatator.ActiveOuji();

        yield break;
    }

    /// <summary>
    /// Lets the black fade set up in Awake run. If the GlobalManager object is found by name, its
    /// fade image is hidden first, and the coroutine returns once this fade reports its end.
    /// </summary>
    IEnumerator StartFadeIn()
    {
        this._fade2D.speed = 1f;

        if (null != GameObject.Find("GlobalManager (singleton)"))
        {
            var comp = SingletonMonoBehaviour<GlobalManager>.Instance.objFade.GetComponent<Image>();
            comp.canvasRenderer.SetAlpha(0f);
            comp = null;
        }

        while (!this._fade2D.IsEnd())
            yield return null;

        yield break;
    }

    /// <summary>
    /// Earth start pose: _animator_kinoko is held at its end and _animator_prince3 at its start.
    /// </summary>
    void StartEarch()
    {
        _animator_kinoko.gameObject.SetActive(true);
        _animator_kinoko.SetFloat("Speed", 0f);
        _animator_kinoko.Play(_animator_kinoko.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 1f);
        _animator_prince3.gameObject.SetActive(true);
        _animator_prince3.SetFloat("Speed", 0f);
        _animator_prince3.Play(_animator_prince3.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0f);
        _go_planetEarch.SetActive(true);
    }

    /// <summary>
    /// Kinoko start pose: _animator_earchHidariKaraHairu is held at its start and _animator_prince
    /// at its end.
    /// </summary>
    void StartKinoko()
    {
        _animator_earchHidariKaraHairu.gameObject.SetActive(true);
        _animator_earchHidariKaraHairu.SetFloat("Speed", 0f);
        _animator_earchHidariKaraHairu.Play(_animator_kinoko.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0f);

        _animator_prince.gameObject.SetActive(true);
        _animator_prince.SetFloat("Speed", 0f);
        _animator_prince.Play(_animator_prince3.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 1f);
        _go_planetKinoko.SetActive(true);
    }
    /// <summary>
    /// Ouji star start pose: _animator_kinoko3 is held at its start and _animator_earchMigiHeDeru
    /// at its end.
    /// </summary>
    void StartOujiStar()
    {
        _animator_kinoko3.gameObject.SetActive(true);
        _animator_kinoko3.SetFloat("Speed", 0f);
        _animator_kinoko3.Play(_animator_kinoko.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0f);
        _animator_earchMigiHeDeru.gameObject.SetActive(true);
        _animator_earchMigiHeDeru.SetFloat("Speed", 0f);
        _animator_earchMigiHeDeru.Play(_animator_prince3.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 1f);
        _go_planetOujiStar.SetActive(true);
    }

    /// <summary>
    /// Frames still to skip before input may move between planets. Awake sets it to 15, and only
    /// UpdateStarKind decrements it.
    /// </summary>
    int rotateWait;
    void Update()
    {
        // Star dust turns slowly about the Y axis every frame; during flights, FollowingAnimation
        // adds its faster turn on top.
        _tran_particle_star.gameObject.transform.rotation *= Quaternion.Euler(0, _starDustSpeed * Time.deltaTime, 0);
    
        // Planet input is read only outside title mode, with no eternal dialog, time not paused
        // and no mission chosen. The kinoko rotator and the ouji star character must each be
        // inactive or finished starting, and kinoko must not be in its VS selection.
        if (!isTitleEarchMode && !_uiCommon.DisplayingEternalDialog() && Time.timeScale != 0f && !_earchRotator.SelectedMission())
        {
           if (!_kinokoRatator.gameObject.activeSelf || _kinokoRatator.IsEndStartFunction())
            {
                if (!_oujiStarCharacter.gameObject.activeInHierarchy || _oujiStarCharacter.IsEndInit())
                {
                    if (!_kinokoRatator.gameObject.activeSelf || !_kinokoRatator.IsSelectingVS())
                        UpdateStarKind();
                }
            }
        }
    }

    void UpdateStarKind()
    {
        // Ignored mid-flight and while the overworld is importing.
        if (!_canInput || overworld.IsImportingPb())
            return;

        // Counts presses of L1, L2, R1, R2 and Select. A chord of two or more does nothing, so L
        // with R cannot start both branches below in the same frame.
        var count = 0;
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.L1)) count++;
         if (_input.Pad(0).IsDown(InputStatus.KeyMap.L2)) count++;
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.R1)) count++;
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.R2)) count++;
        if( _input.IsSelectDown(0) ) count++;

        if (count > 1 || _earchRotator.GoMoon)
            return;

        // The countdown runs on every call that gets this far, including frames with no button
        // pressed, so the first 15 such frames ignore input.
        if (rotateWait > 0)
        {
            rotateWait--;
            return;
        }

        //左のものに行く
        {
            if (_input.Pad(0).IsDown(InputStatus.KeyMap.L1) || _input.Pad(0).IsDown(InputStatus.KeyMap.L2))
            {
                this.FlyToLeftPlanet();
            }

            // R1 and R2 step the ring the other way. Both record R1 as the key map; R2 only adds
            // the fast speed and flag.
            if (_input.Pad(0).IsDown(InputStatus.KeyMap.R1) || _input.Pad(0).IsDown(InputStatus.KeyMap.R2))
            {
                _keyMap = InputStatus.KeyMap.R1;
                _isFastest = false;
                _rateSpeed = 6f;

                if (_input.Pad(0).IsDown(InputStatus.KeyMap.R2))
                {
                    _isFastest = true;
                    _rateSpeed = 8f;
                }

                _starKindBefore = _starKind;
                _starKind--;

                // Example: from EARCH (1) the decrement gives MIN (0), which wraps to KINOKO.
                if (_starKind <= 0)
                {
                    _starKind = STAR_KIND.KINOKO;
                }

                UpdatePlayList();
            }
        }
    }

    InputStatus.KeyMap _keyMap;
    /// <summary>
    /// Steps one planet forward on the ring at speed 6 for L1, or at speed 8 with the fast flag
    /// while L2 is held.
    /// </summary>
    public void FlyToLeftPlanet()
    {
        _keyMap = InputStatus.KeyMap.L1;
        _isFastest = false;
        _rateSpeed = 6f;


        if (_input.Pad(0).IsDown(InputStatus.KeyMap.L2))
        {
            _isFastest = true;
            _rateSpeed = 8f;
        }

        _starKindBefore = _starKind;
        _starKind++;

        // Example: from KINOKO (3) the increment gives MAX (4), which wraps to EARCH.
        if (_starKind >= STAR_KIND.MAX)
        {
            _starKind = STAR_KIND.EARCH;
        }

        UpdatePlayList();

    }

    /// <summary>
    /// Title-screen entry that acts only in title mode. It flies from the title earth to OUJI_STAR
    /// at speed 1 with BGM clip 3, and keeps the given earth so ReplacePlanet fades that object
    /// instead of the overworld earth.
    /// </summary>
    public void GoToOujiStar(GameObject go_titleEarch)
    {
        if (isTitleEarchMode)
        {
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, 3);
            _go_titleEarch = go_titleEarch;
            _isFastest = false;
            _rateSpeed = 1f;

            _starKindBefore = STAR_KIND.EARCH;

            _starKind = STAR_KIND.OUJI_STAR;

            UpdatePlayList();
        }
    }

    /// <summary>
    /// Set for L2/R2 flights. It plays an extra select sound, uses the full paddle speed, doubles
    /// the UV scroll and is reported to the overworld.
    /// </summary>
    bool _isFastest;

    /// <summary>
    /// The three planet animators of the running flight, always added in earth, ouji star, kinoko
    /// order. ReplacePlanet indexes them by that order, and StartAnimation polls them to tell when
    /// the flight ends.
    /// </summary>
    List<Animator> _list_playList;
    /// <summary>
    /// Animator whose first pre_ozon_ child is hidden during a flight and shown again when the next
    /// flight starts.
    /// </summary>
    Animator _animator_ozonHider;

    public static STAR_KIND firstStarKind;
    /// <summary>
    /// Static flag for the title-to-overworld flight. It suppresses BGM and pad input here, swaps
    /// in the title earth, and StartAnimation clears it when that flight ends.
    /// </summary>
    public static bool isTitleEarchMode;
    /// <summary>
    /// Starts a flight from _starKindBefore to _starKind. Callers set _keyMap, _isFastest,
    /// _rateSpeed and both kinds first, and the pair must be one of the six neighbour moves below,
    /// since ReplacePlanet indexes the list those branches fill.
    /// </summary>
    void UpdatePlayList()
    {
        if (_isFastest)
            SingletonMonoBehaviour<global::SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 17, false, 1.3f);

        // The key map is passed to the UI and to whichever planet characters are active, before
        // anything is hidden.
        _uiCommon.Clear(_keyMap);

        if (_kinokoRatator.gameObject.activeInHierarchy)
            _kinokoRatator.SetKeyMap(_keyMap);

        if (_oujiStarCharacter.gameObject.activeInHierarchy)
            _oujiStarCharacter.SetKeyMap(_keyMap);

        // Everything from the previous flight or start pose is hidden, so only the three animators
        // chosen below show.
        var gameObjectsEarth = _gObjects_earth;
        foreach (var gameObject in gameObjectsEarth)
            gameObject.SetActive(false);

        var gameObjectKinoko = _gObjects_kinoko;
        foreach (var gameObject in gameObjectKinoko)
            gameObject.SetActive(false);

        var gameObjectOujiStar = _gObjects_oujiStar;
        foreach (var gameObject in gameObjectOujiStar)
            gameObject.SetActive(false);

        {
            if (_list_playList != null)
            {
                foreach (var obj in _list_playList)
                    obj.gameObject.SetActive(false);
            }

            _go_planetEarch.SetActive(false);
            _go_planetKinoko.SetActive(false);
            _go_planetOujiStar.SetActive(false);

            _go_moon.SetActive(false);

            _animator_earchMigiHeDeru.gameObject.SetActive(false);
            _animator_earchHidariKaraMigiHaikei.gameObject.SetActive(false);
            _animator_earchHidariKaraHairu.gameObject.SetActive(false);

            _animator_kinoko.gameObject.SetActive(false);
            _animator_kinoko2.gameObject.SetActive(false);
            _animator_kinoko3.gameObject.SetActive(false);

            _animator_prince.gameObject.SetActive(false);
            _animator_prince2.gameObject.SetActive(false);
            _animator_prince3.gameObject.SetActive(false);

            _list_playList = new List<Animator>();

            // Restores the pre_ozon_ child that the previous flight hid, before
            // _animator_ozonHider is replaced below.
            if (_animator_ozonHider != null)
            {
                foreach (Transform child in _animator_ozonHider.transform)
                {
                    if (child.name.StartsWith("pre_ozon_"))
                    {
                        child.gameObject.SetActive(true);
                        break;
                    }
                }
            }

            // The flight prince is shown and runs its clip at the flight speed, while the inner
            // model swims with peter_pan at the normal or full paddle speed.
            _animator_ouji.gameObject.SetActive(true);
            _animator_ouji.hideFlags = HideFlags.HideAndDontSave;
            _animator_ouji.speed = _rateSpeed;

            _animator_oujiInner.Play("peter_pan");
            if (_isFastest)
                _animator_oujiInner.speed = _oujiBataAsiFullSpeed;
            else
                _animator_oujiInner.speed = _oujiBataAsiSpeed;
        }


        // L moves (EARCH to OUJI_STAR, OUJI_STAR to KINOKO, KINOKO to EARCH) play ouji_motion1 to
        // 3 with the planet animators forward. R moves play ouji_motion4 to 6 with the same
        // animator sets reversed from their ends.
        if (_starKindBefore == STAR_KIND.EARCH && _starKind == STAR_KIND.OUJI_STAR)
        {
            

                _list_playList.Add(_animator_earchMigiHeDeru);
      

            NomalPlayAnimation(_animator_earchMigiHeDeru);

            _list_playList.Add(_animator_prince3);
            NomalPlayAnimation(_animator_prince3);

            _list_playList.Add(_animator_kinoko2);
            NomalPlayAnimation(_animator_kinoko2);

            _animator_ozonHider = _animator_prince3;

            _animator_ouji.Play("ouji_motion1", 0, 0f);
      
            {
                _tran_ouji.rotation = Quaternion.Euler(_vec_motionAngle[0]);
            }
        }
        else if (_starKindBefore == STAR_KIND.OUJI_STAR && _starKind == STAR_KIND.KINOKO)
        {
            _list_playList.Add(_animator_earchHidariKaraMigiHaikei);
            NomalPlayAnimation(_animator_earchHidariKaraMigiHaikei);

            _list_playList.Add(_animator_prince);
            NomalPlayAnimation(_animator_prince);

            _list_playList.Add(_animator_kinoko3);
            NomalPlayAnimation(_animator_kinoko3);

            _animator_ozonHider = _animator_kinoko3;

            _animator_ouji.Play("ouji_motion2", 0, 0f);
            {
                _tran_ouji.rotation = Quaternion.Euler(_vec_motionAngle[1]); 
            }
        }
        else if (_starKindBefore == STAR_KIND.KINOKO && _starKind == STAR_KIND.EARCH)
        {
            _list_playList.Add(_animator_earchHidariKaraHairu);
            NomalPlayAnimation(_animator_earchHidariKaraHairu);
            _list_playList.Add(_animator_prince2);
            NomalPlayAnimation(_animator_prince2);
            _list_playList.Add(_animator_kinoko);
            NomalPlayAnimation(_animator_kinoko);

            _animator_ozonHider = _animator_earchHidariKaraHairu;

            _animator_ouji.Play("ouji_motion3", 0, 0f);

            {
                _tran_ouji.rotation = Quaternion.Euler(_vec_motionAngle[2]);
            }
        }
        else if (_starKindBefore == STAR_KIND.EARCH && _starKind == STAR_KIND.KINOKO)
        {
            _list_playList.Add(_animator_earchHidariKaraHairu);
            ReversePlayAnimation(_animator_earchHidariKaraHairu);
            _list_playList.Add(_animator_prince2);
            ReversePlayAnimation(_animator_prince2);
            _list_playList.Add(_animator_kinoko);
            ReversePlayAnimation(_animator_kinoko);
            _animator_ozonHider = _animator_kinoko;

            _animator_ouji.Play("ouji_motion4", 0, 0f);

            {
                _tran_ouji.rotation = Quaternion.Euler(_vec_motionAngle[3]);
            }
        }
        else if (_starKindBefore == STAR_KIND.KINOKO && _starKind == STAR_KIND.OUJI_STAR)
        {
            _list_playList.Add(_animator_earchHidariKaraMigiHaikei);
            ReversePlayAnimation(_animator_earchHidariKaraMigiHaikei);
            _list_playList.Add(_animator_prince);
            ReversePlayAnimation(_animator_prince);
            _list_playList.Add(_animator_kinoko3);
            ReversePlayAnimation(_animator_kinoko3);
            _animator_ozonHider = _animator_prince;

                _animator_ouji.Play("ouji_motion5", 0, 0f);

            {
                _tran_ouji.rotation = Quaternion.Euler(_vec_motionAngle[4]);
            }
        }
        else if (_starKindBefore == STAR_KIND.OUJI_STAR && _starKind == STAR_KIND.EARCH)
        {
            _list_playList.Add(_animator_earchMigiHeDeru);
            ReversePlayAnimation(_animator_earchMigiHeDeru);
            _list_playList.Add(_animator_prince3);
            ReversePlayAnimation(_animator_prince3);
            _list_playList.Add(_animator_kinoko2);
            ReversePlayAnimation(_animator_kinoko2);
            _animator_ozonHider = _animator_earchMigiHeDeru;

                _animator_ouji.Play("ouji_motion6", 0, 0f);

            {
                _tran_ouji.rotation = Quaternion.Euler(_vec_motionAngle[5]);
            }
        }

        // StartAnimation runs up to its first yield right here, so _canInput is already false when
        // the overworld is told and ReplacePlanet reads the list.
        StartCoroutine(StartAnimation());
        overworld.ChangePlanet(new PlanetChangeEventData
        {
            starKind = _starKind,
            fastest = _isFastest
        });

        ReplacePlanet();
    }

    /// <summary>
    /// Plays the current state from its end with a negative Speed. StartAnimation and
    /// FollowingAnimation treat it as running until normalizedTime falls to 0.
    /// </summary>
    void ReversePlayAnimation(Animator animator)
    {
        animator.gameObject.SetActive(true);
        animator.SetFloat("Speed", -1f * _rateSpeed);
        animator.Play(animator.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 1f);
    }


    /// <summary>
    /// Plays the current state from its start with a positive Speed; the run ends when
    /// normalizedTime reaches 1.
    /// </summary>
    void NomalPlayAnimation(Animator animator)
    {
        animator.gameObject.SetActive(true);
        animator.SetFloat("Speed", 1f * _rateSpeed);
        animator.Play(animator.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0);
    }

    /// <summary>
    /// Starts two FollowingAnimation coroutines per flight. The target planet gets threshold 0.1
    /// with appear false, and the planet being left gets 0.04 with appear true. List indexes 0, 1
    /// and 2 map to earth, ouji star and kinoko; when leaving earth in title mode, the title earth
    /// is used instead.
    /// </summary>
    void ReplacePlanet()
    {
        if (_starKind == STAR_KIND.EARCH)
            StartCoroutine(FollowingAnimation(_list_playList[0], _go_planetEarch, 0.1f, false));
        if (_starKindBefore == STAR_KIND.EARCH && !isTitleEarchMode)
            StartCoroutine(FollowingAnimation(_list_playList[0], _go_planetEarch, 0.04f, true));
        if (_starKindBefore == STAR_KIND.EARCH && isTitleEarchMode)
            StartCoroutine(FollowingAnimation(_list_playList[0], _go_titleEarch, 0.04f, true));

        if (_starKind == STAR_KIND.KINOKO)
            StartCoroutine(FollowingAnimation(_list_playList[2], _go_planetKinoko, 0.1f, false));
        if (_starKindBefore == STAR_KIND.KINOKO)
            StartCoroutine(FollowingAnimation(_list_playList[2], _go_planetKinoko, 0.04f, true));

        if (_starKind == STAR_KIND.OUJI_STAR)
            StartCoroutine(FollowingAnimation(_list_playList[1], _go_planetOujiStar, 0.1f, false));
        if (_starKindBefore == STAR_KIND.OUJI_STAR)
            StartCoroutine(FollowingAnimation(_list_playList[1], _go_planetOujiStar, 0.04f, true));
    }

    /// <summary>
    /// True while StartAnimation polls the planet animators; the landing coroutines wait on it.
    /// </summary>
    bool _playingMainAnimation;
    GameObject _go_titleEarch;

    /// <summary>
    /// その星に適した王子の配置を行う分
    /// ただし、星移動完了フラグは別で、その星の適した配置をしているのは確か
    /// </summary>
    IEnumerator StartAnimation()
    {
        // Only one flight runs at a time. A call during a flight returns at once, and func is the
        // only place that sets _canInput back to true.
        if (_canInput)
        {
            _canInput = false;

            // One frame passes after the Play calls before the animators are polled.
            yield return null;
            _playingMainAnimation = true;

            System.Action func = () =>
            {
                UpdateGameObjects();
                _canInput = true;
                _animator_ouji.gameObject.SetActive(false);
            };

            // The landing coroutine runs in parallel and waits for _playingMainAnimation to clear.
            if (_starKind == STAR_KIND.OUJI_STAR)
                StartCoroutine(LandOujiStar(func));
            else if (_starKind == STAR_KIND.EARCH)
                StartCoroutine(LandEarch(func));
            else
                StartCoroutine(LandKinoko(func));

            // Repeats each frame while any animator is still moving: forward ones below
            // normalizedTime 1, reversed ones above 0. Example: a forward animator at 0.98 or a
            // reversed one at 0.03 keeps the loop going.
            bool isPlay = true;
            while (isPlay)
            {
                isPlay = false;
                foreach (var target in _list_playList)
                {
                    var state = target.GetCurrentAnimatorStateInfo(0);
                    if (state.normalizedTime < 1f && target.GetFloat("Speed") > 0f
                        || state.normalizedTime > 0f && target.GetFloat("Speed") < 0f)
                    {
                        isPlay = true;
                    }
                }
                yield return null;
            }

            _playingMainAnimation = false;

            // After the title flight, the main menu scene becomes active, the title scene is
            // unloaded and title mode ends.
            if (isTitleEarchMode)
            {
                isTitleEarchMode = false;
                var scene = SceneManager.GetSceneByName("UI_MainMenu");
                SceneManager.SetActiveScene(scene);

                SceneManager.UnloadSceneAsync("title3");
            }

            func = null;
        }
    }

    /// <summary>
    /// Lands on kinoko. During the flight clip the inner model scales from its saved scale toward
    /// 0.285, then the flight animator is frozen. After the planets stop, the landing clip runs at
    /// triple speed and carries the first child to the left spot (yaw 270), or to the right spot
    /// (yaw 90) when coming from OUJI_STAR.
    /// </summary>
    IEnumerator LandKinoko(System.Action func)
    {
        AnimatorStateInfo stateInfo = _animator_ouji.GetCurrentAnimatorStateInfo(0);

        // Despite its name, this holds the inner model's local scale, which is restored at the
        // end.
        Vector3 rotation = _animator_oujiInner.transform.localScale;
        float upNormalizedTime = 1f;

        // upNormalizedTime is 1, so this waits until the flight clip reaches normalizedTime 1.
        while (stateInfo.normalizedTime <= upNormalizedTime && stateInfo.normalizedTime < 1f)
        {
            yield return null;

            stateInfo = _animator_ouji.GetCurrentAnimatorStateInfo(0);
            _animator_oujiInner.transform.localScale = Vector3.Lerp(rotation, new Vector3(0.285f, 0.285f, 0.285f), stateInfo.normalizedTime);
        }

        _animator_ouji.speed = 0f;

        while (_playingMainAnimation)
            yield return null;

        _animator_oujiInner.Play("landing", 0, 0f);

        // The frame lets the landing clip start before its state is read.
        yield return null;

        Transform transform = _tran_kinokoLandingLeftPosition;
        Quaternion quaternion = Quaternion.Euler(0f, 270f, 0f);
        if (_starKindBefore == STAR_KIND.OUJI_STAR)
        {
            transform = _tran_kinokoLandingRightPosition;
            quaternion = Quaternion.Euler(0f, 90f, 0f);
        }

        stateInfo = _animator_oujiInner.GetCurrentAnimatorStateInfo(0);
        Transform child = _animator_ouji.transform.GetChild(0);
        var posSave = child.position;
        var rotSave = child.rotation;

        _animator_oujiInner.speed = 3f;
        while (stateInfo.normalizedTime < 1f)
        {
            yield return null;
            stateInfo = _animator_oujiInner.GetCurrentAnimatorStateInfo(0);
            child.position = Vector3.Lerp(posSave, transform.position, stateInfo.normalizedTime);
            child.rotation = Quaternion.Lerp(rotSave, quaternion, stateInfo.normalizedTime);
        }

        // func shows the kinoko objects, reopens input and hides the flight prince. The child then
        // goes back to its saved pose for the next flight, and the kinoko rotator takes over the
        // landing pose.
        func();
        child.position = posSave;
        child.rotation = rotSave;

        // The local position is passed here, while the lerp above aimed at the world position.
        _kinokoRatator.SetPosAndRot(transform.localPosition, quaternion);
        _animator_ouji.speed = 1f;

        _animator_oujiInner.transform.localScale = rotation;

        yield break;
    }

    /// <summary>
    /// Lands on the ouji star. It waits for the flight clip and the planets, sets the ouji star
    /// rotator's direction from the planet left, then plays the landing clip at triple speed while
    /// moving the first child onto the landing transform before calling func.
    /// </summary>
    IEnumerator LandOujiStar(System.Action func)
    {
        AnimatorStateInfo stateInfo = _animator_ouji.GetCurrentAnimatorStateInfo(0);

        float upNormalizedTime = 1f;

        while (stateInfo.normalizedTime <= upNormalizedTime && stateInfo.normalizedTime < 1f)
        {
            yield return null;

            stateInfo = _animator_ouji.GetCurrentAnimatorStateInfo(0);
        }

        while (_playingMainAnimation)
            yield return null;

        _animator_oujiInner.Play("landing", 0, 0f);

        yield return null;


        // Arriving from KINOKO passes true, and arriving from EARCH passes false.
        if (_starKindBefore == STAR_KIND.KINOKO)
            _oujiStarRotator.SetRotaion(true);
        if (_starKindBefore == STAR_KIND.EARCH)
            _oujiStarRotator.SetRotaion(false);

        stateInfo = _animator_oujiInner.GetCurrentAnimatorStateInfo(0);
        Transform child = _animator_ouji.transform.GetChild(0);
        var posSave = child.position;
        var rotSave = child.rotation;

        _animator_oujiInner.speed = 3f;
        while (stateInfo.normalizedTime < 1f)
        {
            yield return null;
            stateInfo = _animator_oujiInner.GetCurrentAnimatorStateInfo(0);
            child.position = Vector3.Lerp(posSave, _tran_oujiStarLandingPosition.position, stateInfo.normalizedTime);
            child.rotation = Quaternion.Lerp(rotSave, _tran_oujiStarLandingPosition.rotation, stateInfo.normalizedTime);
        }

        func();
        child.position = posSave;
        child.rotation = rotSave;

        yield return null;

        // After landing, with share permission the controller mode is set and 0.2 seconds pass.
        // Controller support then opens when pad 0 is not connected, is in half mode, or is a
        // single Switch Joy-Con.
        if (InputController.Instance.IsSharePermission)
        {
            InputController.Instance.SetControllerMode(1, false);

            yield return new WaitForSeconds(0.2f);
        }

        if (InputController.Instance.Pad(0).IsConnectPad == false ||
            InputController.Instance.Pad(0).PadMode == InputStatus.PadMode.Half ||
            InputController.Instance.Pad(0).PadType == InputStatus.PadType.SwitchJoyLeft ||
            InputController.Instance.Pad(0).PadType == InputStatus.PadType.SwitchJoyRight
            )
        {
            InputController.Instance.ShowControllerSupport(1, 1);
        }
        yield break;
    }

    /// <summary>
    /// Lands on earth like the ouji star but without a landing clip: the first child moves over a
    /// fixed time instead. The earth rotator gets true when arriving from KINOKO and false when
    /// arriving from OUJI_STAR.
    /// </summary>
    IEnumerator LandEarch(System.Action func)
    {
        AnimatorStateInfo stateInfo = _animator_ouji.GetCurrentAnimatorStateInfo(0);

        float upNormalizedTime = 1f;

        while (stateInfo.normalizedTime <= upNormalizedTime && stateInfo.normalizedTime < 1f)
        {
            yield return null;

            stateInfo = _animator_ouji.GetCurrentAnimatorStateInfo(0);
        }

        while (_playingMainAnimation)
            yield return null;

        if (_starKindBefore == STAR_KIND.KINOKO)
            _earchRotator.SetRotaion(true);
        if (_starKindBefore == STAR_KIND.OUJI_STAR)
            _earchRotator.SetRotaion(false);

        Transform child = _animator_ouji.transform.GetChild(0);
        var posSave = child.position;
        var rotSave = child.rotation;

        float normalizedTime = 0f;

        while (normalizedTime < 1f)
        {
            yield return null;
            // At 3 per second the move takes about a third of a second. At 60 fps each frame adds
            // 0.05, so it takes about 20 frames.
            normalizedTime += 3f * Time.deltaTime;
            child.position = Vector3.Lerp(posSave, _tran_earchLandingPosition.position, normalizedTime);
            child.rotation = Quaternion.Lerp(rotSave, _tran_earchLandingPosition.rotation, normalizedTime);
        }

        func();
        child.position = posSave;
        child.rotation = rotSave;

        yield return null;


        if (InputController.Instance.IsSharePermission)
        {
            InputController.Instance.SetControllerMode(1, false);

            yield return new WaitForSeconds(0.2f);
        }

        if (InputController.Instance.Pad(0).IsConnectPad == false ||
            InputController.Instance.Pad(0).PadMode == InputStatus.PadMode.Half ||
            InputController.Instance.Pad(0).PadType == InputStatus.PadType.SwitchJoyLeft ||
            InputController.Instance.Pad(0).PadType == InputStatus.PadType.SwitchJoyRight)
        {
            InputController.Instance.ShowControllerSupport(1, 1);
        }

        yield break;
    }

    /// <summary>
    /// Swaps one planet between its static object goDest and the mesh under the flight animator.
    /// With appear true the static planet shows and the mesh hides until the animator passes time,
    /// then they swap; with appear false it is the opposite. Each frame it also drives the star
    /// dust and UV scroll.
    /// </summary>
    IEnumerator FollowingAnimation(Animator animatorSrc, GameObject goDest, float time, bool appear)
    {
        yield return null;

        // For the kinoko animators the mesh is sought under their GO_kinokoParent child; otherwise
        // it is sought directly under the animator. The first child carrying a MeshRenderer is
        // used.
        var earth = animatorSrc.transform;
        if (animatorSrc.Equals(_animator_kinoko) || animatorSrc.Equals(_animator_kinoko2) || animatorSrc.Equals(_animator_kinoko3))
        {
            foreach (Transform child in animatorSrc.transform)
            {
                if (child.name.Equals("GO_kinokoParent"))
                {
                    earth = child;
                    break;
                }
            }
        }
        MeshRenderer mesh = null;
        foreach (Transform child in earth)
        {
            mesh = child.GetComponent<MeshRenderer>();
            if (mesh != null)
                break;
        }

        if (appear)
        {
            goDest.SetActive(true);
            mesh.enabled = false;
        }
        if (!appear)
        {
            goDest.SetActive(false);
            mesh.enabled = true;
        }

        // The star dust turns the other way when the animator plays reversed.
        float starDustSpeedSave = _starDustSpeedByPlanet;
        if (animatorSrc.GetFloat("Speed") < 0f)
            starDustSpeedSave *= -1f;

        AnimatorStateInfo state = animatorSrc.GetCurrentAnimatorStateInfo(0);
        while(state.normalizedTime < 1f && animatorSrc.GetFloat("Speed") > 0f
            || state.normalizedTime > 0f && animatorSrc.GetFloat("Speed") < 0f)
        {
            yield return null;

            state = animatorSrc.GetCurrentAnimatorStateInfo(0);
            // goDest follows the animator's position every frame, both before and after the swap.
            goDest.transform.position = animatorSrc.transform.position;

            bool wasTime = WasTime(state, animatorSrc, time);

            if (wasTime && appear)
            {
                goDest.SetActive(false);
                mesh.enabled = true;
            }
            if (wasTime && !appear)
            {
                goDest.SetActive(true);
                mesh.enabled = false;
            }

            // Once past the threshold, these steps repeat every frame. The moon motion objects
            // show unless the flight arrives at earth, the hider's pre_ozon_ child is hidden, and
            // the three planet rotations return to rest.
            if (wasTime)
            {
                bool isEarthStatae = true;

                if (_starKind == STAR_KIND.EARCH)
                    isEarthStatae = false;

                foreach (var obj in _go_moonMotionArray)
                    obj.SetActive(isEarthStatae);

                foreach (Transform child in _animator_ozonHider.transform)
                {
                    if (child.name.StartsWith("pre_ozon_"))
                    {
                        child.gameObject.SetActive(false);
                        break;
                    }
                }

                _go_planetEarch.transform.rotation = Quaternion.Euler(Vector3.zero);
                _kinokoRatator.ResetRotation();
                _oujiStarRotator.ResetRotation();
            }
            // Both coroutines of a flight add this turn and scroll, so their effects add up. The
            // UV scroll follows the same sign and doubles on fast flights.
            _tran_particle_star.gameObject.transform.rotation *= Quaternion.Euler(0, starDustSpeedSave * Time.deltaTime, 0);
            float scrollSpeed = Time.deltaTime;
            if (starDustSpeedSave < 0f)
                scrollSpeed *= -1f;

            if (_isFastest)
                scrollSpeed *= 2f;

            _uvScroller.Scroll(scrollSpeed);
        }
    }

    /// <summary>
    /// Tells whether a planet animator has passed targetTime in its own direction. Example with
    /// 0.04: forward it is true from normalizedTime 0.04 on; reversed it is true only once the time
    /// falls to 0.04 or below, near its end.
    /// </summary>
    bool WasTime(AnimatorStateInfo state, Animator animator, float targetTime)
    {

        float speed = (float)(animator.GetFloat("Speed"));
        if (speed > 0f)
        {
            return (state.normalizedTime >= targetTime);
        }
        else
        {
            return (state.normalizedTime <= targetTime);

        }
    }

    /// <summary>
    /// Shows only the current planet's object set, so _starKind must be one of the three planets.
    /// The moon shows only on earth, and only once siMission[10] has been cleared at least once.
    /// </summary>
    void UpdateGameObjects()
    {
        var gameObjectsEarth = _gObjects_earth;
        foreach (var gameObject in gameObjectsEarth)
            gameObject.SetActive(false);
        var gameObjectKinoko = _gObjects_kinoko;
        foreach (var gameObject in gameObjectKinoko)
            gameObject.SetActive(false);

        var gameObjectOujiStar = _gObjects_oujiStar;
        foreach (var gameObject in gameObjectOujiStar)
            gameObject.SetActive(false);

        GameObject[] array = null;
        if (_starKind == STAR_KIND.EARCH)
        {
            array = gameObjectsEarth;
        }
        if (_starKind == STAR_KIND.KINOKO)
        {
            array = gameObjectKinoko;
        }
        if (_starKind == STAR_KIND.OUJI_STAR)
        {
            array = gameObjectOujiStar;
        }
        foreach (var gameObject in array)
            gameObject.SetActive(true);

        _go_moon.SetActive (false);
        if (_starKind == STAR_KIND.EARCH)
        {
            if (_gWork.siMission[10].u16ClearCount >= 1)
            {
                _go_moon.SetActive(true);
            }
        }



	}
}
