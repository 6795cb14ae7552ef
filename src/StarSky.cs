/*
 * Runs an interactive star-sky scene in which two nested transforms are turned to show a sky of
 * selectable star points. Start reads saved progress from GlobalWork to show or hide points, light
 * constellation flares and scale two objects by clear rating, then either runs the ending sequence
 * or turns the sky to the last played mission. Each frame, Update reads input to tilt and spin the
 * sky, raycasts from the cursor to pick an IStarPoint, and opens a detail window or a yes/no
 * dialog. Update also toggles the meteor guide and starts an idle auto-rotation coroutine. The
 * handle _coroutine is shared by every branch: each one that stops the idle coroutine also nulls
 * the handle, so the idle check can start a fresh one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StarSky : MonoBehaviour
{
	#region inspector

	/// <summary>
	/// Its local z angle is the tilt. Update keeps it between 0 and 52, and it is set from the x of
	/// a missionPos entry.
	/// </summary>
	[SerializeField]
	Transform	_tran_tate;

	/// <summary>
	/// Spun freely around z by cursor input and by the idle and ending coroutines, and set from the
	/// y of a missionPos entry.
	/// </summary>
	[SerializeField]
	Transform	_tran_yoko;

	[SerializeField]
	RectTransform	_rect_cursorArea;

	/// <summary>
	/// Its position is the raycast origin each frame. Comparing its local position with
	/// _beforeCursorPos detects when the cursor is standing still.
	/// </summary>
	[SerializeField]
	RectTransform	_rect_cursor;
	
	[SerializeField]
	Camera	_camera_normal;
	
	/// <summary>
	/// Turned off in Start and turned on only by the ending sequence, in place of _camera_normal.
	/// </summary>
	[SerializeField]
	Camera	_camera_endingMode;
	
	[SerializeField]
	UIStarSky	_uiStarSky;

	[SerializeField]
	UIMonoCamera	_uiMonoCamera;

	[SerializeField]
	RawImage	_rImage_ouji;

	[SerializeField]
	Image	_image_ground;

	[SerializeField]
	Animator	_animator_ouji;

	[SerializeField]
	GameObject	_go_iStarPointParent;

	[SerializeField]
	GameObject	_go_particle;
	
	[SerializeField]
	GameObject _go_guide;
	
	[SerializeField]
	GameObject _go_guideMeteor;

	[SerializeField]
	MeteorMaker	_meteorMaker;

	[SerializeField]
	Vector2 pos;
	
	[SerializeField]
	Text	_text_guideList;

	[SerializeField]
	Image	_image_guideList;

	/// <summary>
	/// Greys out the guide-list text and image while the meteor guide or the detail window is
	/// showing; Start also passes it to _uiStarSky.
	/// </summary>
	[SerializeField]
	Color	_color_disable;

	[SerializeField]
	UIDialogYesNo2	_uiDialogYesNo;

	[SerializeField]
	StarSkyCursor	_starSkyCursor;

	/// <summary>
	/// Put into its selected state by the ending sequence, without any cursor hit.
	/// </summary>
	[SerializeField]
	IStarPoint	_moonStarPoint;

	[SerializeField]
	Transform	_tran_moon;

	[SerializeField]
	Transform	_tran_hokkyokusei;

	[SerializeField]
	Transform	_tran_hokkyokuseiLight;

	#endregion

	MyGame.InputController	_input;
	UIInputController		_uiInput;

	GlobalWork	_gWork;

	/// <summary>
	/// Copied from _starSkyCursor.inputAxis by Clamp. x spins _tran_yoko and y tilts _tran_tate; it
	/// is zeroed while the window or a meteor is playing, and during the eased move toward a
	/// selected star.
	/// </summary>
	Vector2	_cursorOutOfRange;
	/// <summary>
	/// The cursor's local position from the last frame that reached the raycast. If the cursor is
	/// still there, it has not moved.
	/// </summary>
	Vector2 _beforeCursorPos;

	//ズレ定義
	float	_yokoNow;
	/// <summary>
	/// Tilt mapped to the range 0 to 0.894674. Above 0.4 the ground image is hidden; below that it
	/// sets how far the ground is lowered.
	/// </summary>
	float	_tateNow;

	/// <summary>
	/// The ground image's original y, captured before any lowering, and used as the base for each
	/// lowering.
	/// </summary>
	float _posYImageGround;

	//選択中
	IStarPoint	_iStarPointSelected;

	/// <summary>
	/// Set true by RatationStarSky on every frame it rotates, and set false again by Update. So
	/// during an Update it is true only if the idle rotation ran on the frame before.
	/// </summary>
	bool is_auto_ratation;

	/// <summary>
	/// Static, so its value survives scene loads. Start chooses the ending sequence when it is set,
	/// and UpdateEndingMode sets it back to false at its end.
	/// </summary>
	public static bool endingMode;

	/// <summary>
	/// Handle to the running RatationStarSky, or null when none is running.
	/// </summary>
	Coroutine _coroutine;
	/// <summary>
	/// Target angles per mission: x is the z angle for _tran_tate and y is the z angle for
	/// _tran_yoko. SetRotate uses them at start, and Update uses them when a star is first hit.
	/// </summary>
	Dictionary<DefineEnum.GAMEINFO_MIS ,Vector2> missionPos = new Dictionary<DefineEnum.GAMEINFO_MIS ,Vector2> {
		{ DefineEnum.GAMEINFO_MIS.MAS1	, new Vector2(24.486f	, 46.37f) },
        { DefineEnum.GAMEINFO_MIS.MAS2	, new Vector2(3.255f	, 304.6f) },
        { DefineEnum.GAMEINFO_MIS.MAS3	, new Vector2(23.126f	, 296.65f) },
        { DefineEnum.GAMEINFO_MIS.MAS4	, new Vector2(26.339f	, 226.94f) },
        { DefineEnum.GAMEINFO_MIS.MAS5	, new Vector2(13.106f	, 106.05f) },
        { DefineEnum.GAMEINFO_MIS.MAS6	, new Vector2(15.503f	, 178.37f) },
        { DefineEnum.GAMEINFO_MIS.MAS7	, new Vector2(37.993f	, 6.6f) },
        { DefineEnum.GAMEINFO_MIS.MAS8	, new Vector2(4.231f	, 42.31f) },
        { DefineEnum.GAMEINFO_MIS.MAS9	, new Vector2(31.076f	, 331.37f) },
        { DefineEnum.GAMEINFO_MIS.MTM	, new Vector2(26.717f	, 131.25f) },
        { DefineEnum.GAMEINFO_MIS.CANCER, new Vector2(23.901f	, 81.91f) },
        { DefineEnum.GAMEINFO_MIS.CYGNUS, new Vector2(36.777f	, 255.31f) },
        { DefineEnum.GAMEINFO_MIS.CORONA, new Vector2(17.969f	, 193.4f) },
        { DefineEnum.GAMEINFO_MIS.PISCES, new Vector2(7.331f	, 280.37f) },
        { DefineEnum.GAMEINFO_MIS.VIRGO	, new Vector2(14.162f	, 154.43f) },
        { DefineEnum.GAMEINFO_MIS.URSA	, new Vector2(42.43f	, 92f) },
        { DefineEnum.GAMEINFO_MIS.GEMINI, new Vector2(21.441f	, 19.6f) },
        { DefineEnum.GAMEINFO_MIS.TAURUS, new Vector2(11.656f	, 324.86f) },
        { DefineEnum.GAMEINFO_MIS.NORTH_STAR, new Vector2(52	, 0) },
        { DefineEnum.GAMEINFO_MIS.ETERNAL1, new Vector2(26.472f	, 171.86f) },
        { DefineEnum.GAMEINFO_MIS.ETERNAL2, new Vector2(32.904f	, 48.31f) },
        { DefineEnum.GAMEINFO_MIS.ETERNAL3, new Vector2(8.457001f	, 4.06f) },
    }; 

	/// <summary>
	/// Missions with no entry, such as GAMEINFO_MIS_00, fall back to the MAS1 angles.
	/// </summary>
	void SetRotate(DefineEnum.GAMEINFO_MIS mission_no){
		 if (!(missionPos.ContainsKey(mission_no))) {
            mission_no = DefineEnum.GAMEINFO_MIS.MAS1;
        }
        // The eased-move targets take the rotations held before the snap. The first star hit in
        // Update replaces them.
        _auto_move_tate = _tran_tate.localRotation;
        _auto_move_yoko = _tran_yoko.localRotation;
        Quaternion rotation = _tran_tate.localRotation;
        Vector3 eulerAngles = rotation.eulerAngles;
        // Only the z euler component is overwritten; x and y keep their current values.
        eulerAngles.z = missionPos[mission_no].x;
        rotation.eulerAngles = eulerAngles;
        _tran_tate.localRotation = rotation;
        Quaternion quaternion2 = _tran_yoko.localRotation;
        Vector3 vector2 = quaternion2.eulerAngles;
        vector2.z = missionPos[mission_no].y;
        quaternion2.eulerAngles = vector2;
        _tran_yoko.localRotation = quaternion2;
	}

	// Use this for initialization
	void Start ()
	{
		// Plays looping background music for the scene.
		SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, (int) DefineEnum.BGMKIND_GAME.MOON_GARDEN, true);

		_input = SingletonMonoBehaviour<MyGame.InputController>.Instance;
		_uiInput = new UIInputController(_input);

		_gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		//ここまで
		_yokoNow = _tateNow = 0;

		// Must be read before Update first lowers the ground.
		_posYImageGround = _image_ground.rectTransform.localPosition.y;

		_animator_ouji.Play("water");

		// A 160x160 render texture with a 16-bit depth buffer. _uiMonoCamera draws into it, and
		// _rImage_ouji shows it.
		var tex = new RenderTexture(160, 160, 16);
		_uiMonoCamera.SetTargetTextureDonotAddCamera(tex);
		_rImage_ouji.texture = tex;
		_uiMonoCamera.SetOuji();

		_uiDialogYesNo.gameObject.SetActive(false);

		// Hides and deactivates the points of missions not yet cleared. UpdateConstellation below
		// still visits them, because enumerating a Transform also yields inactive children.
		SetStarDetail(_go_iStarPointParent.transform, _gWork);

		// クリアランクに応じて月の大きさを変更
		if (_gWork.siMission[(int)DefineEnum.GAMEINFO_MIS.MTM].u16ClearCount >= 1)
		{
			// Only after at least one clear: rating A shrinks the moon to 0.4, B to 0.6 and C to
			// 0.8; any other rating keeps its scale.
			var rating = (DefineEnum.GI_CLEVEL)_gWork.siMission[(int)DefineEnum.GAMEINFO_MIS.MTM].u8Rating;

			if (rating == DefineEnum.GI_CLEVEL.GI_CLEVEL_A)
				_tran_moon.localScale *= 0.4f;
			if (rating == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
				_tran_moon.localScale *= 0.6f;
			if (rating == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
				_tran_moon.localScale *= 0.8f;
		}

		// クリアランクに応じて北極星の大きさを変更
		if (_gWork.siMission[(int)DefineEnum.GAMEINFO_MIS.NORTH_STAR].u16ClearCount >= 1)
		{
			// The same rating-to-scale mapping as the moon, applied to both the object and its
			// light so that the two stay matched.
			var rating = (DefineEnum.GI_CLEVEL)_gWork.siMission[(int)DefineEnum.GAMEINFO_MIS.NORTH_STAR].u8Rating;

			if (rating == DefineEnum.GI_CLEVEL.GI_CLEVEL_A){
				_tran_hokkyokusei.localScale *= 0.4f;
				_tran_hokkyokuseiLight.localScale *= 0.4f;
			}

			if (rating == DefineEnum.GI_CLEVEL.GI_CLEVEL_B){
				_tran_hokkyokusei.localScale *= 0.6f;
				_tran_hokkyokuseiLight.localScale *= 0.6f;
			}
			if (rating == DefineEnum.GI_CLEVEL.GI_CLEVEL_C){
				_tran_hokkyokusei.localScale *= 0.8f;
				_tran_hokkyokuseiLight.localScale *= 0.8f;
			}
		}

		UpdateConstellation(_go_iStarPointParent.transform, _gWork);

		_uiStarSky.ColorDisable = _color_disable;


		// The ending camera stays off unless the ending branch below turns it on.
		_camera_endingMode.gameObject.SetActive(false);

		if (endingMode){
			StartCoroutine(UpdateEndingMode());
		} else {
			 // When no mission has been played, GAMEINFO_MIS_00 has no missionPos entry, so
			 // SetRotate uses MAS1.
			 DefineEnum.GAMEINFO_MIS playMission = DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_00;
            if (_gWork.playMission != DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_00)
            {
                playMission = _gWork.playMission;
            }
            SetRotate(playMission);
			// Restores the meteor guide if it was left open, from the flag kept in GlobalWork.
			if (_gWork.visibleGuideMeteor)
            {
                ShowMeteorGuide();
				
			}
		}
	}
	
	//星座の光の出し方
	static void UpdateConstellation(Transform parent, GlobalWork gWork){
		// 星座の点灯処理
		var constellationStarPoint = parent.GetComponent<ConstellationStarPoint>();
		// Walks the hierarchy depth first. Each ConstellationStarPoint of a cleared mission gets a
		// fresh flareArray in which the first entries are lit.
		if (constellationStarPoint != null){
			SI_MISSION stMission = gWork.siMission[(int)constellationStarPoint.missionNo];
			if (stMission.u16ClearCount >= 1){
				// Number of flares to light, taken from the rating. Any rating without a case
				// leaves it at 0, so no flare is lit.
				int length = 0;
				//おおぐま座とおうし座
				if(constellationStarPoint.missionNo == DefineEnum.GAMEINFO_MIS.URSA ||
					constellationStarPoint.missionNo == DefineEnum.GAMEINFO_MIS.TAURUS){
					// URSA and TAURUS light fifths for ratings 2 to 6. With 10 flares, rating 3
					// gives (int)(10*0.4) = 4 lit.
					var _clearRank = gWork.siMission[(int)constellationStarPoint.missionNo].u8Rating;
					switch (_clearRank){
							case 2:
								// 2点灯
								length = (int)(constellationStarPoint._go_flare.Length * 0.2f);
								break;
							case 3:
								// 3点灯
								length = (int)(constellationStarPoint._go_flare.Length * 0.4f);
								break;
							case 4:
								// 4点灯
								length = (int)(constellationStarPoint._go_flare.Length * 0.6f);
								break;
							case 5:
								// 5点灯
								length = (int)(constellationStarPoint._go_flare.Length * 0.8f);
								break;
							case 6:
								// 6点灯
								length = (int)(constellationStarPoint._go_flare.Length * 1.0f);
								break;
					}
				}else{
					// Other constellations light quarters for ratings 2 to 5. With 10 flares,
					// rating 3 gives (int)(10*0.5) = 5 lit.
					switch (gWork.siMission[(int)constellationStarPoint.missionNo].u8Rating){
						case 2:
							// 2点灯
							length = (int)(constellationStarPoint._go_flare.Length * 0.25f);
							break;
						case 3:
							// 3点灯
							length = (int)(constellationStarPoint._go_flare.Length * 0.5f);
							break;
						case 4:
							// 4点灯
							length = (int)(constellationStarPoint._go_flare.Length * 0.75f);
							break;
						case 5:
							// 5点灯
							length = (int)(constellationStarPoint._go_flare.Length * 1.0f);
							break;
					}
				}

				// The new array starts all false. The second loop bound keeps the index inside the
				// array even if length were larger.
				constellationStarPoint.flareArray = new bool[constellationStarPoint._go_flare.Length];
				for (int i = 0; (i < length) && (i < constellationStarPoint.flareArray.Length); ++i)
				{
					constellationStarPoint.flareArray[i] = true;
				}
			}
		}

		// Recurses, so constellations nested at any depth under the parent are handled.
		foreach(Transform child in parent){
			UpdateConstellation(child, gWork);
		}
	}
	
	/// <summary>
	/// Walks the hierarchy depth first. Planets are left untouched; other points are shown when
	/// their mission has been cleared, and otherwise hidden and deactivated.
	/// </summary>
	static void SetStarDetail(Transform parent, GlobalWork gWork)
	{ 
		// 星の詳細設定
		// 点灯処理
		var iStarPoint = parent.GetComponent<IStarPoint>();
		if (iStarPoint != null && !iStarPoint.isPlanet)
		{ 
			// クリアしているか
			SI_MISSION stMission = gWork.siMission[(int)iStarPoint.missionNo];
			if (stMission.u16ClearCount >= 1)
			{ 
				// 見えるとき
				iStarPoint.Show();
			}
			else{ 
				// 見えないとき
				iStarPoint.Hide();
				iStarPoint.gameObject.SetActive(false);
			}
		}
		foreach (Transform child in parent)
		{ 
			SetStarDetail(child, gWork);
		}
	}

	/// <summary>
	/// Targets that the sky eases toward while a star is selected and the stick is idle.
	/// </summary>
	Quaternion _auto_move_tate = Quaternion.identity;
	Quaternion _auto_move_yoko = Quaternion.identity;
	//UI関係の動くスピード
	bool isFirst = true;
	/// <summary>
	/// Frames left before Select can open the detail window: 10 Update frames that pass the early
	/// returns. isFirst keeps the idle check from firing until one frame has reached the raycast.
	/// </summary>
	int startWait = 10;

	// Update is called once per frame
	void Update(){
		// The yes/no dialog handles its own input, so this scene ignores input while the dialog is
		// active.
		if (endingMode || _uiDialogYesNo.gameObject.activeSelf)
			return;

		// Once the meteor sequence has ended, the only thing done each frame is keeping the cursor
		// visible.
		if (_meteorMaker.IsMeteorEnd){
			_rect_cursor.gameObject.SetActive(true);
			return;
		}

		// Counts down by one each frame until it reaches 0.
		if (startWait > 0)
			--startWait;

		// ガイドリスト
		if ( ( !_meteorMaker.IsMeteorPlay || _meteorMaker.IsMeteorShower  )  && 
		( _input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Start) || 
		(_input.IsSelectDown() && _go_guideMeteor.activeSelf) ) && 
		!_uiStarSky.Showing()){
			// Start toggles the meteor guide, and Select only closes it. Both work only when no
			// meteor is playing (or a shower is running) and the detail window is closed.
			if (_go_guideMeteor.activeSelf){
				HideMeteorGuide();
			}else{
				// The idle rotation is stopped before the guide opens.
				_rect_cursor.gameObject.SetActive(true);
				if (_coroutine != null)
				{
					StopCoroutine(_coroutine);
				}
				_coroutine = null;
				ShowMeteorGuide();
			}
		}

		// 流星
		if (_meteorMaker.IsMeteorPlay){
			// While a meteor plays, the cursor is disabled and hidden, and the idle rotation is
			// cancelled.
			_starSkyCursor.Enable = false;
			_rect_cursor.gameObject.SetActive(false);
			if (_coroutine != null)
			{
				StopCoroutine(_coroutine);
				_coroutine = null;
			}
		}
		// メインメニューに戻る
		else if (_input.IsChancelDown() && !_uiStarSky.Showing() && !_meteorMaker.IsMeteorPlay)
		{
			// Sets which star the main menu starts on, then plays the cancel sound and loads the
			// menu.
			StartsMover.firstStarKind = StartsMover.STAR_KIND.OUJI_STAR;
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)DefineEnum.OJISE_COMMON.SE_MENU_CANSEL, false);
			SceneManager.LoadScene("UI_MainMenu");
		}
		
		// 詳細画面キャンセル
		else if ((_input.IsChancelDown() && _uiStarSky.Showing()) || (_input.IsSelectDown() && _uiStarSky.Showing()) || (_meteorMaker.IsMeteor && _meteorMaker.IsMeteorPlay)){
			_uiStarSky.Hide();
			_uiStarSky.ShowCursor();
			ShowButtonMeteorGuide();
			if (_iStarPointSelected != null)
			{
				var star = _iStarPointSelected as ConstellationStarPoint;
				if (star != null)
				{
					star.EffectPlay(false);
				}
			}
			_starSkyCursor.Enable = true;
			_meteorMaker.gameObject.SetActive(true);
			if (_coroutine != null)
			{
				StopCoroutine(_coroutine);
				_coroutine = null;
			}
		}
		// 詳細画面
		else if (_iStarPointSelected != null && _input.IsSelectDown() && !_meteorMaker.IsMeteorPlay){
			// Select is ignored until startWait has run out.
			if(startWait <= 0){
			// These two named objects open the yes/no dialog. All listeners are cleared first, so
			// repeated selections do not stack handlers; No and Cancel restore the same state that
			// closing the window does.
			if (_iStarPointSelected.name.Equals("Cube_earch") || _iStarPointSelected.name.Equals("Cube_kinoko"))
            {
                _uiStarSky.HideCursor();
                _uiDialogYesNo.selectedYes = false;
                _uiDialogYesNo.gameObject.SetActive(true);
                _uiDialogYesNo.eventYes.RemoveAllListeners();
                _uiDialogYesNo.eventNo.RemoveAllListeners();
                _uiDialogYesNo.eventNo.AddListener(delegate {
                    _uiStarSky.ShowCursor();
                    ShowButtonMeteorGuide();
                    _starSkyCursor.Enable = true;
					_meteorMaker.gameObject.SetActive(true);
                });
                _uiDialogYesNo.eventCancel.RemoveAllListeners();
                _uiDialogYesNo.eventCancel.AddListener(delegate {
                    _uiStarSky.ShowCursor();
                    ShowButtonMeteorGuide();
                    _starSkyCursor.Enable = true;
					_meteorMaker.gameObject.SetActive(true);
                });
            }
			// Yes resets OujiStarRotator's object type, sets the star kind for the main menu and
			// loads it. The dialog text is looked up by key for the current language.
			if (_iStarPointSelected.name.Equals("Cube_earch"))
            {
                _uiDialogYesNo.eventYes.AddListener(delegate {
                    OujiStarRotator.ResetObjectType();
                    StartsMover.firstStarKind = StartsMover.STAR_KIND.EARCH;
                    SceneManager.LoadScene("UI_MainMenu");
                });
                _uiDialogYesNo.text_description.text = _gWork.localKingText.GetLocaliseText("UI_PRN_043", (int)_gWork.language);
            }

            if (_iStarPointSelected.name.Equals("Cube_kinoko"))
            {
                _uiDialogYesNo.eventYes.AddListener(delegate {
                    OujiStarRotator.ResetObjectType();
                    StartsMover.firstStarKind = StartsMover.STAR_KIND.KINOKO;
                    SceneManager.LoadScene("UI_MainMenu");
                });
                _uiDialogYesNo.text_description.text = _gWork.localKingText.GetLocaliseText("UI_PRN_042", (int)_gWork.language);
            }

			// Runs for every selection, including the two dialog cases, so the detail window opens
			// behind the dialog too.
			_meteorMaker.gameObject.SetActive(false);
            _uiStarSky.ShowWindow(_iStarPointSelected.name);
            _starSkyCursor.Enable = false;
            // Saved so that the idle check after the window closes compares against the position
            // held when it opened.
            _beforeCursorPos = _rect_cursor.localPosition;
            HideMeteorGuide();
            HideButtonMeteorGuide();
            _iStarPointSelected.Selected();
            ConstellationStarPoint star = _iStarPointSelected as ConstellationStarPoint;
            if (star != null)
            {
                star.EffectPlay(true);
            }
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 5);

            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
                _coroutine = null;
            }
			}
		}else{
			// クランプ（キーボード操作の時）
			Clamp();

			// カーソル動かして無かったら自動で回転
			if (!_starSkyCursor.IsMouseMode && !is_auto_ratation && _iStarPointSelected != null && !MyGame.InputController.Instance.Pad(0).IsAxis(MyGame.InputStatus.StickMap.StickLeft))
			{
				//回転してね
				_tran_tate.localRotation = Quaternion.Lerp(_tran_tate.localRotation, _auto_move_tate, 3 * Time.deltaTime);
				// 、ノースしたーは除く
				if (_iStarPointSelected.missionNo != DefineEnum.GAMEINFO_MIS.NORTH_STAR)
				{
					// With a star selected, the stick idle and mouse mode off, both transforms
					// ease toward the stored targets. Each frame closes 3*deltaTime of the
					// remaining gap, about 5% at 60 fps. For NORTH_STAR only _tran_tate eases.
					// _cursorOutOfRange is then zeroed, so manual rotation does nothing this
					// frame.
					_tran_yoko.localRotation = Quaternion.Lerp(_tran_yoko.localRotation, _auto_move_yoko, 3 * Time.deltaTime);
				}

				// カーソル動かさないとき、星の回転しない
				_cursorOutOfRange = Vector2.zero;
			}

			//クランプした値が0出ないとき
			if (_cursorOutOfRange.x != 0){
				//動くよ
				float yoko = 50 * -_cursorOutOfRange.x * Time.deltaTime;

				//回す処理
				var pos =_tran_tate.localRotation.eulerAngles;
				//回す倍率
				var muti= Mathf.Lerp(1 , 2.5f, pos.z / 52);
				// Spin per frame is 50*-x*deltaTime degrees, scaled by the tilt. At z=26, muti =
				// Lerp(1, 2.5, 0.5) = 1.75, so x=1 at deltaTime 0.02 turns -1.75 degrees. The
				// animator transform turns the unscaled yoko around its y axis.
				_tran_yoko.rotation *= Quaternion.Euler(0,0, yoko * muti);
				_animator_ouji.transform.rotation *= Quaternion.Euler(0, yoko, 0);
				_rect_cursor.gameObject.SetActive(true);
			}

			//クランプした値が0出ないとき
			if (_cursorOutOfRange.y != 0){
				// The tilt step is 0.5*y*deltaTime.
				float v = 0.5f * _cursorOutOfRange.y  * Time.deltaTime;
				_tran_tate.RotateAround(new Vector3(0,0,1), v);

				//回し過ぎた際の処理
				var localEulerAngles = _tran_tate.localRotation;
				var targetEulerAngles = localEulerAngles.eulerAngles;
				if (_cursorOutOfRange.y < 0){
					// eulerAngles.z reads from 0 to 360. Tilting below 0 reads near 360, which is
					// over 52, so it snaps to 0; tilting up past 52 snaps to 52. This keeps the
					// tilt within 0 to 52.
					if (_tran_tate.localRotation.eulerAngles.z > 52){
						targetEulerAngles.z = 0;
					}
				}else if (_cursorOutOfRange.y > 0){
					if (_tran_tate.localRotation.eulerAngles.z > 52){
						targetEulerAngles.z = 52;
					}
				}
				
				localEulerAngles.eulerAngles = targetEulerAngles;
				_tran_tate.localRotation = localEulerAngles;

				//回す処理
				_rect_cursor.gameObject.SetActive(true);
			}
			var now = _tran_tate.localRotation.eulerAngles;
			// For example, z=26 gives 0.447, which hides the ground. The 0.4 threshold is reached
			// at about z=23.25.
			_tateNow = Mathf.Lerp(0, 0.894674f, now.z / 52f);
			
			//ガイドの表示、非表示
			if (is_auto_ratation)
			{
				// 自動回転中はガイドを魔で
				if (_go_guide.activeSelf)
				{
					_go_guide.SetActive(false);
				}
			}
			else{
				if (!_go_guide.activeSelf)
				{
					_go_guide.SetActive(true);
				}
			}

			//縦の傾きに応じて地面を下げる
			if (_tateNow > 0.4f)
			{
				_image_ground.gameObject.SetActive(false);
			}
			else
			{
				_image_ground.gameObject.SetActive(true);
				// The ground drops by its own height plus the height of _rImage_ouji at rate 1. At
				// _tateNow=0.2237, rate = 0.559.
				float rate = Mathf.InverseLerp(0, 0.4f, _tateNow);
				var groundPos = _image_ground.rectTransform.localPosition;
				groundPos.y = _posYImageGround - Mathf.Lerp(0, _image_ground.rectTransform.sizeDelta.y + _rImage_ouji.rectTransform.sizeDelta.y, rate);
				_image_ground.rectTransform.localPosition = groundPos;
			}

			//マウスで操作してなくて、カーソルが止まったとき
			if (_beforeCursorPos.x == _rect_cursor.localPosition.x && _beforeCursorPos.y == _rect_cursor.localPosition.y
				&& !_input.IsSelectDown() && !is_auto_ratation && !isFirst)
			{
				//詳細画面開いてないとき
				if (!_uiStarSky.Showing() && !_go_guideMeteor.activeSelf && !_meteorMaker.IsMeteor)
				{
					// When the cursor is idle (same position, no Select, no auto rotation, not the
					// first frame), one RatationStarSky is started if none is running. The window,
					// the guide or a meteor stops it instead.
					if (_coroutine == null)
					{
						_coroutine = StartCoroutine(RatationStarSky());
					}
				}
				else
				{
					if (_coroutine != null)
					{
						StopCoroutine(_coroutine);
						_coroutine = null;
					}
				}
				
				// The early return skips the raycast, so the selection is not updated while the
				// cursor is idle.
				is_auto_ratation = false;
				return;
			}


			if (_input.IsSelectDown()){
				is_auto_ratation = false;
			}

			// Whenever the idle rotation did not run on the frame before, any pending idle
			// rotation is cancelled and the cursor is shown.
			if (!is_auto_ratation){
				_rect_cursor.gameObject.SetActive(true);
				if (_coroutine != null){
					StopCoroutine(_coroutine);
				}
				_coroutine = null;
			}

			// From here on, the idle branch above is allowed to fire.
			isFirst = false;


			// Uses the cursor's position as a screen point for _camera_normal.
			Ray ray = _camera_normal.ScreenPointToRay(_rect_cursor.position);
			Debug.DrawRay(ray.origin, ray.direction, Color.yellow, 5f);	
			// RaycastAll returns hits in no set order. The first hit tagged OujiStarObject decides
			// the selection, and other tags are skipped.
			var hits = Physics.RaycastAll(ray, Mathf.Infinity);
			if (hits.Length != 0){
				foreach (RaycastHit hit in hits)
				{
					//タグで見分ける
					if (!hit.collider.tag.Equals("OujiStarObject")) continue;
					// True when nothing was selected before this hit. The sound and the new
					// targets apply only when going from no selection to a star, not when moving
					// directly from one star to another.
					bool isNull = _iStarPointSelected == null;

					//星かどうかを判断する
					_iStarPointSelected = hit.transform.GetComponent<IStarPoint>();

					//なかったら抜ける
					if(_iStarPointSelected == null){
						// A tagged object without IStarPoint leaves nothing selected and ends the
						// scan.
						break;
					}

					//自動で押してない時
					if(!is_auto_ratation){
						//選択 + 光る
						_iStarPointSelected.Selected();
						if (isNull){
							SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, (int)DefineEnum.OJISE_COMMON.SE_CUR_OUJITOP, false);
						}
					}

					//未選択から選んだ時
					if(isNull){
						//回転させてね
						var auto_move_tate = _auto_move_tate;
						var auto_move_yoko = _auto_move_yoko;
						var move_tate = auto_move_tate.eulerAngles;
						var move_yoko = auto_move_yoko.eulerAngles;


						//ミッション対応表から回転させる
						if (missionPos.ContainsKey(_iStarPointSelected.missionNo)){
							move_tate.z = missionPos[_iStarPointSelected.missionNo].x;
							move_yoko.z = missionPos[_iStarPointSelected.missionNo].y;
						}else{
							//ミッション対応表にないのはオブジェクトから判定
							if (hit.transform.name.Equals("Cube_kinoko")){
								move_tate.z = 14.161f;
								move_yoko.z = 354.04f;
							}else if (hit.transform.name.Equals("Cube_earch")){
								move_tate.z = 22.88f;
								move_yoko.z = 114.77f;
							}
						}

						//確定
						auto_move_tate.eulerAngles = move_tate;
						auto_move_yoko.eulerAngles = move_yoko;							
						_auto_move_tate = auto_move_tate;
						_auto_move_yoko = auto_move_yoko;
					}

					break;
				}
			}else{
				// No hit at all clears the current selection.
				if (_iStarPointSelected != null){
					_iStarPointSelected.NotSelected();
				}
				_iStarPointSelected = null;

			}
			// Stored for the next frame's idle comparison.
			_beforeCursorPos = _rect_cursor.localPosition;
			is_auto_ratation = false;
		}
	}


	/// <summary>
	/// Opens the guide, stores the flag in GlobalWork and greys the guide-list button. Show and
	/// hide share fadeCoroutine, so a new fade stops the one already running.
	/// </summary>
	void ShowMeteorGuide()
	{
		_go_guideMeteor.SetActive(true);
		_gWork.visibleGuideMeteor = true;

		HideButtonMeteorGuide();

		if (fadeCoroutine != null)
			StopCoroutine(fadeCoroutine);

		fadeCoroutine = StartCoroutine(ieShowMeteorGuide());
	}

	Coroutine fadeCoroutine;

	/// <summary>
	/// time rises 8 per second, so the fade lasts about 1/8 s, around 8 frames at 60 fps. Lerp
	/// clamps, so overshooting 1 is harmless, and alpha ends at exactly 1.
	/// </summary>
	IEnumerator ieShowMeteorGuide()
	{
		var cg = _go_guideMeteor.GetComponent<CanvasGroup>();
		float time = 0;
		while (time < 1)
		{
			time += Time.deltaTime * 8;
			cg.alpha = Mathf.Lerp(0, 1, time);
			yield return null;
		}
		cg.alpha = 1;
		yield return null;
	}

	void HideMeteorGuide()
	{
		if (fadeCoroutine != null)
			StopCoroutine(fadeCoroutine);

		fadeCoroutine = StartCoroutine(ieHideMeteorGuide());
	}

	/// <summary>
	/// The guide stays active until this fade ends, so Update still sees it as open for about 1/8
	/// s. Alpha is set back to 1 before the guide is deactivated, and only then is the stored flag
	/// cleared.
	/// </summary>
	IEnumerator ieHideMeteorGuide()
	{
		ShowButtonMeteorGuide();

		var cg = _go_guideMeteor.GetComponent<CanvasGroup>();
		float time = 0;
		while (time < 1)
		{
			time += Time.deltaTime * 8;
			cg.alpha = Mathf.Lerp(1, 0, time);
			yield return null;
		}
		cg.alpha = 1;
		_go_guideMeteor.SetActive(false);
		_gWork.visibleGuideMeteor = false;
		yield return null;
	}


	/// <summary>
	/// White marks the guide-list button as usable again.
	/// </summary>
	void ShowButtonMeteorGuide()
	{
		_text_guideList.color = Color.white;
		_image_guideList.color = Color.white;
	}

	void HideButtonMeteorGuide()
	{
		_text_guideList.color = _color_disable;
		_image_guideList.color = _color_disable;
	}

	/// <summary>
	/// By default the moon variant runs. When all missions are cleared and the MOON_CURSOL switch
	/// is 0, the sky variant is used instead, with its own message key, tilt, king position and
	/// window position. The switch is then set to 1, so that variant plays only once.
	/// </summary>
	IEnumerator UpdateEndingMode()
	{
		SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, (int)DefineEnum.BGMKIND_GAME.STAR_HUE, true);

		bool valid_7 = false;
		string key = "@SEL_STAR_MOON";
		float rotatePower = 0.35f;
		Vector2 pos = new Vector2(701.04f, 79.5f);
		Vector2 tips_pos = new Vector2(176.64f, -280.63f);
		if (GlobalManager.IsAllClear(_gWork) && _gWork.siGame.u8SwMovie[(int)(DefineEnum.GAMEINFO_SWITCH.MOON_CURSOL)] == 0) 
		{
			valid_7 = true;
			key = "@SEL_STAR_SKY";
			rotatePower = 0.20f;
			pos = new Vector2(260.7f, 123.28f);
			tips_pos = new Vector2(550f, -285.15f);

			_gWork.siGame.u8SwMovie[(int)(DefineEnum.GAMEINFO_SWITCH.MOON_CURSOL)] = 1;
		}

		//少し回転させる
		_tran_tate.RotateAround(new Vector3(0,0,1), rotatePower);
		//白の雲、エールの画像の非表示
		_image_ground.gameObject.SetActive(false);
		//カーソルを隠す
		_rect_cursor.gameObject.SetActive(false);
		//カーソルガイドを隠す
		_go_guide.SetActive(false);
		//星座の処理を起動するためにversion1のカメラを停止
		_camera_normal.gameObject.SetActive(false);
		//星座のメタメタ（最後の英語の文字）描画準備のためにカメラ起動
		_camera_endingMode.gameObject.SetActive(true);

		_uiStarSky.gameObject.SetActive(false);

		// One frame passes after the camera swap before meteors are stopped and the moon is
		// selected.
		yield return null;
		
		//流星を止める
		_meteorMaker.gameObject.SetActive(false);
		//月UIの選択状態にする
		_moonStarPoint.Selected();
		

		// For the sky variant, the rotation runs endlessly beside the message. For the moon
		// variant, this waits until the rotation stops before the message starts.
		if (valid_7)
		{
			StartCoroutine(RatationStarSkyEnding(valid_7));
		}
		else
		{
			yield return StartCoroutine(RatationStarSkyEnding(valid_7));
		}

		// 終了処理
		var gManager = SingletonMonoBehaviour<GlobalManager>.Instance;
		var msgSystem = _gWork.objMessage.GetComponent<MsgSys>();
		var king = _gWork.objMessage.GetComponent<King>();
		// フェイドの設定
		gManager.gYm_FadeSetColor(0, 0, 0);
		king.gYm_KingSetMode(0);
		msgSystem.objFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);

		// メッセージシステムを画面リセット状態にして 終了メッセージ登録
		msgSystem.gYm_MessageForceEnd();
		// The message system is force-reset before the ending message is requested.
		msgSystem.gYm_MessageRequest(key);
		msgSystem.u8DelMsg = Define.ON;

		// 王様情報設定
		king.gYm_KingSetScale(5f);
		king.gYm_KingSetAlpha(0.0666666f);

		// メッセージシステムの表示位置設定
		msgSystem.sCreateCtrl_Posi();
		// 王様の表示位置設定
		king.gYm_KingSetPosi(pos.x, pos.y);
		// ウインドウの表示位置設定
		msgSystem.sSetWndPosi(tips_pos.x, tips_pos.y);
		// Polls each frame until the message job reports OFF.
		do
		{
			yield return null;
		} while (msgSystem.gYm_MessageCheckJob() != Define.OFF);

		// 王様情報修正
		king.gYm_KingSetAlpha(0f);
		king.gYm_KingAllKill();
		msgSystem.objFade.SetActive(true);
		msgSystem.objCanvas.SetActive(true);
		msgSystem.objCanvas2.SetActive(true);
		// The screen is made fully black before the ending scene loads. LoadScene completes on a
		// later frame, so the lines after it still run.
		msgSystem.objFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
		//終了
		SceneManager.LoadScene("Ending");
		king.gYm_KingInit();
		endingMode = false;
	}

	/// <summary>
	/// Spins -20 degrees per second. When canLoop is false, it stops once the local z lands between
	/// 113 and 114. A frame step over one degree (deltaTime above 0.05 s) can skip that window and
	/// add a full turn of 18 s.
	/// </summary>
	IEnumerator RatationStarSkyEnding(bool canLoop)
	{
		while (true)
		{
			yield return null;

			float yoko = -20 * Time.deltaTime;
			_tran_yoko.rotation *= Quaternion.Euler(0, 0, yoko);

			if (!canLoop)
			{
				var rot = _tran_yoko.localEulerAngles;
				if (113 <= rot.z && rot.z <= 114)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// After 10 idle seconds, hides the cursor and clears the selection. It then spins -10 degrees
	/// per second until the left stick moves, counter-rotating the animator transform, and sets
	/// is_auto_ratation on each loop.
	/// </summary>
	IEnumerator RatationStarSky(){
		yield return new WaitForSeconds(10);
		//カーソルを非表示
		_rect_cursor.gameObject.SetActive(false);
		//UIに触れてない時に押せる星のポイントのほぼ最後の星に触れてないように
		if (_iStarPointSelected != null)
		{
			_iStarPointSelected.NotSelected();
		}

		_iStarPointSelected = null;

		while(!MyGame.InputController.Instance.Pad(0).IsAxis(MyGame.InputStatus.StickMap.StickLeft)){
			is_auto_ratation = true;
			yield return null;
			//y軸回転
			float yoko = -10 * Time.deltaTime;
			_tran_yoko.rotation *= Quaternion.Euler(0, 0, yoko);
			_animator_ouji.transform.rotation *= Quaternion.Euler(0, -yoko, 0);
		}
	}

	/// <summary>
	/// クランプ処理
	/// </summary>
	void Clamp(){
		//詳細画面
		if (_uiStarSky.Showing() || _meteorMaker.IsMeteorPlay)
		{
			//流れないように
			_cursorOutOfRange = Vector2.zero;
		}
		else
		{
			// Outside the window and meteors, the cursor is enabled again each frame, and its raw
			// axis drives the rotation.
			_starSkyCursor.Enable = true;
			_cursorOutOfRange = _starSkyCursor.inputAxis;
		}
	}
}
