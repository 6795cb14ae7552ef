/*
 * Plays a title sequence as one long coroutine. It hides the title elements, loads the main-menu
 * scene additively, reuses that scene's star mover, common UI and character scene, and turns off
 * their cameras while an opening movie plays in the chosen language. After the movie it shows the
 * character and lettering, shakes the camera twice at set points of the lettering animation, then
 * runs the title animation and starts the background music. Update then waits for _isEnd plus a
 * Start or Select press, or an earlier skip, and hands off to the star mover. Two more coroutines
 * spin the target object and reload the scene after 50 seconds if nothing was pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Title3Manager : MonoBehaviour
{

	/// <summary>
	/// Normalized time (0 to 1) of the lettering animation at which the first shake and sound fire,
	/// compared with stateInfo.normalizedTime in Start.
	/// </summary>
	[SerializeField]
	[Range( 0f, 1f )]
	[Header( "1回目の揺れが発生する時間" )]
	private float _oneActionTime = 0.3f;

	/// <summary>
	/// Seconds passed to DoShake; at 0.005, which is shorter than a typical frame, the camera is
	/// usually offset for a single frame.
	/// </summary>
	[SerializeField]
	[Header( "1回目の揺れる時間" )]
	private float _oneShakeTime = 0.005f;

	/// <summary>
	/// Largest vertical offset; DoShake moves the camera by a random fraction of this, so 0.010
	/// gives a y within 0.01 of the rest position.
	/// </summary>
	[SerializeField]
	[Header( "１回目の揺れの強さ" )]
	private float _oneShakePower = 0.010f;

	/// <summary>
	/// With both action times at their 0.3 default, both shakes fire on the same frame, and the
	/// second stops the first shake before starting its own.
	/// </summary>
	[SerializeField]
	[Range( 0f, 1f )]
	[Header( "2回目の揺れが発生する時間" )]
	private float _twoActionTime = 0.3f;

	[SerializeField]
	[Header( "2回目の揺れる時間" )]
	private float _twoShakeTime = 0.005f;

	[SerializeField]
	[Header( "2回目の揺れの強さ" )]
	private float _twoShakePower = 0.010f;

	[SerializeField]
	private Animator _animator_ouji;

	[SerializeField]
	private Animator _animator_title;

	[SerializeField]
	private Animator _animator_moji;

	[SerializeField]
	private Animator _animator_earch;

	[SerializeField]
	private Animator _animator_titieEnglish;

	[SerializeField]
	private Text _text_start;

	[SerializeField]
	private Text _text_copyRight;

	[SerializeField]
	private Text _text_artist;

	[SerializeField]
	private UIMoviePlayer _uiMoviePlayer;

	[SerializeField]
	private GameObject _go_rotationTarget;

	/// <summary>
	/// The offset is Time.time * scrollSpeed, so at 0.5 the texture has moved half a unit for every
	/// second of total play time, not for every second since the scrolling began.
	/// </summary>
	[SerializeField]
	[Header( "UVスクロールアニメーションの速度" )]
	private float scrollSpeed = 0.5f;

	/// <summary>
	/// Degrees per second around the up axis, scaled by Time.deltaTime in RotationEarch.
	/// </summary>
	[SerializeField]
	[Header( "地球の回転スピード" )]
	private float earchRotationSpeed = 20f;

	[SerializeField]
	private GameObject _go_ozonEarch;

	[SerializeField]
	private GameObject _go_moonRotator2;

	[SerializeField]
	private GameObject _go_earchCenter;

	/// <summary>
	/// Written into material slot 1 of both lettering meshes, so those meshes need at least two
	/// materials; gray at start, colorful after RotationEarch's 10-second wait.
	/// </summary>
	[SerializeField]
	private Material _mat_gray;

	[SerializeField]
	private Material _mat_colorful;

	[SerializeField]
	private MeshRenderer _mr_mojiKatamari;

	[SerializeField]
	private MeshRenderer _mr_mojiTamasi;

	[SerializeField]
	private Image _image_hide;

	[SerializeField]
	private Camera _camera;

	/// <summary>
	/// Taken from the additively loaded "UI_MainMenu" scene, so Update's hand-off depends on Start
	/// having reached that point.
	/// </summary>
	private StartsMover _startsMover;

	/// <summary>
	/// Rest position captured in Start, which DoShake offsets from and restores.
	/// </summary>
	private Vector3 _posCamera;

	private MyGame.InputController _input;

	/// <summary>
	/// True from the end of the intro until the first press; it gates Update's hand-off and
	/// StartMovie's reload, and the &amp;&amp; in Update keeps _input unread until it is set.
	/// </summary>
	private bool _isEnd;

	/// <summary>
	/// Set by a press during the lettering or title animation; Update treats it as a press, so the
	/// hand-off runs on the first frame that _isEnd is true.
	/// </summary>
	private bool _isSkip;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private IEnumerator Start()
	{
		// 4:3 screens get a field of view of 40 and 16:10 screens get 36; any other aspect keeps
		// the inspector value. The same rule is applied to the star mover's camera below.
		if ( UIScreenHelper.IsSameAspectFullScreen( UIScreenHelper.ASPECT._4_3, _camera ) == true )
		{
			_camera.fieldOfView = 40f;
		}

		if ( UIScreenHelper.IsSameAspectFullScreen( UIScreenHelper.ASPECT._16_10, _camera ) == true )
		{
			_camera.fieldOfView = 36f;
		}

		_input = SingletonMonoBehaviour<MyGame.InputController>.Instance;

		_posCamera = _camera.transform.localPosition;

		_text_start.gameObject.SetActive( false );
		_text_artist.gameObject.SetActive( false );
		_animator_ouji.gameObject.SetActive( false );
		_animator_moji.gameObject.SetActive( false );
		_animator_moji.enabled = false;
		_animator_title.gameObject.SetActive( false );
		_animator_titieEnglish.gameObject.SetActive( false );
		_animator_earch.enabled = false;
		_go_ozonEarch.SetActive( false );
		// Renderer.materials hands back an array copy, so slot 1 only changes once the array is
		// assigned back.
		Material[] materials = _mr_mojiKatamari.materials;
		materials[ 1 ] = _mat_gray;
		_mr_mojiKatamari.materials = materials;
		materials = _mr_mojiTamasi.materials;
		materials[ 1 ] = _mat_gray;
		_mr_mojiTamasi.materials = materials;
		_image_hide.gameObject.SetActive( true );

		//ど頭に呼ぶ
		StartsMover.firstStarKind = StartsMover.STAR_KIND.EARCH;
		StartsMover.isTitleEarchMode = true;

		// The additive load keeps this scene loaded; the loop yields one frame at a time until the
		// load completes.
		var async = SceneManager.LoadSceneAsync( "UI_MainMenu", LoadSceneMode.Additive );

		while ( async.isDone == false )
		{
			yield return null;
		}

		var scene = SceneManager.GetSceneByName( "UI_MainMenu" );
		var rootGameObjects = new List<GameObject>();

		scene.GetRootGameObjects( rootGameObjects );

		// Find returns null when no root object has that name, and the GetComponent call would
		// then throw.
		var go = rootGameObjects.Find( ( _go ) => _go.name == "GO_starsMover" );

		_startsMover = go.GetComponent<StartsMover>();

		if ( UIScreenHelper.IsSameAspectFullScreen( UIScreenHelper.ASPECT._4_3, _startsMover._cameraMain ) == true )
		{
			_startsMover._cameraMain.fieldOfView = 40f;
		}

		if ( UIScreenHelper.IsSameAspectFullScreen( UIScreenHelper.ASPECT._16_10, _startsMover._cameraMain ) == true )
		{
			_startsMover._cameraMain.fieldOfView = 36f;
		}

		// The canvas stays inactive for one frame before UICommon.Clear runs, and is reactivated
		// after it.
		go = rootGameObjects.Find( ( _go ) => _go.name == "Canvas" );
		go.SetActive( false );
		var uiCommon = go.transform.Find( "GO_UICommon" ).GetComponent<UICommon>();

		yield return null;

		uiCommon.Clear();

		go.SetActive( true );

		go = rootGameObjects.Find( ( _go ) => _go.name == "GO_oujiStarCharacter" );
		var oujiStarCharacter = go.transform.GetComponentInChildren<OujiStarCharacter>();

		StartCoroutine( oujiStarCharacter.SetUIOujiStar() );

		// Cameras are gathered from both scenes by GetCamara; they stay off until the lettering
		// loop ends and are turned back on afterwards. Cameras that were already off are never
		// gathered, so they stay off.
		var cameraList = new List<Camera>();

		foreach ( var _rootGameObject in rootGameObjects )
		{
			GetCamara( _rootGameObject.transform, cameraList );
		}

		var sceneOujiStarCharacter = SceneManager.GetSceneByName( "UI_OujiStar" );

		while ( sceneOujiStarCharacter.isLoaded == false )
		{
			yield return null;
		}

		rootGameObjects = new List<GameObject>( sceneOujiStarCharacter.GetRootGameObjects() );

		foreach ( var _rootGameObject in rootGameObjects )
		{
			GetCamara( _rootGameObject.transform, cameraList );
		}

		// The loop variable shadows the _camera field, so inside this loop it refers to the listed
		// camera.
		foreach ( var _camera in cameraList )
		{
			_camera.gameObject.SetActive( false );
			_camera.enabled = false;
		}

		go = rootGameObjects.Find( ( _go ) => _go.name == "GO_uiOujiStar" );

		var uiOujiStar = go.GetComponent<UIOujiStar>();

		uiOujiStar.SetActiveGuide( false );

		_isEnd = false;

		// The artist credit runs only for Japanese. Its handle is kept so the movie loop can stop
		// it.
		Coroutine coroutineShowTextArtist = null;

		if ( SingletonMonoBehaviour<GlobalWork>.Instance.language == DefineEnum.LANGUAGE.JAPANESE )
		{
			coroutineShowTextArtist = StartCoroutine( ShowTextArtist() );
		}

		yield return StartCoroutine( _uiMoviePlayer.Init() );

		_uiMoviePlayer.gameObject.SetActive( true );

		if ( SingletonMonoBehaviour<GlobalWork>.Instance.language == DefineEnum.LANGUAGE.JAPANESE )
		{
			_uiMoviePlayer.PlayMove( "op_movie_katamari", SingletonMonoBehaviour<GlobalWork>.Instance.bgmVolume );
		}
		else
		{
			_uiMoviePlayer.PlayMove( "op_movie_katamari_en", SingletonMonoBehaviour<GlobalWork>.Instance.bgmVolume );
		}

		while ( _uiMoviePlayer.PlayingMovie() == true )
		{
			// Nulling the handle makes this stop-and-hide run only once, on the first frame IsEnd
			// reports true.
			if ( _uiMoviePlayer.IsEnd() == true && coroutineShowTextArtist != null )
			{
				StopCoroutine( coroutineShowTextArtist );
				coroutineShowTextArtist = null;
				_text_artist.gameObject.SetActive( false );
			}
			yield return null;
		}

		_image_hide.gameObject.SetActive( false );

		_text_start.gameObject.SetActive( true );
		_animator_ouji.gameObject.SetActive( true );

		var playName = "swing";

		// The integer Range excludes 3, so 0, 1 and 2 each pick one of three states; the "swing"
		// default above is always overwritten.
		var randNum = Random.Range( 0, 3 );

		if ( randNum == 0 )
		{
			playName = "swing";
		}

		if ( randNum == 1 )
		{
			playName = "water";
		}

		if ( randNum == 2 )
		{
			playName = "plesure";
		}

		_animator_ouji.Play( playName );

		_animator_ouji.speed = 1f;

		_animator_moji.gameObject.SetActive( true );
		_animator_moji.enabled = true;

		_animator_earch.enabled = true;
		_go_ozonEarch.SetActive( true );

		yield return null;

		Coroutine coroutineShake = null;

		var stateInfo = _animator_moji.GetCurrentAnimatorStateInfo( 0 );

		// One flag per shake, so each shake fires once. The loop ends when normalizedTime reaches
		// 1 or on a press, which also stops any running shake.
		bool[] isActionList = new bool[ 2 ];

		while ( stateInfo.normalizedTime < 1 )
		{
			if ( _input.Pad( 0 ).IsDown( MyGame.InputStatus.KeyMap.Start ) == true || _input.IsSelectDown( 0, true ) == true )
			{
				if ( coroutineShake != null )
				{
					StopCoroutine( coroutineShake );
				}
				_isSkip = true;
				break;
			}

			if ( stateInfo.normalizedTime >= _oneActionTime && isActionList[ 0 ] == false )
			{
				if ( coroutineShake != null )
				{
					StopCoroutine( coroutineShake );
				}
				coroutineShake = StartCoroutine( DoShake( _oneShakeTime, _oneShakePower ) );
				isActionList[ 0 ] = true;
				SingletonMonoBehaviour<SoundController>.Instance.Play( SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 14 );
			}

			if ( stateInfo.normalizedTime >= _twoActionTime && isActionList[ 1 ] == false )
			{
				if ( coroutineShake != null )
				{
					StopCoroutine( coroutineShake );
				}
				coroutineShake = StartCoroutine( DoShake( _twoShakeTime, _twoShakePower ) );
				isActionList[ 1 ] = true;
				SingletonMonoBehaviour<SoundController>.Instance.Play( SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 14 );
			}

			stateInfo = _animator_moji.GetCurrentAnimatorStateInfo( 0 );
			yield return null;
		}

		foreach ( var _camera in cameraList )
		{
			_camera.gameObject.SetActive( true );
			_camera.enabled = true;
		}

		// The title animator is chosen by language. The music starts whether its loop finished or
		// broke on a press, but a skip during the lettering bypasses this whole block.
		if ( _isSkip == false )
		{
			var globalWork = SingletonMonoBehaviour<GlobalWork>.Instance;
			var animator = _animator_title;
			if ( globalWork.language != DefineEnum.LANGUAGE.JAPANESE )
			{
				animator = _animator_titieEnglish;
			}
			animator.gameObject.SetActive( true );
			stateInfo = animator.GetCurrentAnimatorStateInfo( 0 );
			while ( stateInfo.normalizedTime < 1 )
			{
				if ( _input.Pad( 0 ).IsDown( MyGame.InputStatus.KeyMap.Start ) == true || _input.IsSelectDown( 0, true ) == true )
				{
					_isSkip = true;
					break;
				}

				stateInfo = animator.GetCurrentAnimatorStateInfo( 0 );
				yield return null;
			}
			SingletonMonoBehaviour<SoundController>.Instance.Play( SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, 9 );
		}

		_isEnd = true;

		// Both coroutines start whether or not the intro was skipped.
		StartCoroutine( RotationEarch() );
		StartCoroutine( StartMovie() );

		yield break;
	}

	/// <summary>
	/// 有効なカメラコンポーネントを子階層まで再帰的に取得する.
	/// </summary>
	/// <param name="parent"></param>
	/// <param name="list"></param>
	private void GetCamara( Transform parent, List<Camera> list )
	{

		// Walks depth-first through parent and every descendant. A camera counts only if the
		// component is enabled and its own GameObject is activeSelf, so a camera under an inactive
		// parent still qualifies.
		Camera camera = parent.GetComponent<Camera>();

		if ( camera != null && camera.enabled == true && camera.gameObject.activeSelf == true )
		{
			list.Add( camera );
		}

		foreach ( Transform child in parent )
		{
			GetCamara( child, list );
		}
	}

	// Update is called once per frame
	void Update()
	{

		//おオゾン反応をアニメーションで動かす
		Vector3 pos1 = _go_ozonEarch.transform.position;
		// Keeps the object 0.15 units below the animated object's world y, keeping its own x and
		// z.
		_go_ozonEarch.transform.position = new Vector3( pos1.x, _animator_earch.transform.position.y - 0.15f, pos1.z );

		// Clearing _isEnd makes the hand-off run once, and it also keeps StartMovie from reloading
		// the scene.
		if ( ( _isEnd == true ) && ( _input.Pad( 0 ).IsDown( MyGame.InputStatus.KeyMap.Start ) == true || _input.IsSelectDown( 0, true ) == true || _isSkip == true ) )
		{
			_text_start.gameObject.SetActive( false );
			_text_copyRight.gameObject.SetActive( false );
			_animator_title.gameObject.SetActive( false );
			_animator_titieEnglish.gameObject.SetActive( false );
			_animator_moji.gameObject.SetActive( false );
			_animator_ouji.gameObject.SetActive( false );
			_go_ozonEarch.SetActive( false );
			_startsMover.GoToOujiStar( _animator_earch.gameObject );
			_isEnd = false;
		}
	}

	private IEnumerator ShowTextArtist()
	{
		// Waits 0.3 s, then fades in over about one second as alpha rises by deltaTime. It holds
		// for up to 30 × 0.1 s = 3 s and hides the text early if the movie stops. Otherwise it
		// fades out at 0.6 per second, about 1.7 s from full.
		_text_artist.gameObject.SetActive( false );

		yield return new WaitForSeconds( 0.3f );

		_text_artist.gameObject.SetActive( true );

		var alpha = 0f;

		while ( alpha < 1f )
		{
			_text_artist.canvasRenderer.SetAlpha( alpha );
			alpha += Time.deltaTime;
			yield return null;
		}

		_text_artist.canvasRenderer.SetAlpha( 1f );

		for ( int i = 0; i < 30; i++ )
		{
			yield return new WaitForSeconds( 0.1f );

			if ( _uiMoviePlayer.PlayingMovie() == false )
			{
				_text_artist.gameObject.SetActive( false );
				yield break;
			}
		}

		alpha = _text_artist.canvasRenderer.GetAlpha();

		while ( alpha > 0f )
		{
			alpha -= 0.6f * Time.deltaTime;
			_text_artist.canvasRenderer.SetAlpha( alpha );
			yield return null;
		}

		_text_artist.gameObject.SetActive( false );
	}

	/// <summary>
	/// 公転するもの
	/// </summary>
	/// <returns></returns>
	private IEnumerator RotationEarch()
	{
		// After 10 s, slot 1 of both meshes is swapped to the colorful material. The loop below
		// never exits, so it runs until the coroutine is stopped or the object is gone.
		yield return new WaitForSeconds( 10f );

		var materials = _mr_mojiKatamari.materials;
		materials[ 1 ] = _mat_colorful;
		_mr_mojiKatamari.materials = materials;
		materials = _mr_mojiTamasi.materials;
		materials[ 1 ] = _mat_colorful;
		_mr_mojiTamasi.materials = materials;

		while ( true )
		{
			var speed = Time.time * scrollSpeed;

			_mr_mojiKatamari.materials[ 1 ].SetTextureOffset( "_MainTex", new Vector2( speed, 0f ) );
			_mr_mojiTamasi.materials[ 1 ].SetTextureOffset( "_MainTex", new Vector2( speed, 0f ) );

			_go_rotationTarget.transform.Rotate( Vector3.up * earchRotationSpeed * Time.deltaTime );

			yield return null;
		}
	}

	private IEnumerator StartMovie()
	{
		// The 50 s count starts when the intro ends. The single-mode reload of "Title3" happens
		// only if no hand-off has cleared _isEnd by then.
		yield return new WaitForSeconds( 50f );
		if ( _isEnd == true )
		{
			SceneManager.LoadScene( "Title3" );
		}
		yield break;
	}

	/// <summary>
	/// 揺れる.
	/// </summary>
	/// <param name="duration">揺れる時間</param>
	/// <param name="magnitude">振幅</param>
	private IEnumerator DoShake( float duration, float magnitude )
	{
		// Each frame sets a new random y around the rest position until the summed deltaTime
		// reaches duration. For example, with duration 0.005 and a 0.016 s frame, one offset frame
		// passes before the final line restores the rest position.
		Vector3 pos = _posCamera;
		float timer = 0;
		while ( timer < duration )
		{
			var y = pos.y + UnityEngine.Random.Range( -1f, 1f ) * magnitude;
			_camera.transform.localPosition = new Vector3( pos.x, y, pos.z );
			timer += Time.deltaTime;

			yield return null;
		}
		_camera.transform.localPosition = _posCamera;
	}
}
