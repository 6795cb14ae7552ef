/*
 * Drives a mission-select globe: Update reads pad input, FixedUpdate rotates a sphere transform,
 * the character turns to face the held direction, and TriggerEnter/TriggerExit highlight the
 * mission object the character touches. After 15 seconds without input, a coroutine keeps spinning
 * the globe along the last direction. During that spin, touched objects are only remembered, not
 * selected. Confirming a selection runs StartSelectScene, which may show an eternal-version
 * dialog, then fades to black, spins the character and loads the Ending or Select scene.
 * _canSelectMission gates input and selection once a launch starts, and _noInput, _leftRight and
 * _upDown are shared by Update, FixedUpdate and the idle coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MyGame;
using PMod;
using PMod.Category;
using PMod.Overworld;
using PMod.Overworld.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using KeyMap = MyGame.InputStatus.KeyMap;
using StickMap = MyGame.InputStatus.StickMap;

public class EarchRotator : MonoBehaviour {

	[System.Serializable]
	class MissionDetail
	{
		//　開かれるミッション
		public List<DefineEnum.GAMEINFO_MIS> list_opening;
		//　開かれる条件ミッション
		public List<DefineEnum.GAMEINFO_MIS> list_terms;
	}

	List<MissionDetail> _list = new List<MissionDetail>();

	/// <summary>
	/// These singletons are fetched when the component is constructed, earlier than Start, where
	/// _gWork and _input are fetched.
	/// </summary>
	private EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
	private PModOverworld overworld = SingletonMonoBehaviour<PModOverworld>.Instance;
	private OverworldUIManager overworldUiManager = SingletonMonoBehaviour<OverworldUIManager>.Instance;
	[SerializeField] Transform _tranSphere;
	[SerializeField] Transform _tran_character;
	/// <summary>
	/// Degrees per second of sphere rotation at full stick; FixedUpdate scales it by the stick
	/// value and Time.deltaTime, and by 0.2 while idle, so full stick with a 0.02 s step turns 2.8
	/// degrees.
	/// </summary>
	[System.NonSerialized] public float _speed = 140f;
	[SerializeField] UICommon _uiCommon;
	/// <summary>
	/// Indexed by mission enum value; SetupEarchObjects casts each index of _go_missionClear to
	/// GAMEINFO_MIS.
	/// </summary>
	[SerializeField] GameObject[] _go_mission, _go_missionClear;
	[SerializeField] GameObject _go_endingModel, _go_endingCollision;
	[SerializeField] GameObject _go_spriteMoon;
	[SerializeField] Animator _animator_ouji;
	[SerializeField] Fade2D _fade2D;
	[SerializeField] SpriteRenderer _spriteRenderer_eternal4;
	[SerializeField] SpriteRenderer _spriteRenderer_eternal8;
	[SerializeField] SpriteRenderer _spriteRenderer_eternalMoon;
	[SerializeField] GoToMoonAnimator _goToMoonAnimator;
	[SerializeField] ParticleSystem _particleSystem;

	GlobalWork _gWork;

	void Awake()
	{
		_particleSystem.gameObject.SetActive(false);
	}

	/// <summary>
	/// Starts true and goes false once a launch begins; only the EXIT path of the eternal dialog
	/// sets it back to true.
	/// </summary>
	bool _canSelectMission = true;
	/// <summary>
	/// True while no direction is held; it starts true so the idle coroutine from OnEnable counts
	/// toward auto-move.
	/// </summary>
	bool _noInput = true;

	/// <summary>
	/// Stick values in -1..1 read by FixedUpdate; Update zeroes them every frame, and the idle
	/// coroutine refills them after Update from _beforeInput.
	/// </summary>
	float _leftRight;
	float _upDown;
	/// <summary>
	/// While true, TriggerEnter only remembers the touched object instead of selecting it.
	/// </summary>
	bool _autoMove;
	/// <summary>
	/// When true, Update skips movement input and FixedUpdate stops rotating; GoMoon exposes it.
	/// </summary>
	bool _go_moon;
	/// <summary>
	/// Set by SetRotaion so the next OnEnable keeps the direction chosen there instead of resetting
	/// it.
	/// </summary>
	bool _setedOujiRotaion;
	bool _processMessage;

	InputController _input;
	/// <summary>
	/// Last non-zero direction (x = leftRight, y = upDown), replayed by the idle auto-move.
	/// </summary>
	Vector2 _beforeInput;

	/// <summary>
	/// Hides mission meshes and shows the moon sprite, then enables clear markers from the keys of
	/// the relevant-mission dictionary (values unused); a null dictionary would throw.
	/// </summary>
	public void SetupEarchObjects()
	{
		foreach( GameObject go in _go_mission ){
			if( go != null ) go.GetComponent< MeshRenderer >().enabled = false;
		}
		_go_spriteMoon.SetActive( true );

		Dictionary< DefineEnum.GAMEINFO_MIS, bool > dic = CategoryHelper.GetMissionsRelevantToActiveGroups();
		for( int i = 0; i < _go_missionClear.Length; i++ ){
			GameObject go = _go_missionClear[ i ];
			if( go == null ) continue;

			// Example: _go_missionClear[3] gets its renderer and collider only if key
			// (GAMEINFO_MIS)3 is present.
			bool find = dic.ContainsKey( ( DefineEnum.GAMEINFO_MIS )i );
			go.GetComponent< MeshRenderer >().enabled = find;
			go.GetComponent< Collider >().enabled = find;
		}

		bool isEnding = dic.ContainsKey( DefineEnum.GAMEINFO_MIS.ENDING );
		_go_endingCollision.SetActive( isEnding );
		_go_endingModel.SetActive( isEnding );

		_spriteRenderer_eternal4.gameObject.SetActive( dic.ContainsKey( DefineEnum.GAMEINFO_MIS.ETERNAL1 ) );
		_spriteRenderer_eternal8.gameObject.SetActive( dic.ContainsKey( DefineEnum.GAMEINFO_MIS.ETERNAL2 ) );
		_spriteRenderer_eternalMoon.gameObject.SetActive( dic.ContainsKey( DefineEnum.GAMEINFO_MIS.ETERNAL3 ) );
	}

	public bool GoMoon{ get{ return _go_moon; } }

	/// <summary>
	/// Swaps in the cousin's animator when it exists, so later animation calls drive that model.
	/// </summary>
	public void Start()
	{
		_gWork = SingletonMonoBehaviour< GlobalWork >.Instance;
		_input = SingletonMonoBehaviour< InputController >.Instance;
		if (overworld.displayCousin) {
			overworld.ReplaceEarthPrinceWithCousin();
			if (overworld.outerCousin) {
				_animator_ouji = overworld.outerCousin.GetComponent<Animator>();
			}
		}
		_goToMoonAnimator.gameObject.SetActive( false );
		if( _animator_ouji.gameObject.activeSelf ){
			_animator_ouji.Play( "peter_pan" );
			_animator_ouji.speed = 0.1f;
		}

		SetupEarchObjects();
	}

	/// <summary>
	/// Restarts the idle timer on every enable; a pending SetRotaion direction is kept once and its
	/// flag consumed, otherwise the direction resets to (0, 1).
	/// </summary>
	void OnEnable()
	{
		_uiCommon.EarchMode();
		_animator_ouji.Play( "peter_pan" );
		_go_spriteMoon.SetActive( false );

		if( _gWork.siMission[ 10 ].u16ClearCount > 0 ){
			_go_spriteMoon.SetActive( true );
		}

		_noInput = true;
		StartCoroutine( NoInputRotation() );
		_goToMoonAnimator.gameObject.SetActive( false );
		if( _setedOujiRotaion ){
			_setedOujiRotaion = false;
		}else{
			_beforeInput.x = 0f;
			_beforeInput.y = 1f;
		}
	}

	void OnDisable()
	{
		// Passing null clears any highlight while skipping overworld.ExitEarchObject, which
		// TriggerExit calls only for a non-null object.
		TriggerExit( null );
		if( _go_spriteMoon != null ) {
			_go_spriteMoon.SetActive( false );

			if( 0 < _gWork.siMission[ 10 ].u16ClearCount ){
				_go_spriteMoon.SetActive( true );
			}
		}
	}

	private ImportPbManager importPbManager = SingletonMonoBehaviour<ImportPbManager>.Instance;
	private EarthMovementTimer earthMovementTimer = SingletonMonoBehaviour<EarthMovementTimer>.Instance;
	
	/// <summary>
	/// The order of checks matters: an active PB import consumes the frame, X relaunches the last
	/// played mission only if it is in the active category (otherwise a brake sound), and Y
	/// category cycling also works while the eternal dialog is shown.
	/// </summary>
	void Update()
	{
		Vector2 triangle;
				
		if (earthMovementTimer.IsFlyingBeforeTimer()) {
			earthMovementTimer.EndFlyingWait();
		}
		if (_canSelectMission && importPbManager.UpdatePbImport(_input)) return;
		
		if (_input.Pad(0).IsDown(KeyMap.X) && _canSelectMission) {
			if (!CategoryHelper.IsMissionInCategory(overworld.ActiveCategoryTag(), _gWork.playMission)) {
				PModAudio.PlaySFX(SOUND.GAME_BRAKE, 1f, 1f);
			} else {
				_canSelectMission = false;
				StartCoroutine (StartSelectScene (true));
			}
		}
		
		bool useUi = _canSelectMission || _uiCommon.DisplayingEternalDialog();
		
		if (_input.Pad(0).IsDown(KeyMap.Y) & useUi) {
			overworld.AdvanceActiveCategory();
			SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 11, false);
		}

		triangle = _input.Pad(0).GetAxis(StickMap.StickRight);
		// Dead zone of 0.3 on the right stick before list scrolling.
		if (Math.Abs(triangle.y) > 0.3f) {
			overworldUiManager.RightStickScroll(triangle.y);
		}
		if (_input.Pad(0).IsDown(KeyMap.R3)) {
			overworldUiManager.AdvanceListIndex();
		}
		
		// Returning here skips the zeroing below, so _leftRight and _upDown keep their previous
		// values while the dialog is up or time is paused.
		if (_uiCommon.DisplayingEternalDialog() ||
			_go_moon ||
			Time.timeScale == 0f) return;

		_leftRight = _upDown = 0f;

		if (!_canSelectMission || _go_moon) return;

		triangle = _input.Pad(0).GetAxis(StickMap.StickLeft);
		// A push gives full magnitude 1, replaced by the analog value of the same sign; stick x =
		// 0.5 gives 0.5, a d-pad press alone gives 1. Left is checked after right and up after
		// down, so those win when both are held.
		if (_input.Pad(0).IsPush(KeyMap.StickLeftRight) || _input.Pad(0).IsPush(KeyMap.Right)) {
			_leftRight = 1f;
			if (triangle.x > 0) _leftRight = triangle.x;
		}
		if (_input.Pad(0).IsPush(KeyMap.StickLeftLeft) || _input.Pad(0).IsPush(KeyMap.Left)) {
			_leftRight = -1f;
			if (triangle.x < 0) _leftRight = triangle.x;
		}
		if (_input.Pad(0).IsPush(KeyMap.StickLeftDown) || _input.Pad(0).IsPush(KeyMap.Down)) {
			_upDown = -1f;
			if (triangle.y < 0) _upDown = triangle.y;
		}
		if (_input.Pad(0).IsPush(KeyMap.StickLeftUp) || _input.Pad(0).IsPush(KeyMap.Up)) {
			_upDown = 1f;
			if (triangle.y > 0) _upDown = triangle.y;
		}

		if (_leftRight != 0f || _upDown != 0f) {
			// Faces the character along the input in local space: up maps to forward, right to
			// right.
			_tran_character.localRotation = Quaternion.LookRotation (Vector3.forward * _upDown + Vector3.right * _leftRight);
			_beforeInput.x = _leftRight;
			_beforeInput.y = _upDown;
			_noInput = false;
			_animator_ouji.speed = 0.7f;
		} else {
			_animator_ouji.speed = 0.1f;
			if (_noInput) {
				_animator_ouji.speed = 0.35f;

			}
			if (!_noInput) {
				StartCoroutine (NoInputRotation ());
			}
			_noInput = true;
		}

		// While the movement timer runs, selecting ends the timer for that mission instead of
		// launching it.
		if (_input.IsSelectDown (0, true) && _selectEarchObject != null && _canSelectMission) {
            if (earthMovementTimer.IsRunning())
			{
				earthMovementTimer.EndTimer(_selectEarchObject.missionNo);
            }else {
				_canSelectMission = false;
				StartCoroutine(StartSelectScene());
			};
		}
	}

	/// <summary>
	/// right = true stores (-1, 0) and faces Vector3.left; right = false stores (1, 0) and faces
	/// Vector3.right.
	/// </summary>
	public void SetRotaion( bool right )
	{
		_setedOujiRotaion = true;

		float mul = -1;
		if( right ) mul = 1;
		_beforeInput.x = -1 * mul;
		_beforeInput.y = 0;
		_tran_character.localRotation = Quaternion.LookRotation (Vector3.left * mul);
	}

	/// <summary>
	/// Counts up to 15 one-second ticks and stops early if input returns. After that it sets
	/// _autoMove and replays _beforeInput each frame, so FixedUpdate spins the globe at reduced
	/// speed. Every exit clears _autoMove before TriggerEnter, so the remembered object becomes a
	/// real selection; TriggerEnter ignores null.
	/// </summary>
	IEnumerator NoInputRotation()
	{
		int sec = 0;
		while (sec < 15) {
			yield return new WaitForSeconds (1f);

			if (!_noInput) {
				_autoMove = false;
				TriggerEnter (_autoMoveSelectEarchObject);
				yield break;
			}
			sec ++;
		}
		_autoMove = true;

		// Resuming after Update each frame, these writes survive Update's zeroing and reach
		// FixedUpdate.
		while (_noInput) {
			yield return null;
			if (_go_moon) {
				_autoMove = false;
				TriggerEnter (_autoMoveSelectEarchObject);
				yield break;
			}

			if( _uiCommon.DisplayingEternalDialog() ||
				_processMessage ){
				_autoMove = false;
				TriggerEnter (_autoMoveSelectEarchObject);
				yield break;
			}

			if( !_noInput ){
				_autoMove = false;
				TriggerEnter (_autoMoveSelectEarchObject);
				yield break;
			}else{
				_leftRight = _beforeInput.x;
				_upDown = _beforeInput.y;
			}
		}
		_autoMove = false;
		TriggerEnter (_autoMoveSelectEarchObject);
	}

	/// <summary>
	/// A relaunch of the last played mission skips the dialog. Otherwise the dialog appears only
	/// when an eternal version exists and is relevant to the active groups.
	/// </summary>
	IEnumerator StartSelectScene( bool lastPlayedStage = false )
    {
        var missionNo = lastPlayedStage ? _gWork.playMission : _selectEarchObject.missionNo;
        var eternalMission = PModUtil.EternalVersion(missionNo);
        var useEternalDialog = eternalMission != null && CategoryHelper.GetMissionsRelevantToActiveGroups()
                                   .ContainsKey((DefineEnum.GAMEINFO_MIS)eternalMission);

        // Update returns before its own zeroing while the dialog is shown, so this is what stops
        // the globe.
        _leftRight = 0;
        _upDown = 0;

        if (!lastPlayedStage && useEternalDialog)
        {
            _uiCommon.selectedMission = missionNo;
            _processMessage = false;
            _uiCommon.DisplayEternalDialog();
            
            UICommon.ETERNAL_DIALOG_STATE updateState;
            // Polls the dialog once per frame until it leaves WAIT; ETERNAL swaps in the eternal
            // mission, EXIT restores selection and the idle timer, and any other state keeps the
            // original mission.
            do
            {
                yield return null;
                updateState = _uiCommon.UpdateEternalDialog();
            } while (updateState == UICommon.ETERNAL_DIALOG_STATE.WAIT);
            
            _uiCommon.HideEternalDialog();

            if (updateState == UICommon.ETERNAL_DIALOG_STATE.ETERNAL)
            {
                missionNo = (DefineEnum.GAMEINFO_MIS)eternalMission;
            }

            if (updateState == UICommon.ETERNAL_DIALOG_STATE.EXIT)
            {
                _noInput = true;
                StartCoroutine(NoInputRotation());
                _canSelectMission = true;
                yield break;
            }
        }

        overworld.ConfirmMission(missionNo);
        
        SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 10, false);
        
        // Fades from transparent to opaque black while RotarionOuji spins the character at the
        // same time.
        Fade2D fade = _fade2D;
        Color color = Color.black;
        _fade2D.startColor = new Color(color.r, color.g, color.b, 0);
        _fade2D.endColor = new Color(color.r, color.g, color.b, 1f);
        _fade2D.speed = 30f;
        _fade2D.Reset();
        _fade2D.gameObject.SetActive(true);
        StartCoroutine( RotarionOuji() );
        
        // Ending replaces the loaded scenes; any other mission loads Select additively, waits a
        // frame, sets playMission before LoadMissionData, then makes Select active and unloads
        // UI_MainMenu.
        if( missionNo == DefineEnum.GAMEINFO_MIS.ENDING ){
            EndingController.skipMovieMode = true;
            SceneManager.LoadScene( "Ending" );
        }else{
            AsyncOperation asyncOperation = SceneManager.LoadSceneAsync( "Select", LoadSceneMode.Additive );
            yield return asyncOperation;

			Scene select = SceneManager.GetSceneByName( "Select" );
			yield return null;

			_gWork.playMission = missionNo;
			_gWork.LoadMissionData();
			
			// Needs an object named "Select" carrying SelectManager in the loaded scenes,
			// otherwise this throws.
			SelectManager mgr = GameObject.Find( "Select" ).GetComponent< SelectManager >();
			mgr.gTj_InitLecture();

			yield return new WaitForSeconds( 0.1f );
			
			SceneManager.SetActiveScene( select );
			GameObject cameraGo = GameObject.Find( "DebugMenuCamera" );
			if( cameraGo != null ) cameraGo.SetActive( false );
			SceneManager.UnloadSceneAsync( "UI_MainMenu" );
		}
	}

	/// <summary>
	/// Rotates the character for 100 frames around the sphere's centre about its own left axis at
	/// 200 degrees per second; at 60 fps that is about 333 degrees.
	/// </summary>
	IEnumerator RotarionOuji()
	{
		_particleSystem.gameObject.SetActive( true );
		for( int i = 0; i < 100; i++ ){
			Vector3 vec = _tran_character.transform.TransformDirection( Vector3.left );
			_tran_character.transform.RotateAround( _tranSphere.position, vec, 200f * Time.deltaTime );
			yield return null;
		}
	}

	/// <summary>
	/// Premultiplying applies the turns about world X and Y rather than the sphere's own axes; idle
	/// speed is 140 × 0.2 = 28 degrees per second.
	/// </summary>
	void FixedUpdate()
	{
		float speed = _speed;
		if (_noInput) {
			speed *= 0.2f;
		}

		if (!_go_moon) {
			if (_upDown != 0f) {
				Quaternion q = Quaternion.AngleAxis (_upDown * speed * Time.deltaTime, new Vector3 (1f, 0, 0));
				Quaternion nq = q * _tranSphere.rotation;
				_tranSphere.rotation = nq;
			}

			if (_leftRight != 0f) {
				Quaternion q = Quaternion.AngleAxis (_leftRight * speed * Time.deltaTime, new Vector3 (0, 1f, 0));
				Quaternion nq = q * _tranSphere.rotation;
				_tranSphere.rotation = nq;
			}
		}
	}

	/// <summary>
	/// funcGet gives a base icon scale by mission number range (zero for numbers outside them). act
	/// picks the icon object: the first child for MTM, or go_notClear when it is visible. During
	/// auto-move the object is only remembered. Otherwise the overworld is notified and the
	/// highlight is applied: eternal billboard, a frozen animator pose, or enlarging; mission 3
	/// without an animator gets 0.333141 + 0.2 = 0.533141 per axis.
	/// </summary>
	public void TriggerEnter( EarchObject eObject )
	{
        if( eObject == null ) return;

        Func< Vector3 > funcGet = () => {
            Vector3 vec = Vector3.zero;
            if ((int)eObject.missionNo >= 1 && (int)eObject.missionNo <= 9) {
                vec = new Vector3(0.333141f, 0.333141f, 0.333141f);
            }
            if (eObject.missionNo == DefineEnum.GAMEINFO_MIS.MTM) {
                vec = Vector3.one;
            }
            if ((int)eObject.missionNo >= 11 && (int)eObject.missionNo <= 21) {
                vec = new Vector3(0.2844343f, 0.2844343f, 0.2844343f);
            }
            if (eObject.missionNo == DefineEnum.GAMEINFO_MIS.ENDING) {
                vec = new Vector3(0.333141f, 0.333141f, 0.333141f);
            }
            return vec;
        };
        Vector3 addScale = new Vector3(0.2f, 0.2f, 0.2f);

        Action act = () => {
            _go_missionIcon = eObject.gameObject;
            if (eObject.missionNo == DefineEnum.GAMEINFO_MIS.MTM) {
                _go_missionIcon = _go_missionIcon.transform.GetChild(0).gameObject;
                addScale = new Vector3(0.4f, 0.4f, 0.4f);
            }

            if (eObject.go_notClear != null && eObject.go_notClear.GetComponent<MeshRenderer>().enabled) {
                _go_missionIcon = eObject.go_notClear;
            }

            _origineScale = funcGet();
        };
 
        if (_autoMove) {
			_autoMoveSelectEarchObject = eObject;
            act();
            return;
        }
       
		if (!_canSelectMission) return;
		
		overworld.EnterEarchObject(eObject);
		overworld.HoverMission(eObject.missionNo);

		// This must run before act() overwrites _go_missionIcon, because it shrinks the previous
		// icon back to its stored base scale.
		if (_selectEarchObject != null && !_selectEarchObject.Equals(eObject) && _go_missionIcon != null) {
			_go_missionIcon.transform.localScale = _origineScale;
		}
		_selectEarchObject = eObject;

		act();

		_uiCommon.EnableContent (eObject);

        if (GlobalManager.IsEternal(_gWork, eObject.missionNo))
        {
            EternalBillboarder eternal = null;

            // Only MAS4, MAS8 and MTM have a billboard here.
            if (eObject.missionNo == DefineEnum.GAMEINFO_MIS.MAS4)
            {
                eternal = _spriteRenderer_eternal4.GetComponent<EternalBillboarder>();
            }
            if (eObject.missionNo == DefineEnum.GAMEINFO_MIS.MAS8)
            {
                eternal = _spriteRenderer_eternal8.GetComponent<EternalBillboarder>();
            }
            if (eObject.missionNo == DefineEnum.GAMEINFO_MIS.MTM)
            {
                eternal = _spriteRenderer_eternalMoon.GetComponent<EternalBillboarder>();
            }

            eternal.Selecting();
        }
        else
        {
            Vector3 vec = funcGet();
            
            if (eObject.missionNo == DefineEnum.GAMEINFO_MIS.ENDING) {
                Animator animator = _selectEarchObject.go_notClear.GetComponent<Animator>();
                animator.Play("earth_icon_ed", 0, 0.5f);
                animator.speed = 0;
            } else {
                Animator animator = _go_missionIcon.GetComponent<Animator>();
                if (animator != null) {
                    animator.Play("clip_earth_icon", 0, 0);
                    animator.speed = 0;
                } else {
                    _go_missionIcon.transform.localScale = vec + addScale;
                }
            }
        }
	}

	/// <summary>
	/// Does nothing once a launch has started. It undoes whatever is selected, not necessarily
	/// eObject, and an auto-move candidate counts as selected so its highlight is also removed.
	/// </summary>
	public void TriggerExit( EarchObject eObject )
	{
		if (!_canSelectMission) return;
		if (_selectEarchObject == null && _autoMoveSelectEarchObject != null) {
			_selectEarchObject = _autoMoveSelectEarchObject;
		}
		_autoMoveSelectEarchObject = null;
		if( _selectEarchObject == null ) return;
		if (eObject != null) {
			overworld.ExitEarchObject(eObject);
		}

		_uiCommon.DisableContent ();

		if (GlobalManager.IsEternal(_gWork, _selectEarchObject.missionNo))
		{
			EternalBillboarder eternal = null;
		    
			if (_selectEarchObject.missionNo == DefineEnum.GAMEINFO_MIS.MAS4)
			{
                eternal = _spriteRenderer_eternal4.GetComponent<EternalBillboarder>();
			}
			if (_selectEarchObject.missionNo == DefineEnum.GAMEINFO_MIS.MAS8)
			{
				eternal = _spriteRenderer_eternal8.GetComponent<EternalBillboarder>();
			}
			if (_selectEarchObject.missionNo == DefineEnum.GAMEINFO_MIS.MTM)
			{
				eternal = _spriteRenderer_eternalMoon.GetComponent<EternalBillboarder>();
			}
            
			eternal.Unselected();
			
			_selectEarchObject = null;

		} else {
			if (_selectEarchObject.missionNo == DefineEnum.GAMEINFO_MIS.ENDING) {
				Animator animator = _selectEarchObject.go_notClear.GetComponent<Animator>();
				animator.speed = 1;
				_selectEarchObject = null;
			} else {
				// Picks the same icon object as act in TriggerEnter, so the stored base scale goes
				// back onto the object that was enlarged.
				GameObject go = _selectEarchObject.gameObject;
				if (_selectEarchObject.missionNo == DefineEnum.GAMEINFO_MIS.MTM) {
					go = go.transform.GetChild(0).gameObject;
				}
				if (_selectEarchObject.go_notClear != null && _selectEarchObject.go_notClear.GetComponent<MeshRenderer>().enabled) {
					go = _selectEarchObject.go_notClear;
					Animator animator = go.GetComponent<Animator>();
					if (animator != null) {
						animator.speed = 1;
					}
				}

				go.transform.localScale = _origineScale;
				_selectEarchObject = null;
			}
		}
	}

	/// <summary>
	/// Currently highlighted object, or null when none.
	/// </summary>
	public EarchObject _selectEarchObject;
	/// <summary>
	/// Base scale from the last object passed through act, used to undo its enlargement.
	/// </summary>
	Vector3 _origineScale;
	GameObject _go_missionIcon;
	/// <summary>
	/// Object touched during idle auto-move, promoted to a selection when the idle ends.
	/// </summary>
	EarchObject _autoMoveSelectEarchObject;

	/// <summary>
	/// True once a launch has begun, i.e. while _canSelectMission is false.
	/// </summary>
	public bool SelectedMission()
	{
		return (!_canSelectMission ? true : false);
	}
}
