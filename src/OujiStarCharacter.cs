/*
 * Runs the hub-planet menu, where a walking character selects an object by touching it. Trigger
 * callbacks record the touched OujiStarObject, dim the scenery, brighten and spotlight the chosen
 * object and show its title. Update then reads the confirm button and acts on the object's type:
 * it opens a panel, loads a scene additively or replaces the whole scene. Start first loads the
 * "UI_OujiStar" scene additively, takes its UI components from root objects found by name, and on
 * a first play runs a scripted message before handing over control. DisableMainMenu and
 * EnableMainMenu freeze and restore movement, animations and planet rotation around each panel or
 * overlay, while _is_scene_option and _is_scene_gameend block input and new selections during
 * overlay scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using MyGame;
using PMod.Overworld;


public class OujiStarCharacter : MonoBehaviour
{
	/// <summary>
	/// Deactivated while a menu or overlay is open; records the type of the object confirmed for
	/// HOME, TREE and STAR, and its auto-move state blocks selection in OnTriggerStay.
	/// </summary>
	[SerializeField]
	private OujiStarRotator _oujiStarRotator = null;

	[SerializeField]
	private StartsMover _starMover = null;

	[SerializeField]
	private RenderTexture _rTexture = null;

	/// <summary>
	/// Roots recolored by ChangeMaterial, ClearMaterial and SetAllDisableColor; roots whose names
	/// start with "star" also go through the ChangeColor coroutine.
	/// </summary>
	[SerializeField]
	private GameObject[] _go_oujiStarObjects = null;

	/// <summary>
	/// ClearStopLight deactivates every entry; ChangeStopLight then switches on the game object of
	/// one _mr_ renderer.
	/// </summary>
	[SerializeField]
	private GameObject[] _go_oujiStarLight = null;

	[SerializeField]
	private GameObject _go_chikuonki = null;

	[SerializeField]
	private GameObject _go_present = null;

	[SerializeField]
	private GameObject _go_tree = null;

	[SerializeField]
	private GameObject _go_home_save = null;

	[SerializeField]
	private GameObject _go_star = null;

	[SerializeField]
	private GameObject _go_bird = null;

	[SerializeField]
	private GameObject _go_oujiStar = null;

	[SerializeField]
	private GameObject _go_hana = null;

	/// <summary>
	/// Only the game objects of these renderers are used, each switched on by ChangeStopLight for
	/// its object type.
	/// </summary>
	[SerializeField]
	private MeshRenderer _mr_chikuonki = null;

	[SerializeField]
	private MeshRenderer _mr_present = null;

	[SerializeField]
	private MeshRenderer _mr_tree = null;

	[SerializeField]
	private MeshRenderer _mr_home_save = null;

	[SerializeField]
	private MeshRenderer _mr_star = null;

	[SerializeField]
	private MeshRenderer _mr_bird = null;

	[SerializeField, Header("王子星の建物が明るいときの色")]
	private Color _color_enable;

	[SerializeField, Header("王子星の建物が暗いときの色")]
	private Color _color_diable;

	[SerializeField, Header("王子星の明るいときの色")]
	private Color _color_enableOujiStar;

	[SerializeField, Header("王子星の暗いときの色")]
	private Color _color_disableOujiStar;


	/// <summary>
	/// Used by SetAllDisableColor to dim everything when a menu opens while an object is selected.
	/// </summary>
	[SerializeField]
	private Color _color_disableAll;

	[SerializeField]
	private Animator _animator_ouji = null;

	private UIMonoCamera _uiMonoCamera = null;
    /// <summary>
    /// Read once when the component is created, not in Start; the STAR branch of Update writes
    /// startingPlanet to it.
    /// </summary>
    private PModOverworld overworld = SingletonMonoBehaviour<PModOverworld>.Instance;
	/// <summary>
	/// Null whenever the character is not inside an object trigger; Update ignores confirm input
	/// until it is set.
	/// </summary>
	private OujiStarObject _selectObject = null;
	private InputController _input = null;
	private UIInputController _uiInput = null;
	private UIOujiStar _uiOujiStar = null;
	private UIOujiStarSound _uiOujiStarSound = null;
	private UIOujiStarSave _uiOujiStarSave = null;
	private UIOujiStarPresent _uiOujiStarPresent = null;

	/// <summary>
	/// IsEndInit reports true only after both flags are true.
	/// </summary>
	private bool _isEndInitialization = false;
	private bool _isEndFirstOujistarProcess = false;

	/// <summary>
	/// Set only by SetAllDisableColor and reset by ChangeMaterial and ClearMaterial, so it says
	/// whether the full dim is the current look.
	/// </summary>
	private bool _materialColorDisableAll = false;

	[SerializeField]
	private Animator _animator_present = null;

	[SerializeField]
	private Animator _animator_star = null;

	[SerializeField]
	private Animator _animator_bird = null;

	[SerializeField]
	private PlanetRotator[] _planetRotator = null;

	[SerializeField]
	private OujiStarTexAnimator _oujiStarTexAnimator = null;

	/// <summary>
	/// Selected directly during initialization when _touchedHome was set, instead of waiting for a
	/// trigger.
	/// </summary>
	[SerializeField]
	private OujiStarObject _saveOujiStarObject = null;

	/// <summary>
	/// Static, so it outlives this instance; SetUIOujiStar consumes it and clears it again, so it
	/// takes effect on one initialization only.
	/// </summary>
	private static bool _touchedHome = false;

	public void SetTouchedHome()
	{
		_touchedHome = true;
	}

	/// <summary>
	/// While either flag is true, Update, ShowGameEnd and OnTriggerStay do nothing.
	/// </summary>
	private bool _is_scene_option = false;
	private bool _is_scene_gameend = false;


	/// <summary>
	/// The input wrapper is built before SetUIOujiStar because EnableMainMenu and Update use it.
	/// DisableMainMenu must wait for SetUIOujiStar, since it uses _uiMonoCamera and _uiOujiStar
	/// found there.
	/// </summary>
	private System.Collections.IEnumerator Start()
	{
		_isEndInitialization = false;
		_isEndFirstOujistarProcess = false;

		_input = InputController.Instance;
		_uiInput = new UIInputController( _input );

		ClearStopLight();

		// 初回の設定
		yield return StartCoroutine( SetUIOujiStar() );

		// 初回操作チュートリアル

		{
			// ※ メニュー中は動く処理を止める
			DisableMainMenu();

			// The tutorial runs only while firstOujiStar is 0 and sets it to 1 afterwards, so it
			// plays once for as long as that value stays set.
			GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

			// 初回プレイ以前
			if( gWork.siGame.firstOujiStar == 0 )
			{
				GlobalManager gMan = SingletonMonoBehaviour<GlobalManager>.Instance;

				// ※ メッセージウインドウを初期化
				gWork.InitObjMessage();

				MsgSys objMsgSys = gWork.objMessage.GetComponent<MsgSys>();
				King objKing = gWork.objMessage.GetComponent<King>();

				// ※ フェードカラー
				gMan.gYm_FadeSetColor( 0, 0, 0 );

				objKing.gYm_KingBackSetScale( 1.0f );
				objKing.gYm_KingBackSetIntensity( 1.0f );

				// ※ フェードカラー
				objMsgSys.objFade.GetComponent<Image>().color = new Color( 0, 0, 0, 0 );

				objMsgSys.gYm_MessageForceEnd();

				// ※「はじめて めもたんを つかうのかい?」
				objMsgSys.gYm_MessageRequest( "@SEL_HAJIMETE" );
				objMsgSys.u8DelMsg = Define.ON;

				objKing.gYm_KingSetPosiMouth( 1 );
				objKing.gYm_KingBackSetPosiMouth( 1 );

				objMsgSys.sSetWndPosi( objMsgSys._BASE_X, objMsgSys._BASE_Y );

				_animator_ouji.gameObject.SetActive( true );

				// Blocks the coroutine each frame until the message job reports it is no longer
				// ON, then waits for the save and load explanation to finish.
				while( objMsgSys.gYm_MessageCheckJob() == Define.ON )
				{
					yield return null;
				}

				yield return StartCoroutine( _uiOujiStar.SaveLoadDescription() );


				// フラグ建て
				gWork.siGame.firstOujiStar = 1;

				gMan = null;
				objMsgSys = null;
				objKing = null;
			}

			// ※ メインメニューへ戻す
			if( SceneManager.GetActiveScene().name.StartsWith( "UI_MainMenu" ) == false )
			{
				// ※「Start」シーンへメインメニュー情報を巻き戻す
				Scene mainScene = SceneManager.GetSceneByName( "UI_MainMenu" );
				SceneManager.SetActiveScene( mainScene );
			}
		}

		EnableMainMenu();

		// IsEndInit becomes true only here, after the tutorial check, even when SetUIOujiStar
		// finished earlier.
		_isEndFirstOujistarProcess = true;

		yield break;
	}

	/// <summary>
	/// When the lookup for "UI_OujiStar" already yields a named scene, no second copy is loaded:
	/// the existing UI only shows its guide again and initialization is marked done.
	/// </summary>
	public System.Collections.IEnumerator SetUIOujiStar()
	{
		// 2回以上は呼ばない
		if( SceneManager.GetSceneByName( "UI_OujiStar" ).name != null )
		{
			_isEndInitialization = true;

			_uiOujiStar.SetActiveGuide( true );

			yield break;
		}

		// ※ 王子星シーンを追加ロード
		yield return SceneManager.LoadSceneAsync( "UI_OujiStar", LoadSceneMode.Additive );

		// ※ ロードしてきたシーンを持ってくる
		Scene oujiScene = SceneManager.GetSceneByName( "UI_OujiStar" );

		// Waits one more frame after the load before reading the scene's root objects.
		yield return null;

		// ※ ロードしてきたシーンのオブジェクトリストを拝借
		List<GameObject> listObj = new List<GameObject>();
		oujiScene.GetRootGameObjects( listObj );

		// ※ 王子星用UIを作る
		GameObject go = listObj.Find( ( GameObject g ) =>
		{
			return g.name == "GO_uiOujiStar";
		}
		);

		_uiOujiStar = go.GetComponent<UIOujiStar>();

		go = listObj.Find( ( GameObject g ) =>
		{
			return g.name == "GO_uiOujiStarSound";
		}
		);

		_uiOujiStarSound = go.GetComponent<UIOujiStarSound>();

		go = listObj.Find( ( GameObject g ) =>
	   {
		   return g.name == "GO_uiOujiStarSave";
	   }
		);

		_uiOujiStarSave = go.GetComponent<UIOujiStarSave>();

		go = listObj.Find( ( GameObject g ) =>
		{
			return g.name == "GO_uiMonoCamera";
		}
		);

		_uiMonoCamera = go.GetComponent<UIMonoCamera>();
		// The mono camera renders into _rTexture, the same texture that ShowBird gives to the
		// pause cursors and that GetRenderTexture returns.
		_uiMonoCamera.SetTargetTextureDonotAddCamera( _rTexture );
		_uiMonoCamera.SetOuji();
		_uiMonoCamera.SetActiveOuji( false );

		go = listObj.Find( ( GameObject g ) =>
		{
			return g.name == "GO_uiOujiStarPresent";
		}
		);
		_uiOujiStarPresent = go.GetComponent<UIOujiStarPresent>();

		// Reselects the save object after a return from a home touch, so the character starts out
		// with HOME highlighted.
		if( _touchedHome )
		{
			SetObject( _saveOujiStarObject );
			_touchedHome = false;
		}

		_isEndInitialization = true;

		yield break;
	}

	public bool IsEndInit()
	{
		bool bEnd = _isEndInitialization && _isEndFirstOujistarProcess;

		return bEnd;
	}

	public void SetKeyMap( InputStatus.KeyMap keyMap )
	{
		_uiOujiStar.SetKeyMap( keyMap );
	}

	/// <summary>
	/// Runs every frame; leaves early when the sound UI has been destroyed, when a panel is showing
	/// or when an overlay flag is set.
	/// </summary>
	void Update()
	{
		// ※ サウンド設定シーンのためにUIを破棄したとき
		if( _uiOujiStarSound == null )
		{
			return;
		}

		// ※ ジョイスティックがささってるとき
		for( int playerId = 0; playerId < 2; ++playerId )
		{
			// ※ 接続されていないときは振動を止める
			if( InputController.Instance.Pad( playerId ).ConnectCount == 0 )
			{
				// ※ デフォルトは振動OFF
				SingletonMonoBehaviour<GlobalWork>.Instance.isVibration[playerId] = false;
				InputController.Instance.Pad( playerId ).IsVibration = false;

				if( playerId == 0 )
				{
					UpdateBirdAnimator();
				}
			}
		}

		if( _uiOujiStarSave.Showing() || _uiOujiStarSound.Showing() || ( _uiInput == null ) || ( _is_scene_option == true ) || ( _is_scene_gameend == true ) )
		{
			return;
		}

		// オブジェクトの上にいないとき
		if( _selectObject == null )
		{
			// 初期処理が終わった後、startボタン
			if( _isEndFirstOujistarProcess && _input.Pad( 0 ).IsDown( InputStatus.KeyMap.Start ) )
			{
				StartCoroutine( IShowGameEnd() );
			}

			return;
		}

		// The UI input is updated only while an object is selected, so confirm presses made
		// elsewhere are not read.
		_uiInput.Update();

		// 決定を押したとき
		if( _uiInput.IsSelect() )
		{
			// 決定音
			SingletonMonoBehaviour<SoundController>.Instance.Play( SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1, false, 2.0f );

			// オブジェクトのタイプで処理分け
			var type = _selectObject.type;

			// HOME opens its panel one frame later through ShowUI; TREE and STAR replace the whole
			// scene; SOUND and PRESENT open panels at once; BIRD loads the Option scene
			// additively.
			switch( type )
			{
				case OujiStarRotator.OBJECT_TYPE.HOME:
					{
						_oujiStarRotator.SetObjectType( OujiStarRotator.OBJECT_TYPE.HOME );
						StartCoroutine( ShowUI( () => { _uiOujiStarSave.Show( this ); DisableMainMenu(); } ) );
					}
					break;

				case OujiStarRotator.OBJECT_TYPE.TREE:
					{
						_oujiStarRotator.SetObjectType( OujiStarRotator.OBJECT_TYPE.TREE );
						SceneManager.LoadScene( "UI_Collection_Top" );
					}
					break;

				case OujiStarRotator.OBJECT_TYPE.SOUND:
					{
						// ※ サウンド設定シーンを開始
						_uiOujiStarSound.Show( this );
						DisableMainMenu();
					}
					break;

				case OujiStarRotator.OBJECT_TYPE.BIRD:
					{
						StartCoroutine( ShowBird() );
					}
					break;

				case OujiStarRotator.OBJECT_TYPE.PRESENT:
					{
						_uiOujiStarPresent.Show( this );
						DisableMainMenu();
					}
					break;

				case OujiStarRotator.OBJECT_TYPE.STAR:
					{
						// 星座 いま、できるところへ
						_oujiStarRotator.SetObjectType( OujiStarRotator.OBJECT_TYPE.STAR );
						// LoadScene completes on a later frame, so the lines below still run on
						// this object in the current frame.
						SceneManager.LoadScene( "UI_Star" );
						// Clearing the new-constellation flag and then refreshing the star
						// animator stops the NEW! blink.
						SingletonMonoBehaviour<GlobalWork>.Instance.siGame.u8SwAppearNewConstellation = Define.OFF;
						UpdateStarAnimator();
						overworld.startingPlanet = StartsMover.STAR_KIND.OUJI_STAR;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Each re-enable drops any old selection and refreshes the present, star and bird animators
	/// from the current game state.
	/// </summary>
	void OnEnable()
	{
		if( _uiInput != null )
		{
			_uiInput.Clear( this );
		}

		if( _uiOujiStar != null )
		{
			_uiOujiStar.gameObject.SetActive( true );
			_uiOujiStar.HideTitle();
		}

		_selectObject = null;
		// ※ プレゼントボタンアニメーターを止める
		UpdatePresentAnimator();
		UpdateStarAnimator();
		UpdateBirdAnimator();
	}

	/// <summary>
	/// Visuals are cleared only if something was selected. The planet rotators are turned back on,
	/// and entries that compare equal to null, such as destroyed components, are skipped.
	/// </summary>
	void OnDisable()
	{
		if( _selectObject )
		{
			_selectObject = null;

			if( _uiOujiStar )
			{
				_uiOujiStar.HideTitle();
			}

			ClearMaterial();
			ClearStopLight();
		}

		// インスタンスdestroyされてもここが実行される。卑怯な。
		if( _uiOujiStar != null && _uiOujiStar.gameObject != null )
		{
			_uiOujiStar.Hide();
		}
		if( _uiMonoCamera != null )
		{
			_uiMonoCamera.SetActiveOuji( false );
		}
		if( this._planetRotator == null || this._planetRotator.Length == 0 )
		{
			return;
		}
		// 既にインスタンスdestroyされたら例外が出るたわけが
		foreach( var rotator in this._planetRotator )
		{
			// destroy直後はnullの模様
			if( rotator == null )
			{
				continue;
			}
			rotator.enabled = true;
		}
	}

	void OnDestroy()
	{
	}

	/// <summary>
	/// Turns the present animator on when any entry of u8ItemList equals 1, for example at the
	/// third entry of {0, 2, 1}; otherwise it stays off.
	/// </summary>
	public void UpdatePresentAnimator()
	{
		_animator_present.enabled = false;

		GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		foreach( var i in gWork.siGame.u8ItemList )
		{
			// 未収集は拾う
			if( i == 1 )
			{
				_animator_present.enabled = true;
				break;
			}
		}
	}

	/// <summary>
	/// The texture animator runs only while u8SwAppearNewConstellation is ON.
	/// </summary>
	void UpdateStarAnimator()
	{
		_oujiStarTexAnimator.enabled = false;

		GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

		// NEW!表示ON
		if( gWork.siGame.u8SwAppearNewConstellation == Define.ON )
		{
			// NEW!表示の点滅させる
			_oujiStarTexAnimator.enabled = true;
		}
	}

	/// <summary>
	/// Rewinds the current state of layer 0 to time 0 and freezes it at speed 0; it plays at speed
	/// 1 only while vibration is on for player 0.
	/// </summary>
	public void UpdateBirdAnimator()
	{
		_animator_bird.Play( 0, 0, 0 );
		_animator_bird.speed = 0;

		if( SingletonMonoBehaviour<GlobalWork>.Instance.isVibration[0] )
		{
			_animator_bird.speed = 1;
		}
	}

	/// <summary>
	/// Ends at once if Option is already loaded. Otherwise it loads Option additively, waits until
	/// it is loaded and stops if the scene handle turns invalid, gives the pause cursors the render
	/// texture and makes Option the active scene.
	/// </summary>
	private IEnumerator ShowBird()
	{
		if( SceneManager.GetSceneByName( "Option" ).IsValid() )
		{
			_is_scene_option = false;
			yield break;
		}

		_is_scene_option = true;
		DisableMainMenu();

		_uiOujiStar.SetActiveGuide( false );

		yield return SceneManager.LoadSceneAsync( "Option", LoadSceneMode.Additive );
		yield return null;

		Scene scene = SceneManager.GetSceneByName( "Option" );

		if( scene.IsValid() == false )
		{
			_is_scene_option = false;
			yield break;
		}
		while( scene.isLoaded == false )
		{
			yield return null;

			if( scene.IsValid() == false )
			{
				_is_scene_option = false;
				yield break;
			}
		}

		GameObject goPause = Array.Find( scene.GetRootGameObjects(), ( GameObject go ) =>
		{
			return go.name.Equals( "KatamariPause" );
		}
		);

		if( goPause != null )
		{
			KatamariPauseController pauseController = goPause.GetComponent<KatamariPauseController>();

			if( pauseController != null )
			{
				foreach( RawImage cursorImage in pauseController.cursorImages )
				{
					cursorImage.texture = _rTexture;
					cursorImage.gameObject.SetActive( true );
				}
			}
		}

		SceneManager.SetActiveScene( scene );

		// Cleared as soon as Option is active, so this flag only covers the loading period.
		_is_scene_option = false;
	}

	/// <summary>
	/// Public entry that checks the same conditions as Update and also requires that no object is
	/// selected.
	/// </summary>
	public void ShowGameEnd()
	{
		if( _uiOujiStarSound == null || _selectObject != null || _uiOujiStarSave.Showing() ||
			_uiOujiStarSound.Showing() || ( _is_scene_option == true ) || ( _is_scene_gameend == true ) )
		{
			return;
		}

		StartCoroutine( IShowGameEnd() );
	}

	/// <summary>
	/// Unlike ShowBird, this keeps _is_scene_gameend true until the GameEnd2 scene is unloaded and
	/// its handle turns invalid, so input stays blocked for the overlay's whole life.
	/// </summary>
	private IEnumerator IShowGameEnd()
	{
		if( SceneManager.GetSceneByName( "GameEnd2" ).IsValid() )
		{
			_is_scene_gameend = false;
			yield break;
		}

		_is_scene_gameend = true;
		DisableMainMenu();

		_uiOujiStar.SetActiveGuide( false );

		yield return SceneManager.LoadSceneAsync( "GameEnd2", LoadSceneMode.Additive );
		yield return null;

		Scene scene = SceneManager.GetSceneByName( "GameEnd2" );

		if( scene.IsValid() == false )
		{
			_is_scene_gameend = false;
			yield break;
		}
		while( scene.isLoaded == false )
		{
			yield return null;

			if( scene.IsValid() == false )
			{
				_is_scene_gameend = false;
				yield break;
			}
		}

		SceneManager.SetActiveScene( scene );

		while( scene.IsValid() )
		{
			yield return null;
		}

		_is_scene_gameend = false;
	}

	/// <summary>
	/// Calls the action one frame late so the UI is hidden before the panel appears.
	/// </summary>
	private IEnumerator ShowUI( Action func )
	{
		// シーン移動する前にUIを消すため1フレームだけ待つ
		yield return null;

		func();
	}

	public RenderTexture GetRenderTexture()
	{
		return _rTexture;
	}

	/// <summary>
	/// Needs SetUIOujiStar to have run, because it uses _uiInput, _uiMonoCamera and _uiOujiStar. It
	/// reapplies the highlight and spotlight of any selection, since DisableMainMenu dimmed
	/// everything.
	/// </summary>
	public void EnableMainMenu()
	{
		_starMover.gameObject.SetActive( true );
		_oujiStarRotator.gameObject.SetActive( true );

		_uiInput.Clear( this );

		_uiMonoCamera.SetActiveOuji( false );

		// ※ 選択できるものをコントローラに渡す
		if( _selectObject != null )
		{
			_uiOujiStar.SetTitle( _selectObject.type );

			ChangeMaterial();
			ChangeStopLight();
		}

		_uiOujiStar.SetActiveGuide( true );

		// ※ 文鳥アニメ制御
		UpdateBirdAnimator();

		_animator_ouji.gameObject.SetActive( true );

		foreach( var planetRotator in _planetRotator )
		{
			planetRotator.enabled = true;
		}
	}

	/// <summary>
	/// Stops walking and freezes the planet rotators and the prince animation. With an object
	/// selected it dims everything, and EnableMainMenu later restores the highlight.
	/// </summary>
	private void DisableMainMenu()
	{
		_starMover.gameObject.SetActive( false );
		_oujiStarRotator.gameObject.SetActive( false );

		_uiMonoCamera.SetActiveOuji( true );

		_uiOujiStar.HideTitle();

		_oujiStarRotator.StopWalk();

		// ※ 王子星のアニメをoffにする
		_animator_ouji.gameObject.SetActive( false );

		foreach( var planetRotator in _planetRotator )
		{
			planetRotator.enabled = false;
		}

		if( _selectObject != null )
		{
			SetAllDisableColor();
		}
	}

	//===============================================
	// 処理その１
	//===============================================

	private void OnCollisionStay( Collision collision )
	{
		// Collision handling is passed straight to the rotator.
		_oujiStarRotator.CollisionStay( collision );
	}

	// 当たり判定
	private void OnTriggerStay( Collider other )
	{
		// オブジェクトタグに触れたときオブジェクトを選択したとみなす
		if( _oujiStarRotator.IsAutoMove() == false && _is_scene_option == false && _is_scene_gameend == false && _selectObject == null && other.tag.StartsWith( "OujiStarObject" ) )
		{
			// 当たり音
			SingletonMonoBehaviour<SoundController>.Instance.Play( SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 11, false, 1 );

			SetObject( other.gameObject.GetComponent<OujiStarObject>() );
		}
	}

	private void OnTriggerEnter( Collider other )
	{
	}

	// 選択オブジェクトの変更
	private void SetObject( OujiStarObject osObject )
	{
		_selectObject = osObject;

		ChangeMaterial();
		ChangeStopLight();

		if( _uiOujiStar != null )
		{
			_uiOujiStar.SetTitle( _selectObject.type );
		}
	}


	/// <summary>
	/// Leaving any object-tagged trigger clears the selection, even if it is not the selected
	/// object's trigger.
	/// </summary>
	private void OnTriggerExit( Collider other )
	{
		// 離れるとき
		if( other.tag.StartsWith( "OujiStarObject" ) )
		{
			_selectObject = null;

			if( _uiOujiStar )
			{
				_uiOujiStar.HideTitle();
			}

			ClearMaterial();
			ClearStopLight();
		}
	}

	// オブジェクトのタイプを取得
	public OujiStarRotator.OBJECT_TYPE? GetSelectedObjectType()
	{
		if( _selectObject == null )
		{
			return null;
		}

		return _selectObject.type;
	}

	// 選択した物を光らせる。
	private void ChangeMaterial()
	{
		foreach( var go in _go_oujiStarObjects )
		{
			// ※ 星座は別で処理する
			if( go.name.StartsWith( "star" ) == true )
			{
				StartCoroutine( ChangeColor( go, _color_diable ) );
			}

			SetColor( go.transform, _color_diable );
		}

		_go_oujiStar.GetComponent<MeshRenderer>().material.SetColor( "_Color", _color_disableOujiStar );

		SetColor( _go_hana.transform, _color_diable );

		if( _selectObject.type == OujiStarRotator.OBJECT_TYPE.SOUND )
		{
			SetColor( _go_chikuonki.transform, _color_enable );
		}
		else if( _selectObject.type == OujiStarRotator.OBJECT_TYPE.HOME )
		{
			SetColor( _go_home_save.transform, _color_enable );
		}
		else if( _selectObject.type == OujiStarRotator.OBJECT_TYPE.TREE )
		{
			SetColor( _go_tree.transform, _color_enable );
		}
		else if( _selectObject.type == OujiStarRotator.OBJECT_TYPE.BIRD )
		{
			SetColor( _go_bird.transform, _color_enable );
		}
		else if( _selectObject.type == OujiStarRotator.OBJECT_TYPE.PRESENT )
		{
			SetColor( _go_present.transform, _color_enable );
		}
		else if( _selectObject.type == OujiStarRotator.OBJECT_TYPE.STAR )
		{
			// ※ 星座は別で処理する
			StartCoroutine( ChangeColor( _go_star, _color_enable ) );
		}

		// 光らす物が決まった
		_materialColorDisableAll = false;
	}

	/// <summary>
	/// go or one of its children must carry an Animator. It is disabled first, and the color is set
	/// one frame later.
	/// </summary>
	private IEnumerator ChangeColor( GameObject go, Color color )
	{
		// ※ 何故か残っちゃってるんだわ
		if( go.GetComponentInChildren<Animator>().enabled == true )
		{
			go.GetComponentInChildren<Animator>().enabled = false;
		}
		yield return null;

		SetColor( go.transform, color );
	}

	/// <summary>
	/// Restores the bright colors everywhere, the reverse of ChangeMaterial.
	/// </summary>
	private void ClearMaterial()
	{
		foreach( var go in _go_oujiStarObjects )
		{
			SetColor( go.transform, _color_enable );
		}

		_go_oujiStar.GetComponent<MeshRenderer>().material.SetColor( "_Color", _color_enableOujiStar );

		SetColor( _go_hana.transform, _color_enable );

		_materialColorDisableAll = false;
	}

	// ※ オブジェクトを光らせる処理
	static void SetColor( Transform parent, Color color )
	{
		MeshRenderer meshRenderer = parent.GetComponent<MeshRenderer>();

		if( meshRenderer != null )
		{
			meshRenderer.material.SetColor( "_Color", color );
		}

		foreach( Transform child in parent )
		{
			SetColor( child, color );
		}
	}

	/// <summary>
	/// Dims everything with one color, the selected object included.
	/// </summary>
	private void SetAllDisableColor()
	{
		foreach( var go in _go_oujiStarObjects )
		{
			// ※ 星座は別で処理する
			if( go.name.StartsWith( "star" ) == true )
			{
				StartCoroutine( ChangeColor( go, _color_disableAll ) );
			}

			SetColor( go.transform, _color_disableAll );
		}

		_go_oujiStar.GetComponent<MeshRenderer>().material.SetColor( "_Color", _color_disableAll );

		SetColor( _go_hana.transform, _color_disableAll );

		// 現在光らせている全てが沈んでいる
		_materialColorDisableAll = true;
	}

	public bool IsColorDisableAll()
	{
		return _materialColorDisableAll;
	}

	/// <summary>
	/// An object type not listed in the switch leaves every spotlight off.
	/// </summary>
	private void ChangeStopLight()
	{
		// 先に全部消す
		ClearStopLight();

		// ターゲットの物にライトを照らす
		switch( _selectObject.type )
		{
			case OujiStarRotator.OBJECT_TYPE.BIRD:
				{
					_mr_bird.gameObject.SetActive( true );
				}
				break;
			case OujiStarRotator.OBJECT_TYPE.HOME:
				{
					_mr_home_save.gameObject.SetActive( true );
				}
				break;
			case OujiStarRotator.OBJECT_TYPE.PRESENT:
				{
					_mr_present.gameObject.SetActive( true );
				}
				break;
			case OujiStarRotator.OBJECT_TYPE.SOUND:
				{
					_mr_chikuonki.gameObject.SetActive( true );
				}
				break;
			case OujiStarRotator.OBJECT_TYPE.STAR:
				{
					_mr_star.gameObject.SetActive( true );
				}
				break;
			case OujiStarRotator.OBJECT_TYPE.TREE:
				{
					_mr_tree.gameObject.SetActive( true );
				}
				break;
		}
	}

	private void ClearStopLight()
	{
		foreach( var go in _go_oujiStarLight )
		{
			go.SetActive( false );
		}
	}
}
