/*
 * Runs an in-game photo mode: while it is shown, a camera held in the prince model's hand replaces
 * the model's equipped camera mesh, a select press captures a frame into the chosen photo slot,
 * and L1/R1 and X browse and enlarge the saved photos. Show builds the scene links and decodes the
 * saved photo bytes on first use, then Update drives the mode each frame until game over, cancel
 * or a view-mode change calls Hide. Captured pixels are written back as JPG bytes plus a
 * six-character date into the save data in _gWork.siGame. Photo-frame animations run in one
 * coroutine tracked by _coroutine, which each new transition stops before starting its own.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class OujiCameraController : MonoBehaviour
{
    [SerializeField]
    GameObject _go_parent;
    [SerializeField]
    GameObject _go_ouji;
    [SerializeField]
    Text   _text_dateBig;
    [SerializeField]
    Text   _text_dateSmall;
    [SerializeField]
    Text   _text_photoState;
    [SerializeField]
    Text   _text_photoGuide;
    [SerializeField]
    Image _image_photoFrameBig;
    [SerializeField]
    Image _image_photoBig;
    [SerializeField]
    Image _image_photoFrameSmall;
    [SerializeField]
    Image _image_photoSmall;
    [SerializeField]
    Image _image_timerBackBlack;
    [SerializeField]
    GameObject[] _go_photoSlot;
    [SerializeField]
    RawImage _rImage;
    [SerializeField]
    RectTransform _gameTimer;
    [SerializeField]
    Animator _animator_ouji;
    [SerializeField]
    Camera _cameraHUDTop;
    [SerializeField]
    GameObject _go_oujiPresentParent;

    /// <summary>
    /// _input, _gWork and _uiInput stay null until the first ShowInner fills them, so Update relies
    /// on Show having run first.
    /// </summary>
    MyGame.InputController _input;
    GlobalWork _gWork;
    UIInputController _uiInput;
    int _indexPhotoSlot;
    /// <summary>
    /// True while the enlarged frame is wanted; TransitionPhoto reads it at its start to pick the
    /// enlarge-then-shrink path.
    /// </summary>
    bool _isBigPhotoMode;
    /// <summary>
    /// True while KingDemo plays; Update then skips cancel handling and all photo input.
    /// </summary>
    bool _isContinueKingDemo;
    /// <summary>
    /// Set false while ToTexture2D runs, so a second select press cannot start an overlapping
    /// capture.
    /// </summary>
    bool _canShooting;
    /// <summary>
    /// Gates Update and is set only by Show and Hide, unlike Showing(), which reports whether the
    /// panel object is active.
    /// </summary>
    bool _showing;
    bool isSkip;
    /// <summary>
    /// Blocks Shot until one Update has reached the branch with no L1/R1 press, so the frame that
    /// opened the mode cannot also take a photo.
    /// </summary>
    bool isFirst = true;
    Coroutine _coroutine;
    /// <summary>
    /// Decoded photo per slot, with null meaning an empty slot; the array being null also marks
    /// that the first-show setup has not yet run.
    /// </summary>
    Texture2D[] _textureS; 
    CameraShooter cameraShooter;
    HUDManager _hudManager;
    GameObject _go_UI_HUD_CanvasTop;
    GameObject _go_GameMain_gameManager;
    Animator _go_UI_HUD_oujiAnimator;
    GameObject objHandCamera;
    /// <summary>
    /// The camera mesh inside the HUD prince model; its parent is hidden while the hand camera is
    /// shown.
    /// </summary>
    Transform tranCamera;
    /// <summary>
    /// Whether that mesh's parent was active at first show; HideInner and the pause branch restore
    /// this state.
    /// </summary>
    bool isCameraEquip;
    bool _isAutoPhotoClose;
    /// <summary>
    /// Created lazily on the first shot with the shooter texture's size, depth and format, then
    /// reused.
    /// </summary>
    RenderTexture rTexture;
    void Awake()
    {
        _go_parent.SetActive(false);
        _showing = false;
        tranCamera = null;
    }

    void Update()
    {
        if (!_showing)
            return;

        //ポーズ
        if (_gWork.u8Pause == Define.ON)
        {
            // While paused, the HUD camera is switched off and the model goes back to its equipped
            // camera, holding the "stop1" pose.
            if (_cameraHUDTop.enabled == true)
            {
                _cameraHUDTop.enabled = false;
            }

            if(objHandCamera.activeSelf)
            {
                objHandCamera.SetActive(false);
                tranCamera.parent.gameObject.SetActive(isCameraEquip);
                _go_UI_HUD_oujiAnimator.Play("stop1", 0);
            }
            return;
        }
        else
        {
            // Leaving pause swaps back to the hand camera; both checks only write when the state
            // differs.
            if(tranCamera.parent.gameObject.activeSelf)
            {
                tranCamera.parent.gameObject.SetActive(false);
            }
            
            if (!objHandCamera.activeSelf)
            {
                objHandCamera.SetActive(true);
            }           
        }

        // ゲームオーバー時にはカメラモードを終了する
        // 室王デモ、小人カメラモードで終了
        if (_gWork.u8State == DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_GAMEOVER || (_input.IsChancelDown(0, true) && !_isContinueKingDemo) || _gWork.oujiViewMode[0] != (int)OujiViewControl.OUIJI_VIEW_TYPE.CAMERA)
        {

            // Leaving the mode resumes the player animation and clears the shared showing flag
            // before Hide stops Update.
            _gWork.player[0].CharacterAnimController.ResumeAnimation(false);
            _gWork.isOujiCameraShowing = false;
            Hide();
            return;
        }

        if (tranCamera)
        {
            tranCamera.parent.gameObject.SetActive(false);
        }

        if (!_go_parent.activeSelf)
        {
            ShowInner();
        }

        if (_cameraHUDTop.enabled != true)
        {
            _cameraHUDTop.enabled = true;
        }
            
        Vector3 head = _go_GameMain_gameManager.transform.eulerAngles;
        float zentei = head.x;
        // Angles below 298 are shifted up by 360 so the range stays continuous across 0°. For
        // example, x = 10 becomes 370, giving (370 − 373.6) / (300 − 373.6) ≈ 0.05, and x = 330
        // gives ≈ 0.59. InverseLerp clamps the result to 0..1, and that value is used as the
        // normalized time that poses "photo_up".
        if (zentei < 298)
        {
            zentei += 360;
        }
        float useAlpha = Mathf.InverseLerp(373.6f, 300f, zentei);
        _go_UI_HUD_oujiAnimator.Play("photo_up", 0, useAlpha);
        _gWork.isOujiCameraShowing = true;

        // During the king demo the model still follows the head angle, but nothing can be shot or
        // browsed.
        if (_isContinueKingDemo)
            return;

        var axiosL = _input.Pad(0).GetAxis(MyGame.InputStatus.StickMap.StickLeft);
        var axiosR = _input.Pad(0).GetAxis(MyGame.InputStatus.StickMap.StickRight);

        if (!isFirst && _input.IsSelectDown(0, true) && _go_parent.activeSelf)
        {
            Shot();
        }

        _uiInput.Update();
        
        if (_input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.L1))
        {
            // The slot index only moves while a frame is on screen; otherwise the first press just
            // redisplays the current slot. With three slots, L1 at index 0 wraps to 2.
            if (_isBigPhotoMode || _image_photoFrameSmall.gameObject.activeSelf)
            {
                _indexPhotoSlot--;
                if (_indexPhotoSlot < 0)
                    _indexPhotoSlot = _go_photoSlot.Length - 1;
            }
            _isAutoPhotoClose = false;
            UpdatePhotoSlot();
        }
        else if (_input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.R1))
        {
            if (_isBigPhotoMode || _image_photoFrameSmall.gameObject.activeSelf)
            {
                _indexPhotoSlot++;
                if (_indexPhotoSlot > _go_photoSlot.Length - 1)
                    _indexPhotoSlot = 0;
            }
            _isAutoPhotoClose = false;
            UpdatePhotoSlot();
        }
        else
        {
            // X in enlarged mode sets isSkip, which ends TransitionPhoto's two-second hold early;
            // otherwise ChangePhoto flips into enlarged mode.
            if (_input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.X))
            {
                if (_isBigPhotoMode)
                {
                    isSkip = true;
                }
                else
                {
                    ChangePhoto();
                }
            }
            isFirst = false;
        }
    }

    public bool Showing()
    {
        return _go_parent.activeSelf;
    }
    public void Show()
    {
        isFirst = true;
        ShowInner();
        _showing = true;
        // Clears pending pad input so the press that opened the mode is not also read by Update.
        _input.Pad(0).RequestClear();
    }

    void ShowInner()
    {
        //カメラ、写真データ準備
        if (_textureS == null)
        {
            _input = SingletonMonoBehaviour<MyGame.InputController>.Instance;
            _gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
            _uiInput = new UIInputController(_input);

            if (_cameraHUDTop != null)
            {
                if (UIScreenHelper.IsSameAspectFullScreen(UIScreenHelper.ASPECT._4_3, _cameraHUDTop))
                {
                    Vector3 newPos = _image_timerBackBlack.transform.localPosition;
                    newPos.x = 802f;
                    newPos.y = -148f;
                    _image_timerBackBlack.transform.localPosition = newPos;
                }
            }

            _textureS = new Texture2D[_go_photoSlot.Length];
            // Loops over the save slots, so newPhoto must not have more entries than
            // _go_photoSlot. A size of 0 leaves the slot null. LoadImage decodes the stored bytes
            // and resizes the texture to the image it holds.
            for (int i = 0; i < _gWork.siGame.newPhoto.Length; i++)
            {
                if (_gWork.siGame.newPhotoSize[i] > 0)
                {
                    byte[] _values = new byte[_gWork.siGame.newPhotoSize[i]];
                    Array.Copy(_gWork.siGame.newPhoto[i], _values, _gWork.siGame.newPhotoSize[i]);

                    _textureS[i] = new Texture2D(CameraShooter.WIDTH, CameraShooter.HEIGHT);
                    _textureS[i].LoadImage(_values);
                }
            }

            // Scene root objects are matched by exact name in the "GameMain" and "UI_HUD" scenes.
            var goList = new System.Collections.Generic.List<GameObject>(UnityEngine.SceneManagement.SceneManager.GetSceneByName("GameMain").GetRootGameObjects());
            GameObject go = goList.Find(delegate (GameObject item) { return item.name == "GO_cameraShooter"; });
            cameraShooter = go.GetComponent<CameraShooter>();
            cameraShooter.Setup();
            go = goList.Find(delegate (GameObject item) { return item.name == "HUD1P"; });
            _hudManager = go.GetComponent<HUDManager>();
            _go_GameMain_gameManager = goList.Find(delegate (GameObject item) { return item.name == "GameManager"; });
            
            goList = new System.Collections.Generic.List<GameObject>(UnityEngine.SceneManagement.SceneManager.GetSceneByName("UI_HUD").GetRootGameObjects());
            _go_UI_HUD_CanvasTop = goList.Find(delegate (GameObject item) { return item.name == "CanvasTop"; });
            Transform tranPrince = GetChild(_go_UI_HUD_CanvasTop.transform, "Prince");
            Transform tranCanvas3D = GetChild(tranPrince, "PrinceCanvas3D");
            Transform tranClone = GetChild(tranCanvas3D, "HUD_CharacterClone");
            tranCamera = tranClone.Find("pre_root/pre_13/pre_13_m");

            // An existing child under the hand joint is reused as the hand camera; otherwise one is
            // created there.
            if (objHandCamera == null)
            {
                Transform parent = tranClone.Find("JNT_root" 
                    + "/JNT_waist"
                    + "/JNT_spine_01" 
                    + "/JNT_spine_02"
                    + "/JNT_shoulder_R"
                    + "/JNT_arm_R" 
                    + "/JNT_elbow_R" 
                    + "/JNT_hand_R");

                if (parent.childCount > 0)
                {
                    objHandCamera = parent.GetChild(0).gameObject;
                }
                else
                {
                    objHandCamera = Instantiate(_go_GameMain_gameManager.GetComponent<GameManager>().prefabOujiCamera);
                    objHandCamera.transform.SetParent(parent, true);
                    objHandCamera.transform.localPosition = new Vector3(0.0488f, -0.054f, 0.0984f);
                    objHandCamera.transform.localScale = new Vector3(1f, 1f, 1f);                   
                }
            }          
            _go_UI_HUD_oujiAnimator = tranClone.GetComponent<Animator>();

            _rImage.texture = cameraShooter.GetTexture();
            _indexPhotoSlot = 0;
            // Captured once, on first show, so later hides restore the mesh to its state from that
            // moment.
            isCameraEquip = tranCamera.parent.gameObject.activeSelf;
        }
        
        // Runs on every show: it puts the camera in the hand, re-enables shooting, fully raises
        // the pose and resets the panel to its closed-frame state.
        objHandCamera.SetActive(true);
        objHandCamera.transform.localRotation = Quaternion.Euler(156.3f, -88.8f, -177.7f);
        _canShooting = true;
        _go_UI_HUD_oujiAnimator.Play("photo_up", 0, 1f);

        _go_parent.SetActive(true);
        _uiInput.Clear(this);
        _text_photoState.text = _gWork.localKingText.GetLocaliseText("UI_SYS_084", (int)_gWork.language);
        _text_photoGuide.text = _gWork.localKingText.GetLocaliseText("UI_SYS_087", (int)_gWork.language);
        _image_photoFrameBig.gameObject.SetActive(false);
        _image_photoFrameSmall.gameObject.SetActive(false);
        _isBigPhotoMode = false;
        UpdatePhotoSlot();

        _go_parent.SetActive(true);

        _isContinueKingDemo = false;
        // The first show with u8Sw1stPhoto at 0 plays KingDemo. Otherwise UpdatePhotoSlot runs
        // again, stopping the transition started just above and starting a fresh one.
        if (_gWork.u8Sw1stPhoto == 0)
        {
            _isContinueKingDemo = true;
            StartCoroutine(KingDemo());
        }
        else
        {
            _isAutoPhotoClose = true;
            UpdatePhotoSlot();
        }
    }

    /// <summary>
    /// Plays the one-time discovery message, then marks it seen in u8Sw1stPhoto and re-enables
    /// input.
    /// </summary>
    IEnumerator KingDemo()
    {
        /*カメラ情報局発見時の王キー演出と、シーツキー入手時とは別なのでここに処理を書く
        例外で消えていちゃイヤなので、本来の処理は別のところからコルーチンでコールさせる。
        アクティブを外すとか、明滅を止めるってことはここではやらない。
             */
        // 室王強制ムービー再生
        GlobalManager gMana = SingletonMonoBehaviour<GlobalManager>.Instance;
        MsgSys _msgSys = _gWork.objMessage.GetComponent<MsgSys>();
        King _cKing = _gWork.objMessage.GetComponent<King>();

        gMana.gYm_FadeSetColor(0, 0, 0);
        _cKing.gYm_KingBackSetScale(1f);
        _cKing.gYm_KingBackSetIntensity(1f);
        _msgSys.objFade.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 0f);

        // カメラ情報局発見メッセージ再生
        _msgSys.gYm_GameMsg_1st(DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_PHOTO);
        // Waits one frame before polling, then keeps waiting until the message job no longer
        // reports Define.ON.
        yield return null;

        while (_msgSys.gYm_MessageCheckJob() == Define.ON)
            yield return null;

        _gWork.u8Sw1stPhoto = 1;
        _isContinueKingDemo = false;
    }

    /// <summary>
    /// Searches only the direct children of parent and returns the first exact name match, or null
    /// if none matches.
    /// </summary>
    Transform GetChild (Transform parent, string target)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform tran = parent.GetChild(i);
            if (tran.name.Equals(target))
            {
                return tran;
            }
        }
        return null;
    }



    public void Hide()
    {
        _showing = false;
        HideInner();
    }
    void HideInner()
    {
        // Guarded because before any Show objHandCamera is still null, and then only the panel is
        // hidden.
        if (objHandCamera)
        {
            objHandCamera.SetActive(false);
            tranCamera.parent.gameObject.SetActive(isCameraEquip);
        }

        _go_parent.SetActive(false);
    }

    void UpdatePhotoSlot()
    {
        // Exactly one slot marker stays active, the one at _indexPhotoSlot.
        foreach (var go in _go_photoSlot)
            go.SetActive(false);
        _go_photoSlot[_indexPhotoSlot].SetActive(true);

        _image_photoFrameBig.gameObject.SetActive(false);
        // A filled slot shows its photo and formatted date in both frames; an empty slot shows
        // black images and blank dates.
        if (_textureS[_indexPhotoSlot] != null)
        {
            var sprite = Sprite.Create(_textureS[_indexPhotoSlot], new Rect(0, 0, _textureS[_indexPhotoSlot].width, _textureS[_indexPhotoSlot].height), Vector2.zero);
            _image_photoBig.sprite = sprite;
            _image_photoBig.color = Color.white;
            _image_photoSmall.sprite = sprite;
            _image_photoSmall.color = Color.white;
            _text_dateBig.text = GetDate(_gWork.siGame.newPhotoDate[_indexPhotoSlot]);
            _text_dateSmall.text = GetDate(_gWork.siGame.newPhotoDate[_indexPhotoSlot]);
        }
        else
        {
            _image_photoBig.sprite = null;
            _image_photoBig.color = Color.black;
            _image_photoSmall.sprite = null;
            _image_photoSmall.color = Color.black;
            _text_dateBig.text = string.Empty;
            _text_dateSmall.text = string.Empty;
        }

        // When a transition is running it is stopped and the frame state is left as it is.
        // Otherwise the small frame is shown and enlarged mode cleared. A new TransitionPhoto is
        // always started afterwards, because _coroutine is null at that point.
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        else
        {
            _image_photoFrameSmall.gameObject.SetActive(true);
            _isBigPhotoMode = false;
        }
        if (_coroutine == null)
        {
            _coroutine = StartCoroutine(TransitionPhoto());
        }
    }

    /// <summary>
    /// In enlarged mode the photo is shown full-size at 995 × 576, held for two seconds, then
    /// shrunk onto the small frame. Every path then shows the small frame for three seconds and
    /// hides both frames.
    /// </summary>
    IEnumerator TransitionPhoto()
    {
        _text_photoState.text = _gWork.localKingText.GetLocaliseText("UI_SYS_085", (int)_gWork.language);
        if (_isBigPhotoMode)
        {
            isSkip = false;
            RectTransform rectPhotoFrameBig = _image_photoFrameBig.GetComponent<RectTransform>();
            Vector2 bigSizeDelta = rectPhotoFrameBig.sizeDelta = new Vector2(995, 576);
            _image_photoFrameBig.transform.localPosition = new Vector3(0, 0, 0);
            _image_photoFrameBig.transform.localScale = new Vector3(1, 1, 1);
            _image_photoFrameBig.gameObject.SetActive(true);
            _image_photoFrameSmall.gameObject.SetActive(false);
            _text_photoGuide.text = _gWork.localKingText.GetLocaliseText("UI_SYS_086", (int)_gWork.language);

            var value = 2.0f;
            while (!isSkip && value > 0f)
            {
                value -= Time.deltaTime;
                yield return null;
            }
            _isBigPhotoMode = false;

            var t = 0.0f;
            while (t < 1f)
            {
                // The shrink takes half a second. If the small frame were 199 × 144, the scale
                // would end at (0.2, 0.25) and the position at the small frame's.
                t += Time.deltaTime * 2f;

                if (t >= 1f)
                    t = 1f;

                var smallSizeDelta = _image_photoFrameSmall.GetComponent<RectTransform>().sizeDelta;
                _image_photoFrameBig.transform.localPosition = Vector3.Lerp(Vector3.zero, _image_photoFrameSmall.transform.localPosition, t);
                _image_photoFrameBig.transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1), new Vector3(smallSizeDelta.x / bigSizeDelta.x, smallSizeDelta.y / bigSizeDelta.y, 1), t);
                yield return null;
            }
            _isAutoPhotoClose = true;
        }

        _image_photoFrameBig.gameObject.SetActive(false);
        _image_photoFrameSmall.gameObject.SetActive(true);
        _text_photoGuide.text = _gWork.localKingText.GetLocaliseText("UI_SYS_087", (int)_gWork.language);
        yield return new WaitForSeconds(3.0f);

        _image_photoFrameBig.gameObject.SetActive(false);
        _image_photoFrameSmall.gameObject.SetActive(false);
        _text_photoState.text = _gWork.localKingText.GetLocaliseText("UI_SYS_084", (int)_gWork.language);
        // Clearing _coroutine here lets the next UpdatePhotoSlot take its not-running branch.
        _coroutine = null;
        _isAutoPhotoClose = false;
    }

    void ChangePhoto()
    {
        // Toggles enlarged mode and restarts the transition, so X starts a new animation rather
        // than resuming one.
        _isBigPhotoMode = _isBigPhotoMode ? false : true;

        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
        _coroutine = StartCoroutine(TransitionPhoto());
    }

    void Shot()
    {
        StartCoroutine(ToTexture2D());
    }

    IEnumerator ToTexture2D()
    {
        if (!_canShooting)
            yield break;

        _canShooting = false;
        SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.GameBank, 39);

        // The shooter is positioned, activated and updated immediately, so its render texture
        // holds the current view before the one-frame wait.
        RenderTexture rt = cameraShooter.GetTexture();
        if (rTexture == null)
        {
            rTexture = new RenderTexture(rt.width, rt.height, rt.depth, rt.format);
        }
        cameraShooter.SetTransfrom();
        cameraShooter.gameObject.SetActive(true);
        cameraShooter.Update();                  // 通常は１フレーム遅れて処理されるものを強制書き換え
        yield return null;

        // get current main texture
        TextureFormat format = TextureFormat.RGBA32;
        Texture2D texture = new Texture2D(rt.width, rt.height, format, false);
        // The shooter image is blitted into rTexture, and ReadPixels then copies from the active
        // render target into the new texture.
        Graphics.Blit(_rImage.texture, rTexture);

        // read pixels in Texture2D
        Rect rectReadPicture = new Rect(0, 0, rt.width, rt.height);
        texture.ReadPixels(rectReadPicture, 0, 0);
        texture.Apply();

        // change alpha channel
        Color[] colors = texture.GetPixels(0, 0, texture.width, texture.height);
        // Alpha is forced to 1 for every pixel, so the stored photo is fully opaque.
        for (int y = 0; y < texture.height; y++)
        {
            for (int x = 0; x < texture.width; x++)
            {
                Color pixel = colors[texture.width * y + x];
                pixel.a = 1.0f;
                colors[texture.width * y + x] = pixel;
            }
        }
        texture.SetPixels(colors);

        texture.Apply();

        // The new texture replaces the slot's texture in memory, and its JPG bytes are copied into
        // the slot's save buffer together with their length.
        _textureS[_indexPhotoSlot] = texture;
        byte[] shotData = texture.EncodeToJPG();
        for (int i = 0; i < shotData.Length; i++)
        {
            _gWork.siGame.newPhoto[_indexPhotoSlot][i] = shotData[i];
        }
        _gWork.siGame.newPhotoSize[_indexPhotoSlot] = shotData.Length;
        // "yyMMdd" gives six digit characters, and they are copied one per entry, so the date
        // array must not be longer than six.
        string dateValue = DateTime.Now.ToString("yyMMdd");

        for (int i = 0; i < _gWork.siGame.newPhotoDate[_indexPhotoSlot].Length; i++)
        {
            _gWork.siGame.newPhotoDate[_indexPhotoSlot][i] = dateValue[i];
        }

        // UpdatePhotoSlot refreshes the slot and starts a transition. That transition is then
        // stopped and replaced by one in enlarged mode, so the new photo first appears full-size.
        UpdatePhotoSlot();

        cameraShooter.gameObject.SetActive(false);
        _uiInput.Clear(this);
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
        _isBigPhotoMode = true;
        _coroutine = StartCoroutine(TransitionPhoto());

        _canShooting = true;
    }

    /// <summary>
    /// Needs at least six characters: '1','2','3','4','5','6' becomes "'12 34 56".
    /// </summary>
    string GetDate(char[] array)
    {
        string str = string.Empty;
        str += "'";
        str += array[0].ToString();
        str += array[1].ToString();
        str += " ";
        str += array[2].ToString();
        str += array[3].ToString();
        str += " ";
        str += array[4].ToString();
        str += array[5].ToString();
        return str;
    }
}
