/*
 * Drives the in-game heads-up display from Update. On the first frame where
 * gWork.manGame.hudController exists, it takes cameras, texts and widgets from that controller,
 * clones the player characters onto 3D HUD canvases and runs either VS or single-player setup.
 * After that, the VS branch keeps the escape indicators in step with the separation ratio. The
 * single-player branch runs the collected-prop popup with its spinning clone and leader line, the
 * game-over motion, the katamari size and counter labels, and the clone's jump mirroring. Both
 * modes then refresh the timer and canvas visibility. State is shared through the GlobalWork
 * singleton, and ShowCollectedProp and HideCollectedProp are public entry points that feed the
 * popup timers Update consumes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MyGame;
using System;
using System.Collections;
using System.Collections.Generic;
using PMod.Gameplay;
using PMod.Splits;

public class HUDManager : MonoBehaviour {

	#region ClassVariable

	/// <summary>
	/// Index into gWork.oujiViewMode for the remaining-timer visibility check at the end of Update;
	/// the default 0 targets the first player.
	/// </summary>
	[SerializeField]
	public int playerNo = 0;

	GameObject objUIKatamari;
	GameObject objUIGameTimer;
	/// <summary>
	/// While true, the single-player path of Update runs only the game-over motion of
	/// mCharacterClone[0] and returns before the rest of the HUD logic.
	/// </summary>
	public bool isGameOver;
	/// <summary>
	/// Counts Update calls since isGameOver became true: step 0 captures the start position, and
	/// steps 1 to 119 move and spin the clone.
	/// </summary>
	int stepGameOver;
	/// <summary>
	/// Taken from the HUD controller at init; it converts screen points into canvas space for the
	/// leader line, and VS jungle boards turn toward its z position.
	/// </summary>
	public Camera HUDCamera;
	/// <summary>
	/// Deactivated during init and switched on by ShowCollectedProp; its position is passed to the
	/// displayed prop each frame.
	/// </summary>
	public Camera PropCamera;
	bool mHUDLoaded;

	public GameObject[] objVSPausePrinceOn;
	public GameObject[] objVSPausePrinceOff;

	/// <summary>
	/// One slot per player, filled by SetupCharacterElement; a slot stays null when that player or
	/// its current character is missing. Slot 0 is the one animated by OujiJumpAction and the
	/// game-over motion.
	/// </summary>
	public GameObject[] mCharacterClone;
	/// <summary>
	/// VS only: the "JungleBoard(Clone)" child of each main clone, turned every frame in Update to
	/// face along z toward the HUD camera.
	/// </summary>
	public Transform[] transJungleBoard;

	/// <summary>
	/// Animators of the main clones, handed with them to each player's
	/// CharacterAnimationController.
	/// </summary>
	Animator[] mAnimatorClone;
	/// <summary>
	/// Pause-screen copies of each character, created only in VS mode and parented under the
	/// PrinceOn and PrinceOff objects.
	/// </summary>
	GameObject[] mCharacterPauseCloneOn;
	GameObject[] mCharacterPauseCloneOff;

	/// <summary>
	/// Template placement for every collected-prop clone, filled by SetupCollectedPropElement. A
	/// null mParent makes the single-player path of Update return early, so it also signals whether
	/// that setup ran. mScale is left at the zero vector, matching CloneElement's zero-scale start.
	/// </summary>
	private CloneData mCollectedPropCloneData = new CloneData();
	/// <summary>
	/// Size of the prop placeholder's mesh bounds; it stays at one when the placeholder has no
	/// MeshCollider with a mesh.
	/// </summary>
	public Vector3 mCloneTargetBounds = Vector3.one;
	[SerializeField]
	private float ratioCollectedProp = 1f;
	[SerializeField]
	private float sizeCollectedProp = 20f;
	/// <summary>
	/// CanvasGroup on the parent of PropCanvas3D; its alpha fades the whole popup in over half a
	/// second after each ShowCollectedProp.
	/// </summary>
	private CanvasGroup collectedCanvasGroup;

	/// <summary>
	/// Local pose, scale, parent and layer that CloneElement applies to a freshly instantiated
	/// clone.
	/// </summary>
	private class CloneData
	{
		public Transform mParent;
		public Vector3 mPosition;
		public Quaternion mRotation;
		public Vector3 mScale;
		public int mLayer;
	}

	// canvas element
	GameObject objWarningBack;
	/// <summary>
	/// Circle background of the popup, shown only while the display timer is running.
	/// </summary>
	GameObject objCollectBack;
	/// <summary>
	/// Grandparent of the circle background; it stays visible while a popup runs or while the alarm
	/// mode is non-zero.
	/// </summary>
	GameObject objCollectBase;
	/// <summary>
	/// Panic sign inside the warning set, shown only while no prop clone exists.
	/// </summary>
	GameObject objWarningEx;

	/// <summary>
	/// Animators of the first three message arrows, VS only.
	/// </summary>
	public Animator[] animVsMsg;
	/// <summary>
	/// Awake allocates two empty slots, which SetupCharacterElement fills with the 1P and 2P prince
	/// canvases.
	/// </summary>
	public GameObject[]	objVSHUDPrince;

	/// <summary>
	/// Yaw of the prop clone in degrees. It is reset to 0 when the clone is reactivated and grows
	/// by mPropRotationPerSecond times deltaTime, e.g. 120 times 1/60 gives 2 degrees per frame at
	/// 60 fps.
	/// </summary>
	float collectRot;

	/// <summary>
	/// Last alpha state applied to objUIKatamari's renderers, so the loop over its children runs
	/// only when the state changes.
	/// </summary>
	bool isSetUIKatamariEnable;

	// about timer
	private const float _TIME_GETMONO_FADE = 0.12f;

	/// <summary>
	/// Initial value of s16TimeGetMono[1]: 0.24 s, in which the leader line fades in over the first
	/// 0.12 s and out over the second.
	/// </summary>
	private const float _TIME_GETMONO_CUR = ( 0.12f + 0.12f );

	private const float _TIME_GETMONO_CUR_FO = 0.12f;
	private const float _TIME_GETMONO_CUR_FI = 0.12f;

	/// <summary>
	/// Initial value of s16TimeGetMono[0]: 3.5 s, the same length as mCollectedPropDisplayTime.
	/// </summary>
	private const float _TIME_GETMONO_WND = ( 3.38f + 0.12f );

	private const float _TIME_GETMONO_WND_FI = 3.38f;
	private const float _TIME_GETMONO_WND_FO = 0.12f;

	/// <summary>
	/// Three countdowns set by ShowCollectedProp: [0] is the popup window, [1] the leader-line
	/// fade, and [2] the delay before that fade starts.
	/// </summary>
	private float[] s16TimeGetMono = new float[ 3 ];

	/// <summary>
	/// Seconds a collected-prop popup stays up.
	/// </summary>
	float mCollectedPropDisplayTime = 3.5f;
	/// <summary>
	/// Counts down from mCollectedPropDisplayTime; while above zero the popup block runs, and
	/// reaching zero calls HideCollectedProp.
	/// </summary>
	float mCollectedPropDisplayTimer = 0f;
	/// <summary>
	/// Seconds since the popup started; canvas alpha is this value times 2, so the popup is fully
	/// opaque after 0.5 s.
	/// </summary>
	float mCollectedPropFadeTimer = 0f;

	/// <summary>
	/// AttachableProp of the real collected object, not of the clone; its IsAttachedToKatamari
	/// decides whether the leader line is drawn.
	/// </summary>
	AttachableProp getAttachableProp;

	/// <summary>
	/// Only index 1 is used: the leader line's opacity for this frame.
	/// </summary>
	float[] alpha = new float[2];
	/// <summary>
	/// Spin speed of the prop clone in degrees per second.
	/// </summary>
	float mPropRotationPerSecond = 120f;

	/// <summary>
	/// Copy of the collected object shown in the popup, destroyed and replaced on every
	/// ShowCollectedProp. While it exists, the warning's panic sign is hidden.
	/// </summary>
	GameObject mCollectedPropClone;

	/// <summary>
	/// Its transform is scaled uniformly by the size ratio computed in Update, capped at 2.4.
	/// </summary>
	Animator mKatamariScaleAnimator;
	/// <summary>
	/// Public, so it may already be set; otherwise SetupKatamariScaleElement looks for a "SizeText"
	/// sibling.
	/// </summary>
	public Text	mKatamariSizeText;
	/// <summary>
	/// Points at the clear-size label in most game types; for THEME_OBJECTS, InitCounterTarget
	/// binds it to the counter label that Update rewrites each frame.
	/// </summary>
	Text	mKatamariMaxSizeText;
	Text	mKatamariMaxUnitText;
	float mKatamariScaleDefault = 20f;	// got from animator
	float mKatamariScaleTarget = 30f;
	float mKatamariScaleMax = 40f;

	/// <summary>
	/// Clock hand rotated by UpdateTimer; face 01 is shown above one minute and face 02 during the
	/// last minute.
	/// </summary>
	RectTransform mTimerHand;
	RectTransform mTimerFace01;
	RectTransform mTimerFace02;

	public Text	mCollectedPropName;
	Text	mCollectedPropSize;
	/// <summary>
	/// Name window, hidden at setup and shown by ShowCollectedProp, whose width follows the name
	/// text.
	/// </summary>
	GameObject	mCollectedPropWindow;

	/// <summary>
	/// Rest pose of the HUD clone, copied from the canvas placeholder; each jump reset returns the
	/// clone to it.
	/// </summary>
	private Quaternion baseJumpRotation = Quaternion.identity;
	private Vector3 baseJumpPosition = Vector3.zero;
	/// <summary>
	/// Start and end points of the current jump lerp in the clone's local space.
	/// </summary>
	private Vector3 startJumpPosition = Vector3.zero;
	private Vector3 goalJumpPosition = Vector3.zero;

	/// <summary>
	/// Jump camera state seen last frame; END means the jump camera is not active. A change
	/// triggers the per-state resets in OujiJumpAction.
	/// </summary>
	private Player.eCameraState cameraState = Player.eCameraState.END;

	/// <summary>
	/// Axis of baseJumpRotation, around which the 180 jump spins the clone starting from baseAngle.
	/// </summary>
	private Vector3 baseAxis = Vector3.zero;

	/// <summary>
	/// These singletons are resolved in field initializers, so they are looked up when the
	/// component instance is created, before Awake runs.
	/// </summary>
	private PMod.Gameplay.PModGameplay gameplay = SingletonMonoBehaviour<PMod.Gameplay.PModGameplay>.Instance;
	private PMod.EventBus eventBus = SingletonMonoBehaviour<PMod.EventBus>.Instance;
	private PMod.Splits.SplitTimer splitTimer = SingletonMonoBehaviour<PMod.Splits.SplitTimer>.Instance;

	/// <summary>
	/// VS escape indicators copied from the HUD controller in InitVsMode; index 0 and 1 follow the
	/// separation-ratio mapping in Update.
	/// </summary>
	public GameObject[] objVSEscape;
	public GameObject[] objVSEscapeOn;
	public GameObject[] objVSEscapeOff;
	public GameObject objVSContinue;
	public GameObject objVSResult;
	public GameObject objVSPause;
	public GameObject objVSMask;

	/// <summary>
	/// Copy of the controller's guide array, made only when that array is not null.
	/// </summary>
	public GameObject[]	objVsGuide;

	/// <summary>
	/// Last katamariRadius[0] shown; Awake sets it to -1 so the first frame always writes the size.
	/// </summary>
	float oldSizeInCentimetres;
	/// <summary>
	/// Last gWork.f32SeparateRatio handled; the escape indicators are reshuffled only when it
	/// changes.
	/// </summary>
	float oldSeparateRatio;

	const float _CAM_Z = 19f;
	const float _CAM_Y = 5f;

	/// <summary>
	/// True until the first Update that finds a HUD controller; all wiring runs once at that point.
	/// </summary>
	bool isInit;
	/// <summary>
	/// Mirrors GameDebug.canDisplayFPS so a toggle can be detected.
	/// </summary>
	bool isDispFPS = false;
	/// <summary>
	/// Leader-line image stretched from its own position toward the collected object on screen.
	/// </summary>
	GameObject		objLine;
	/// <summary>
	/// Animator on the final-seconds text, restarted on each new second in UpdateTimer.
	/// </summary>
	Animator		animSecTimer;
	/// <summary>
	/// Clone position at game-over step 0, the start of the game-over lerp.
	/// </summary>
	Vector3			srcPos;

	#endregion

	#region Variable

	public TextMeshProUGUI fpsLabel;

	GlobalWork gWork;
	GlobalManager gMan;

	/// <summary>
	/// Frames counted since the FPS label was last written.
	/// </summary>
	float frameCount;
	/// <summary>
	/// Time at which the next FPS reading is due.
	/// </summary>
	float fpsNextTime;
	/// <summary>
	/// Last minute or second value written by UpdateTimer, shared by both modes; -1 forces the
	/// first write.
	/// </summary>
	int lastDisplayedTime = -1;
	/// <summary>
	/// Last counter value shown; -1 makes the first reading count as a change, which shows the star
	/// effect.
	/// </summary>
	int lastCounterValue = -1;

	#endregion

	#region LifeSequence

	/// <summary>
	/// Registers this instance as gWork.manHUD and resets per-scene flags. All object wiring waits
	/// for Update, which stays in its init branch until gWork.manGame.hudController is non-null.
	/// </summary>
	void Awake () {
		oldSizeInCentimetres = -1f;

		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
		gWork.manHUD = this;
		isDispFPS = false;
		fpsNextTime  =  Time.time + 1f;
		isGameOver = false;
		stepGameOver = 0;
		isSetUIKatamariEnable = true;
		isInit = true;

		if( objKira != null ) {
			objKira.SetActive( false );
		}
		objKiraCount = 0;

		mHUDLoaded = true;
		// Replaced with two empty slots, which SetupCharacterElement fills by canvas name; a slot
		// stays null if its canvas is absent.
		objVSHUDPrince = new GameObject[2];
		isTimerDispEnable = true;
	}

	/// <summary>
	/// Outside the tutorial, allocates a 256 by 256 render texture with a 16-bit depth buffer and
	/// then waits one frame.
	/// </summary>
	IEnumerator Start() {
		if( gWork.playMission != DefineEnum.GAMEINFO_MIS.TUTORIAL ) {
			renderTexture_mono = new RenderTexture(256, 256, 16);
			mHUDLoaded = true;
			yield return null;
		}
	}

	#endregion

	#region Method

	// update for ouji move
	void OujiJumpAction() {

		// Mirrors player 0's jump state on mCharacterClone[0]. A 180 jump bobs and spins it, the
		// jump camera mode raises and lowers it with eased motion, and any change of state snaps
		// it back to its rest pose first.
		Player player = gWork.player[0];

		if( mCharacterClone == null || player == null ) {
			return;
		}

		// jump finish
		if( ( isJump180 != player.IsJump180 )
		 || ( isBrake != player.IsBrake ) ) {
			// When either flag flips compared with last frame, the clone returns to its rest pose,
			// so each jump or brake starts from rest.
			startJumpPosition = baseJumpPosition;
			mCharacterClone[0].transform.localRotation = baseJumpRotation;
			mCharacterClone[0].transform.localPosition = baseJumpPosition;
		}

		// 180 Jump
		if( player.IsJump180 ) {

			// Bob height: PingPong of Jump180Time times 2 rises 0 to 1 and back as Jump180Time
			// goes 0 to 0.5 to 1, scaled to 40 units. E.g. 0.25 gives PingPong(0.5) = 0.5, so the
			// clone is 20 units up.
			startJumpPosition.y = baseJumpPosition.y + Mathf.Lerp( 0f, 40f, Mathf.PingPong( player.Jump180Time * 2f, 1f ) );
			mCharacterClone[0].transform.localPosition = startJumpPosition;

			// Spins 360 degrees per unit of Jump180Time away from the rest angle, e.g. baseAngle
			// minus 180 at 0.5.
			float angle = baseAngle - 360f * player.Jump180Time;
			mCharacterClone[0].transform.localRotation = Quaternion.AngleAxis( angle, baseAxis );
		}

		// Stored after use so the comparison at the top of the next call detects transitions.
		isBrake = player.IsBrake;
		isJump180 = player.IsJump180;

		// The jump camera is mirrored only while the game is neither over nor cleared; otherwise
		// the else branch restores the rest pose once.
		if( ( player.GetCameraMode() == Player.eCameraMode.GAMECAM_MODE_JUMP ) && ( gWork.u8State != DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_GAMEOVER ) && ( gWork.u8State != DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_GAMECLEAR ) ) {

			#region Camera action check

			Player.eCameraState currentCameraState = player.GetCameraState();

			switch ( currentCameraState ) {
			// UP position
			case Player.eCameraState.GC_JUMPSTAT_UP:
				// reset state
				if( cameraState != currentCameraState ) {
					// On the first frame of UP: snap to rest, aim 270 units above rest and restart
					// jumpTime.
					mCharacterClone[0].transform.localPosition = baseJumpPosition;
					mCharacterClone[0].transform.localRotation = baseJumpRotation;
					startJumpPosition = baseJumpPosition;
					goalJumpPosition = baseJumpPosition;
					goalJumpPosition.y += 270f;
					jumpTime = 0f;
				}

				// jumpTime is capped at 1, and times 1.5 reaches the full rise after about 0.67 s;
				// a quadratic ease-out slows the clone near the top.
				jumpTime = Mathf.Clamp( jumpTime + Time.deltaTime, 0f, 1f );
				float upratio = Mathf.Clamp( jumpTime * 1.5f, 0f, 1f );
				upratio = MyGame.MyUtility.EasingOutF( MyGame.MyUtility.EasingType.Quadratic, upratio, 0f, 1f, 1f );
				mCharacterClone[0].transform.localPosition = Vector3.Lerp( startJumpPosition, goalJumpPosition, upratio );
				break;
			case Player.eCameraState.GC_JUMPSTAT_STAY:
				// STAY clears jumpTime, so a following DOWN starts its descent timing from zero.
				jumpTime = 0f;
				break;
			case Player.eCameraState.GC_JUMPSTAT_DOWN:
				// reset state
				if( cameraState != currentCameraState ) {
					// DOWN starts from wherever the clone is now, usually the raised UP height.
					// When DOWN follows without a STAY, elapsed time is mirrored as 1 minus
					// jumpTime.
					startJumpPosition = mCharacterClone[0].transform.localPosition;
					goalJumpPosition = baseJumpPosition;
					if( jumpTime != 0f ) {
						jumpTime = 1f - jumpTime;
					}
				}

				jumpTime = Mathf.Clamp( jumpTime + Time.deltaTime, 0f, 1f );
				float downratio = Mathf.Clamp( jumpTime * 1.5f, 0f, 1f );
				// A quadratic ease-in accelerates the descent toward the rest position.
				downratio = MyGame.MyUtility.EasingInF( MyGame.MyUtility.EasingType.Quadratic, downratio, 0f, 1f, 1f );

				mCharacterClone[0].transform.localPosition = Vector3.Lerp( startJumpPosition, goalJumpPosition, downratio );
				break;
			}
			// Remembered so the per-state resets fire only on the first frame of each state.
			cameraState = currentCameraState;
			#endregion
		}
		else {
			// On leaving jump mode the rest pose is restored once, and END stops it from
			// repeating.
			if( cameraState != Player.eCameraState.END ) {
				mCharacterClone[0].transform.localPosition = baseJumpPosition;
				mCharacterClone[0].transform.localRotation = baseJumpRotation;
			}
			cameraState = Player.eCameraState.END;
		}
	}

	//--------------------------------------------------------------------------------------
	/*!
	*	@brief	set up characters for HUD
	*/
	//--------------------------------------------------------------------------------------
	void SetupCharacterElement()
	{
		// Builds HUD copies of each player's current character, then scans the canvases by name to
		// place them. Pause copies go under PauseCursorCanvas3D, and per-player clones take the
		// place of each canvas's "Prince" placeholder, which is hidden. It needs gWork.player
		// filled and runs once from Update's init.
		mCharacterClone = new GameObject[2];
		mAnimatorClone = new Animator[2];
		mCharacterPauseCloneOn = new GameObject[2];
		mCharacterPauseCloneOff = new GameObject[2];

		transJungleBoard = new Transform[2];

		// The arrays hold two entries, so Define.PLAYER_1 and PLAYER_2 must index within 0 and 1.
		for ( int i = Define.PLAYER_1; i <= Define.PLAYER_2; i++ ) {
			mCharacterClone[ i ] = null;
			mAnimatorClone[ i ] = null;

			if ( gWork.player[ i ] != null ) {
				Player player = gWork.player[ i ];
				GameObject target = player.GetCurrentCharacter();
				if ( target == null ) {
					continue;
				}

				// The clone and its Animator go to the player's CharacterAnimationController
				// through SetClone.
				mCharacterClone[ i ] = Instantiate( target );
				mCharacterClone[ i ].name = "HUD_CharacterClone";

				mAnimatorClone[ i ] = mCharacterClone[ i ].GetComponent<Animator>();

				CharacterAnimationController animController = player.GetComponent<CharacterAnimationController>();
				animController.SetClone( mCharacterClone[ i ], mAnimatorClone[ i ] );

				// VS only: two more copies per player, for the pause screen's on and off states,
				// on the HUDTop layer.
				if( gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS ) {
					mCharacterPauseCloneOn[ i ] = Instantiate( target );
					mCharacterPauseCloneOff[ i ] = Instantiate( target );
					Define.SetLayer( mCharacterPauseCloneOn[ i ], LayerMask.NameToLayer( "HUDTop" ), true );
					Define.SetLayer( mCharacterPauseCloneOff[ i ], LayerMask.NameToLayer( "HUDTop" ), true );

					// The main clone's jungle board is kept for per-frame facing, and the boards
					// of the pause copies are reset to no rotation.
					transJungleBoard[ i ] = mCharacterClone[ i ].transform.Find( "JungleBoard(Clone)" );

					Transform jb;
					jb = mCharacterPauseCloneOn[ i ].transform.Find( "JungleBoard(Clone)" );
					if( jb != null ) {
						jb.localRotation = Quaternion.identity;
					}
					jb = mCharacterPauseCloneOff[ i ].transform.Find("JungleBoard(Clone)");
					if( jb != null ) {
						jb.localRotation = Quaternion.identity;
					}
				}
			}
		}

		// candidate to HUD
		Canvas[] canvasList = GameObject.FindObjectsOfType<Canvas>();

		// FindObjectsOfType without includeInactive returns only active canvases, so a canvas that
		// is inactive at init gets no clone.
		foreach( var canvas in canvasList ) {

			int playerIndex = -1;

			if( canvas.name.Equals( "PauseCursorCanvas3D" ) ) {
				objVSPausePrinceOn = new GameObject[2];
				objVSPausePrinceOff = new GameObject[2];

				for( int i = 0; i < 2; i++ ) {
					objVSPausePrinceOn[i] = canvas.gameObject.transform.Find("PrinceOn" + (1 + i) + "P").gameObject;
					objVSPausePrinceOff[i] = canvas.gameObject.transform.Find("PrinceOff" + (1 + i) + "P").gameObject;

					CloneData cd = new CloneData();
					cd.mParent = canvas.transform;
					cd.mPosition = new Vector3( 0f, 0f, 0f );
					// Pause copies sit at the canvas origin, turned 180 degrees about y, at unit
					// scale, on the placeholder's layer.
					cd.mRotation = Quaternion.Euler( 0f, 180f, 0f );
					cd.mScale = new Vector3( 1f, 1f, 1f );
					cd.mLayer = objVSPausePrinceOn[i].layer;

					objVSPausePrinceOn[i].SetActive( false );
					CloneElement( mCharacterPauseCloneOn[i], cd );
					// SetParent with worldPositionStays false keeps the local pose CloneElement
					// just set, now relative to the PrinceOn or PrinceOff object.
					mCharacterPauseCloneOn[i].transform.SetParent( objVSPausePrinceOn[i].transform, false );

					objVSPausePrinceOff[i].SetActive( false );
					CloneElement( mCharacterPauseCloneOff[i], cd );
					mCharacterPauseCloneOff[i].transform.SetParent( objVSPausePrinceOff[i].transform, false );

					gMan.OujiEquipItem(mCharacterPauseCloneOn[i]);
					gMan.OujiEquipItem(mCharacterPauseCloneOff[i]);
				}
			}
			else if ( canvas.name.Equals ( "PrinceCanvas3D_1P" ) ) {
				playerIndex = 0;
				objVSHUDPrince[0] = canvas.gameObject;
			}
			else if ( canvas.name.Equals ( "PrinceCanvas3D_2P" ) ) {
				playerIndex = 1;
				objVSHUDPrince[1] = canvas.gameObject;
			}
			else if ( canvas.name == "PrinceCanvas3D" ) {
				// The single-player canvas maps to player 0.
				playerIndex = 0;
			}

			if( playerIndex != -1 ) {
				// The "Prince" placeholder's local pose and layer are copied into the clone data;
				// the placeholder is then hidden so the clone takes its place.
				Transform cloneTarget = canvas.transform.Find ( "Prince" );

				CloneData cd = new CloneData();
				cd.mParent = canvas.transform;

				cd.mPosition = cloneTarget.transform.localPosition;
				cd.mRotation = cloneTarget.transform.localRotation;
				cd.mScale = cloneTarget.transform.localScale;
				cd.mLayer = cloneTarget.gameObject.layer;
				cloneTarget.gameObject.SetActive( false );

				CloneElement( mCharacterClone[ playerIndex ], cd );

				// Records the rest pose, and its angle-axis form, for OujiJumpAction's resets and
				// its 180 spin.
				baseJumpPosition = cd.mPosition;
				baseJumpRotation = cd.mRotation;
				baseJumpRotation.ToAngleAxis( out baseAngle, out baseAxis );

			}
		}

		// Moves each existing main clone onto the HUDTop layer after CloneElement gave it the
		// placeholder's layer.
		for( int i = 0; i < 2; i++ ) {
			if( mCharacterClone[ i ] != null ) {
				Define.SetLayer( mCharacterClone[ i ], LayerMask.NameToLayer( "HUDTop" ), true );
			}
		}
	}

	//--------------------------------------------------------------------------------------
	/*!
	*	@brief	set up collected prop for HUD
	*/
	//--------------------------------------------------------------------------------------
	void SetupCollectedPropElement() {
		// candidate to HUD
		Canvas[] canvasList = GameObject.FindObjectsOfType<Canvas>();

		// Finds the PropCanvas3D canvas and records its "Prop" placeholder's pose and layer as the
		// template for each collected-prop clone, then caches and hides the popup widgets. Running
		// it sets mCollectedPropCloneData.mParent, which the single-player path of Update needs
		// before it proceeds.
		foreach( var canvas in canvasList ) {

			if( canvas.name.Equals( "PropCanvas3D" ) == false ) {
				continue;
			}

			Transform cloneTarget = canvas.transform.Find ( "Prop" );

			// The CanvasGroup on the canvas's parent fades the whole popup at once.
			collectedCanvasGroup = canvas.transform.parent.gameObject.GetComponent<CanvasGroup>();

			MeshCollider cloneTargetCollider = cloneTarget.GetComponentInChildren<MeshCollider>();
			if( cloneTargetCollider != null && cloneTargetCollider.sharedMesh != null ) {
				mCloneTargetBounds = cloneTargetCollider.sharedMesh.bounds.size;
			}

			mCollectedPropCloneData.mParent = canvas.transform;
			mCollectedPropCloneData.mPosition = cloneTarget.transform.localPosition;
			mCollectedPropCloneData.mRotation = cloneTarget.transform.localRotation;
			mCollectedPropCloneData.mLayer = cloneTarget.gameObject.layer;

			// GameObject.Find only finds active objects, so these lookups must run before the
			// window and the circle are deactivated below.
			GameObject collectedPropName = GameObject.Find("Circle_back0/CollectedPropName");
			mCollectedPropName = collectedPropName.GetComponent<Text>();

			GameObject collectedPropSize = GameObject.Find("Circle_back0/CollectedPropSize");
			mCollectedPropSize = collectedPropSize.GetComponent<Text>();
			mCollectedPropWindow = GameObject.Find ( "window_name" );
			mCollectedPropWindow.SetActive ( false );

			cloneTarget.gameObject.SetActive( false );

			objWarningBack = canvas.transform.Find( "ItemCircleSet/WarningSet").gameObject;
			objWarningBack.SetActive( false );
			objWarningEx = canvas.transform.Find( "ItemCircleSet/WarningSet/panicSign").gameObject;

			objCollectBack = canvas.transform.Find( "ItemCircleSet/Circle_back0" ).gameObject;
			objCollectBack.SetActive( false );
			// Two levels above Circle_back0; Update toggles it as the popup base.
			objCollectBase = objCollectBack.transform.parent.parent.gameObject;

			// Takes the RawImage of the first sibling of the canvas whose name starts with
			// "CollectProp_2D".
			for ( int i = 0; i < canvas.transform.parent.childCount; i++ ) {
				Transform current = canvas.transform.parent.GetChild(i);
				if ( current.name.StartsWith("CollectProp_2D") ) {
					rImage_mono = current.GetComponent<RawImage>();
					break;
				}
			}
		}
	}

	//--------------------------------------------------------------------------------------
	/*!
	*	@brief	set up katamari diameter for HUD
	*/
	//--------------------------------------------------------------------------------------
	void SetupKatamariScaleElement( RectTransform parent )  {
		// Takes the first Animator below parent as the scaling icon. It looks for a "SizeText"
		// sibling of parent only when no size text is set yet.
		mKatamariScaleAnimator = parent.GetComponentInChildren<Animator>();
		if( mKatamariSizeText == null ) {
			Transform katamariScale = parent.parent.Find( "SizeText" );
			if( katamariScale != null ) {
				mKatamariSizeText = katamariScale.GetComponent<Text>();
			}
		}
	}

//--------------------------------------------------------------------------------------
	/*!
	*	@brief	set up kata timer for HUD
	*/
	//--------------------------------------------------------------------------------------
	public void SetupKatamariTimerElement( RectTransform parent, bool showClock, bool changeAnimator=true )  {

		// Binds the timer widgets under parent. CountDown becomes gWork.textTimeTarget[1] for
		// minutes, and CountDown_last becomes [0] for the final seconds, with its Animator. Both
		// start hidden when changeAnimator is true. Face 01 starts shown and face 02 hidden, and
		// showClock false hides the hand and both faces.
		Transform trans = parent.Find( "CountDown" );
		if ( trans != null ) {
			// load kata count text
			gWork.textTimeTarget[1] = trans.gameObject.GetComponent<Text>();
			if ( changeAnimator ) {
				// disable at first
				gWork.textTimeTarget[1].gameObject.SetActive( false );
			}
		}
		trans = parent.Find( "CountDown_last" );
		if ( trans != null ) {
			// load result count text
			gWork.textTimeTarget[0] = trans.gameObject.GetComponent<Text>();
			if ( changeAnimator ) {
				// disable at first
				gWork.textTimeTarget[0].gameObject.SetActive( false );
			}

			animSecTimer = gWork.textTimeTarget[0].gameObject.GetComponent<Animator>();
		}

		Transform timerhand = parent.Find( "I_TimerHand" );
		if ( timerhand != null ) {
			mTimerHand = timerhand.GetComponent<RectTransform>();
		}

		Transform timerface_01 = parent.Find( "I_TimerFace_01" );
		if ( timerface_01 != null ) {
			mTimerFace01 = timerface_01.GetComponent<RectTransform>();
			mTimerFace01.gameObject.SetActive( true );
		}

		Transform timerface_02 = parent.Find( "I_TimerFace_02" );
		if ( timerface_02 != null ) {
			mTimerFace02 = timerface_02.GetComponent<RectTransform>();
			mTimerFace02.gameObject.SetActive( false );
		}

		if ( showClock == false ) {
			mTimerHand.gameObject.SetActive( false );
			mTimerFace01.gameObject.SetActive( false );
			mTimerFace02.gameObject.SetActive( false );
		}
	}

	//--------------------------------------------------------------------------------------
	/*!
	*	@brief	FPS display update
	*/
	//--------------------------------------------------------------------------------------
	void UpdateFpsCounter()
	{
		// Counts frames, and once per second while the debug FPS flag is on writes the count to
		// fpsLabel. fpsNextTime advances by exactly one second rather than to now plus one, so
		// readings stay on the same one-second grid.
		++frameCount;

		if ( ( GameDebug.canDisplayFPS != isDispFPS ) ) {

			isDispFPS = GameDebug.canDisplayFPS;
			if( fpsLabel.gameObject.activeSelf != isDispFPS ) {
				fpsLabel.gameObject.SetActive( isDispFPS );
			}

			// A toggle of the flag restarts the window, so the first reading after showing covers
			// a full second.
			frameCount = 0;
			fpsNextTime  =  Time.time + 1f;
		}

		if( isDispFPS && Time.time >= fpsNextTime )
		{
			if( isDispFPS && ( fpsLabel != null ) )  {
				fpsLabel.SetText ( "FPS {0}", frameCount );
			}
			frameCount = 0;
			fpsNextTime++;
		}
	}

	//--------------------------------------------------------------------------------------
	/*!
	*	@brief	init for HUD (game clear counter and so on )
	*/
	//--------------------------------------------------------------------------------------
	void InitClearSizeText( DefineEnum.GI_GAMETYPE gameType) {
		// THEME_OBJECTS hides the max-size label. Otherwise it shows f32ClearDiameter in
		// centimetres, or in metres from 100 up. E.g. 150 gives "1.5m", 42.3 gives "42.3cm", and
		// 200 gives "2m", because "#.#" drops a zero decimal.
		if( gameType == DefineEnum.GI_GAMETYPE.THEME_OBJECTS ) {
			gWork.manGame.hudController.objMaxSizeText.SetActive(false);
		}else {
			mKatamariMaxSizeText = gWork.manGame.hudController.objMaxSizeText.GetComponent<Text>();
			float from = gWork.f32ClearDiameter;
			mKatamariMaxSizeText.text = from >= 100f ? (from / 100f).ToString("#.#") + "m" : (from).ToString("#.#") + "cm";
		}
	}

	//--------------------------------------------------------------------------------------
	/*!
	*	@brief	init for HUD (katamari diameter)
	*/
	//--------------------------------------------------------------------------------------
	void InitKatamariScaleDisplay( DefineEnum.GI_GAMETYPE gameType) {
		HUDController hud = gWork.manGame.hudController;

		// When the gameplay module hides the current size, both the scale icon and the size set
		// are switched off; otherwise the scale animator and text are bound.
		if (gameplay.ShouldHideCurrentSize()) {
			hud.transKatamariScale.gameObject.SetActive(false);
			hud.objSetSize.SetActive(false);
		}
		else {
			SetupKatamariScaleElement(hud.transKatamariScale);
		}
	}

	//--------------------------------------------------------------------------------------
	/*!
	*	@brief	init for HUD (theme counter target)
	*/
	//--------------------------------------------------------------------------------------
	void InitCounterTarget( DefineEnum.GI_GAMETYPE gameType ) {
		// Sets up objHUDTarget2 by game type. CLEAR_OBJECTS shows it with the max-size labels
		// hidden. THEME_OBJECTS shows it, sets the unit label and binds mKatamariMaxSizeText to
		// the counter label. Any other type hides it. Children 4 and 5 are addressed by position,
		// so their order in the hierarchy matters.
		HUDController hud = gWork.manGame.hudController;
		DefineEnum.GAMEINFO_MIS mission = gWork.playMission;
		GameObject targetObj2 = gWork.objHUDTarget2;

		if( gameType == DefineEnum.GI_GAMETYPE.CLEAR_OBJECTS ) {
			targetObj2.SetActive( true );

			hud.objKatamariMaxSizeText.SetActive( false );
			hud.objKatamariMaxSizeText2.SetActive( false );
			// 全タグサイン
			targetObj2.transform.GetChild( 4 ).gameObject.SetActive( false );
			// 全デコサイン
			targetObj2.transform.GetChild( 5 ).gameObject.SetActive( false );
			// Both signs were switched off above, so at most the one matching URSA or TAURUS comes
			// back on.
			switch (mission) {
				case DefineEnum.GAMEINFO_MIS.URSA:
					targetObj2.transform.GetChild(4).gameObject.SetActive(true);
					break;
				case DefineEnum.GAMEINFO_MIS.TAURUS:
					targetObj2.transform.GetChild(5).gameObject.SetActive(true);
					break;
			}
		}else if( gameType == DefineEnum.GI_GAMETYPE.THEME_OBJECTS ) {
			targetObj2.SetActive( true );

			mKatamariMaxSizeText = hud.objKatamariMaxSizeText.GetComponent<Text>();
			hud.objKatamariMaxSizeText2.GetComponent<Text>().text = gMan.GetPropUnit();
			hud.objKatamariMaxSizeText.SetActive( true );
			hud.objKatamariMaxSizeText2.SetActive( true );
		}else {
			targetObj2.SetActive( false );
		}
	}

	//--------------------------------------------------------------------------------------
	/*!
	*	@brief	init for HUD
	*/
	//--------------------------------------------------------------------------------------
	void InitHudScore( DefineEnum.GI_GAMETYPE gameType ) {
		// Reads gWork.objHUDTarget2, which Update assigns just before calling this in
		// single-player setup.
		InitClearSizeText( gameType );
		InitKatamariScaleDisplay( gameType );
		InitCounterTarget( gameType );
	}

	//--------------------------------------------------------------------------------------
	/*!
	*	@brief	init vs mode
	*/
	//--------------------------------------------------------------------------------------
	void InitVsMode() {
		// Copies VS widget references from the HUD controller into this component and into gWork,
		// and hides the continue prompt, the message arrows, the mask and all escape indicators so
		// the VS branch of Update can turn them on. It indexes three message arrows and two
		// entries of each escape array.
		HUDController hud = gWork.manGame.hudController;
		// KB disp off
		hud.objContinue.SetActive( false );
		for( int i = 0; i < hud.objMsgArrow.Length; i++ ) {
			hud.objMsgArrow[i].SetActive( false );
		}
		hud.objMsgArrowResult.SetActive( false );


		objVSPause = hud.objVSPause;

		objVSEscape = hud.objVSEscape;
		objVSEscapeOn = hud.objVSEscapeOn;
		objVSEscapeOff = hud.objVSEscapeOff;

		objVSContinue = hud.objContinue;

		objVSResult = hud.objVSResult;

		objVSMask = hud.objVSMask;

		if( hud.objVsGuide != null ) {
			objVsGuide = new GameObject[hud.objVsGuide.Length];
			for( int i = 0; i < hud.objVsGuide.Length; i++ ) {
				objVsGuide[i] = hud.objVsGuide[i];
			}
		}

		objVSMask.SetActive( false );

		animVsMsg = new Animator[3];

		// Only the first three arrows get animator entries.
		for( int i = 0; i < 3; i++ ) {
			animVsMsg[i] = hud.objMsgArrow[i].GetComponent<Animator>();
		}

		for( int i = 0; i < 2; i++ ) {
			hud.objVSEscape[i].SetActive(false);
			hud.objVSEscapeOn[i].SetActive(false);
			hud.objVSEscapeOff[i].SetActive(false);
		}

		gWork.objVsMsgArrow = hud.objMsgArrow;
		gWork.animVsScale = hud.animVSScale;
		gWork.objVsMsgArrowResult = hud.objMsgArrowResult;
		gWork.objVsContinue = hud.objContinue;
	}

	/// <summary>
	/// Strips the HUD for the ending speedrun: the target panels, scale icon, size text, clock and
	/// character clones are hidden, and so is the first active Image named "Prince". It needs the
	/// timer widgets bound, so Update calls it after SetupKatamariTimerElement.
	/// </summary>
	void InitSpeedrunEnding() {
		HUDController hud = gWork.manGame.hudController;

		// 目標物全種類ラベル
		gWork.objHUDTarget.SetActive(false);
		// 全クリア目標大きさ
		gWork.objHUDTarget2.SetActive(false);
		// とどめのてまり指定
		gWork.objHUDTarget3.SetActive(false);

		hud.transKatamariScale.gameObject.SetActive(false);
		mKatamariSizeText?.gameObject.SetActive(false);

		mTimerFace01.gameObject.SetActive(false);
		mTimerFace02.gameObject.SetActive(false);
		mTimerHand.gameObject.SetActive(false);

		foreach (GameObject obj in mCharacterClone) {
			if (obj == null) continue;
			obj.SetActive(false);
		}

		// Stops at the first active Image named "Prince"; inactive ones are not returned by
		// FindObjectsOfType.
		Image[] images = FindObjectsOfType<Image>();
		foreach (Image image in images) {
			if (image.name == "Prince") {
				image.gameObject.SetActive(false);
				break;
			}
		}
	}
	#endregion

	/// <summary>
	/// Runs the one-time HUD wiring, then the per-frame VS or single-player display logic. The
	/// single-player branch returns early while its setup has not run, during game-state init, at
	/// game over and during the gWork.isOujiGameOver sequence. Those frames skip the shared
	/// player-alpha, timer and canvas steps at the end.
	/// </summary>
	void Update()
	{
		var gameType = gameplay.ActiveCategoryGameType();
		var missionId = gWork.playMission;
		var deltaTime = Time.deltaTime;

		#region HUD_init
		// One-time wiring. If the controller is still null, the whole frame returns and isInit
		// stays true, so it retries next frame.
		if ( isInit ) {

			HUDController hud = gWork.manGame.hudController;

			if ( hud != null ) {
				// The prop camera stays off until ShowCollectedProp needs it.
				PropCamera = hud.propCamera;
				PropCamera.gameObject.SetActive( false );

				HUDCamera = hud.hudCamera;
				gWork.camUI = HUDCamera;
				gWork.camUITop = hud.topCamera;
				gWork.feedBackEffect = hud.topCamera.gameObject.GetComponent<FeedbackEffect>();
				// The simulation shows the collected prop and the game over on this HUD (HUDManager[0]).
				FindObjectOfType<PS2KatamariSimulation>().HUDManager = new[] { this };

				objUIGameTimer = hud.transUIGameTimer.gameObject;
				// Clock visibility comes from the gameplay module; a shown timer also turns on
				// gWork.u8SwTargetTimeNum, which enables UpdateTimer below.
				SetupKatamariTimerElement( hud.transUIGameTimer, gameplay.ShouldShowClock( missionId ) );
				if (gameplay.ShouldShowTimer(missionId)) {
					gWork.u8SwTargetTimeNum = Define.ON;
				}

				fpsLabel = hud.objFpsLabel.GetComponent<TextMeshProUGUI>();
				hud.objFpsLabel.SetActive( false );

				// Depth-only clear keeps the colour already drawn by the game cameras, so the HUD
				// renders on top of them.
				HUDCamera.clearFlags = CameraClearFlags.Depth;

				SetupCharacterElement();

				objUICanvas = hud.objUICanvas;

				// Unity expects a single active AudioListener, so the one on the HUD camera is
				// switched off.
				AudioListener listener = HUDCamera.GetComponent<AudioListener>();
				if ( listener ) {
					listener.enabled = false;
				}

				if( gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS ) {
					InitVsMode();
				}else {

					// Single-player setup: the top camera renders after depth 0 cameras, then the
					// popup, targets and score widgets are bound.
					gWork.camUITop.depth = 1f;

					SetupCollectedPropElement();

					gMan.objHUDFade				= hud.objHUDFade;

					objEarth					= hud.objEarth;
					objLine                     = hud.objLine;

					objUIKatamari               = hud.objUIKatamari;

					gWork.objHUDTarget = hud.objHUDTarget;

					gWork.objHUDTarget2 = hud.objHUDTarget2;

					gWork.objHUDTarget3 = hud.objHUDTarget3;

					objKira						= hud.objKira;
					// The leader line and the first target label start hidden.
					objLine.SetActive(false);
					gWork.objHUDTarget.SetActive(false);

					if( gWork.u8GameMode == DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL && hud.tutorialDisable != null ) {
						for( int i = 0; i < hud.tutorialDisable.Length; i++ ) {
							hud.tutorialDisable[i].SetActive( false );
						}
					}
					InitHudScore( gameType );
				}
				// The speedrun strip runs after the normal setup, because it hides widgets that
				// setup has just bound.
				if (missionId == DefineEnum.GAMEINFO_MIS.ENDING && gameplay.enableEndingSpeedrun) {
					InitSpeedrunEnding();
				}

				isInit = false;

				// Emitted once, when wiring has completed.
				eventBus.Emit(PMod.VOID_EVENT.GAME_HUD_START);
			}
			else {
				return;
			}
		}
		UpdateFpsCounter();
		// Starts true and becomes false in single-player when the current player's view mode is 2
		// or the game is paused; it drives the katamari UI alpha.
		bool isControllRSetting = true;

		if ( gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS ) {

			// The look target shares the board's x and y and takes the HUD camera's z, so the
			// board's forward axis points straight along z toward the camera plane.
			for ( int i = 0; i < 2; i++ ) {
				if ( transJungleBoard[i] != null ) {
					transJungleBoard[i].LookAt( new Vector3( transJungleBoard[i].position.x, transJungleBoard[i].position.y, HUDCamera.transform.position.z ) );
				}
			}

			// While paused, the escape indicators are hidden; while frozen, nothing here changes.
			if( gWork.u8Pause != 0 ) {
				for( int i = 0; i < 2; i++ ) {
					if( objVSEscape[i].activeSelf ) {
						objVSEscape[i].SetActive( false );
					}
				}
			}
			else if( gWork.u8SwFreeze == 0 ) {

				// A separation ratio of exactly 1.1 selects player index 1 and exactly -1.1
				// selects index 0; any other value means no escape.
				int currentEscapeIndex = -1;
				if( gWork.f32SeparateRatio == 1.1f ) {
					currentEscapeIndex = 1;
				} else if( gWork.f32SeparateRatio == -1.1f ) {
					currentEscapeIndex = 0;
				}

				if( ( currentEscapeIndex != -1 ) && !objVSEscape[currentEscapeIndex].activeSelf ) {
					objVSEscape[currentEscapeIndex].SetActive( true );
				}

				// On a change, either all indicators are hidden or only the chosen one stays
				// shown.
				if( gWork.f32SeparateRatio != oldSeparateRatio ) {

					if( currentEscapeIndex == -1 ) {

						for( int i = 0; i < 2; i++ ) {
							if( objVSEscape[i].activeSelf ) {
								objVSEscape[i].SetActive( false );
							}
						}
					} else {

						if( !objVSEscape[currentEscapeIndex].activeSelf ) {
							objVSEscape[currentEscapeIndex].SetActive( true );
						}
						if( objVSEscape[1 - currentEscapeIndex].activeSelf ) {
							objVSEscape[1 - currentEscapeIndex].SetActive( false );
						}
					}
					oldSeparateRatio = gWork.f32SeparateRatio;
				}

				// The chosen player's indicator shows its On or Off variant according to that
				// player's isControllerOn.
				if ( currentEscapeIndex != -1 ) {
					if( gWork.player[currentEscapeIndex].isControllerOn ) {
						if( !objVSEscapeOn[currentEscapeIndex].activeSelf ) {
							objVSEscapeOn[currentEscapeIndex].SetActive( true );
						}
						if( objVSEscapeOff[currentEscapeIndex].activeSelf ) {
							objVSEscapeOff[currentEscapeIndex].SetActive( false );
						}
					}else {
						if( !objVSEscapeOff[currentEscapeIndex].activeSelf ) {
							objVSEscapeOff[currentEscapeIndex].SetActive( true );
						}
						if( objVSEscapeOn[currentEscapeIndex].activeSelf ) {
							objVSEscapeOn[currentEscapeIndex].SetActive( false );
						}
					}
				}
			}
		} else {
		#endregion

			#region VS_disp_control
			// kb_vs_scene
			if(		( mCollectedPropCloneData.mParent == null )
				||	( gWork.isInitGameState ) ) {
				// The single-player path needs SetupCollectedPropElement to have run, and skips
				// whole frames during game-state init.
				return;
			}


			// Step 0 records the start position. Steps 1 to 119 use ratio = step / 60, so the lerp
			// factor ratio times 0.5 reaches about 0.99 at step 119 and yaw turns 360 degrees per
			// 60 steps. E.g. step 60 is halfway there at yaw 220. At step 119 the hang animation
			// starts.
			if( isGameOver ) {
				if( stepGameOver == 0 ) {
					srcPos = mCharacterClone[0].transform.localPosition;
				}else {
					if( stepGameOver < 120 ) {
						float ratio = (float)stepGameOver / (float)60f;
						mCharacterClone[0].transform.localPosition = Vector3.Lerp( srcPos, new Vector3( 81f, -370f, 400f ), ratio * 0.5f );
						mCharacterClone[0].transform.rotation = Quaternion.Euler( 0f, -140f + 360f * ratio, 0f );
						if( stepGameOver == 119 ) {
							gWork.player[0].CharacterAnimController.PlayAnimation(DefineEnum.OUJI_MOT.OUJI_MOT_HANG, 1f, 1, false);
						}
					}
				}
				stepGameOver++;
				return;
			}
			#endregion

			#region Mono_getCondition
			// Flags collected during this frame, applied to the popup base and background at the
			// end of the block.
			bool collectedItemDisplayed = false;
			bool collectedBackDisplayed = false;
			// Pause hides the clone, the line and the whole popup root, the parent of
			// PropCanvas3D; unpausing reactivates only the root here.
			if ( gWork.u8Pause != 0 ) {
				if ( mCollectedPropClone != null ) {
					mCollectedPropClone.SetActive( false );
				}
				if ( objLine != null ) {
					objLine.SetActive(false);
				}
				if ( mCollectedPropCloneData.mParent.parent.gameObject.activeSelf ) {
					mCollectedPropCloneData.mParent.parent.gameObject.SetActive( false );
				}
			} else {
				if ( mCollectedPropCloneData.mParent.parent.gameObject.activeSelf == false ) {
					mCollectedPropCloneData.mParent.parent.gameObject.SetActive( true );
				}

				if ( objCollectBack != null ) {

					// A non-zero alarm mode shows the warning; its panic sign appears only while
					// no prop clone is displayed.
					if ( gWork.alermMode[0] == 0 ) {
						if ( objWarningBack.activeSelf ) {
							objWarningBack.SetActive(false);
						}
					}else {
						if ( objWarningBack.activeSelf == false ) {
							objWarningBack.SetActive(true);
						}

						bool setEx = true;
						if ( mCollectedPropClone != null ) {
							setEx = false;
						}

						if ( objWarningEx.activeSelf != setEx ) {
							objWarningEx.SetActive( setEx );
						}
					}

					// A clone that was hidden by pause restarts its spin at 0 when shown again.
					if ( mCollectedPropClone != null ) {
						if ( !mCollectedPropClone.activeSelf ) {
							mCollectedPropClone.SetActive( true );
							collectRot = 0;
						}

						AttachableProp ap = mCollectedPropClone.GetComponentInChildren<AttachableProp>();

						mCollectedPropClone.transform.rotation = Quaternion.Euler( 0, collectRot, 0 );

						// Multi-mesh props get the extra rotation from monoRotation[1] on top of
						// the spin.
						if ( ap.isMultiMesh ) {
							mCollectedPropClone.transform.rotation *= ap.monoRotation[1];
						}

						ap.DispProcess( PropCamera.transform.position );

						collectRot += mPropRotationPerSecond * deltaTime;
					}


					// about animation for ouji GET MONO
					if ( ( mCollectedPropDisplayTimer > 0f ) && ( getAttachableProp != null ) ) {

						// The popup fades in over the first 0.5 s.
						mCollectedPropFadeTimer += deltaTime;

						collectedCanvasGroup.alpha = Mathf.Lerp( 0f, 1f, mCollectedPropFadeTimer * 2f );

						#region ouji_display_timer
						// standard timer
						s16TimeGetMono[ 0 ] -= deltaTime;
						if( ( s16TimeGetMono[ 2 ] <= 0f ) &&  ( s16TimeGetMono[ 1 ] > 0f ) ) {
							s16TimeGetMono[ 1 ] -= deltaTime;
						}

						// With [1] starting at 0.24: between 0.24 and 0.12 the alpha rises from 0
						// to 1 (0.18 gives 0.5), below 0.12 it falls as [1] divided by 0.12 to
						// zero, and during the 0.06 s delay it is 0.
						if ( s16TimeGetMono[ 2 ] <= 0f ) {
							// about time ( When eliminating )
							if ( s16TimeGetMono[ 1 ] >= 0.12f ) {
								alpha[1] = ( s16TimeGetMono[ 1 ] - 0.12f ) / 0.12f;
								alpha[1] = 1f - alpha[1];
							}else if ( s16TimeGetMono[ 1 ] >= 0.12f ) {
								alpha[1] = 1f;
							}else {
								alpha[1] = s16TimeGetMono[ 1 ] / 0.12f;
							}
						}else {
							// about time (When eliminating)
							s16TimeGetMono[ 2 ] -= deltaTime;
							alpha[1] = 0f;
						}
						#endregion

						// The line is drawn only while its alpha is positive and the real object
						// is still attached to the katamari.
						if( ( objCollected != null ) && ( alpha[1] > 0f ) && getAttachableProp.IsAttachedToKatamari ) {
							Vector2 temp = Vector2.zero;
							RectTransform parent = objUICanvas.GetComponent<RectTransform>();

							// Projects the collected object through game camera 0, then rescales
							// from camera pixels to a 16:9 area as wide as the screen; 0.5625 is
							// 720 divided by 1280.
							Vector2 dstPos = RectTransformUtility.WorldToScreenPoint( gWork.camGame[0], objCollected.transform.position );

							float pixelWidth = gWork.camGame[0].pixelWidth;
							dstPos.x *= (float)Screen.width / pixelWidth;
							dstPos.y *= Screen.width * 0.5625f / gWork.camGame[0].pixelHeight;

							float pixelHeight = 1.7777778f; // 1280f / 720f

							// Corrects for bars outside the 16:9 area. On a 2560 by 1080 screen,
							// the 16:9 width is 1080 times 1.7778, about 1920, so x shifts left by
							// (2560 - 1920) / 2 = 320. On 1920 by 1080 the else branch shifts y by
							// 0.
							if ( (float)Screen.width / (float)Screen.height > pixelHeight ) {
								pixelWidth = Screen.height * pixelHeight;

								dstPos.x -= ( Screen.width - Screen.height * pixelHeight ) * 0.5f;
							}else {
								pixelWidth = Screen.width;

								dstPos.y += ( Screen.height - Screen.width * 0.5625f ) * 0.5f;
							}

							// Converts the corrected point into the UI canvas's local space
							// through the HUD camera.
							RectTransformUtility.ScreenPointToLocalPointInRectangle( parent, dstPos, HUDCamera, out temp );

							Vector3 current = objLine.transform.localPosition;

							float dX = current.x - temp.x;
							float dY = current.y - temp.y;
							// Angle in degrees of the vector from the target point to the line's
							// own position, used as the line's z rotation.
							float dd = Mathf.Atan2(dY, dX);
							float radfddeg = dd * Mathf.Rad2Deg;
							RectTransform objLineRectTransform = objLine.transform.GetComponent<RectTransform>();
							Vector2 localRectTransform = objLineRectTransform.sizeDelta;
							float pixelRatio = 1.5f;

							// Length is scaled from canvas units to HUD pixels, e.g. a 1920 px HUD
							// camera over a 1280 px render texture gives 1.5; without a render
							// texture the 16:9 width is used.
							if( gWork.texRender != null ) {
								pixelRatio    = (float)HUDCamera.pixelWidth / (float)gWork.texRender.width;
							} else {
								pixelRatio = HUDCamera.pixelWidth / pixelWidth;
							}


							float dis = Vector2.Distance( new Vector2( current.x,current.y ), temp ) * pixelRatio;

							objLineRectTransform.sizeDelta = new Vector2( dis , localRectTransform.y );

							objLine.transform.rotation = Quaternion.Euler( 0f, 0f, radfddeg );

							if( !objLine.activeSelf ) {
								objLine.SetActive( true );
							}
							objLine.GetComponent<Image>().color = new Color( 1f, 1f, 1f, alpha[1] );
						} else {
							if( objLine.activeSelf ) {
								objLine.SetActive( false );
							}
						}

						// When the timer runs out the clone and line go; the flags stay false, so
						// the base and background hide below unless an alarm keeps the base.
						mCollectedPropDisplayTimer -= deltaTime;
						if ( mCollectedPropDisplayTimer <= 0f ) {
							mCollectedPropDisplayTimer = 0f;
							HideCollectedProp();
						}
						else {
							collectedItemDisplayed = true;
							collectedBackDisplayed = true;
						}
					}

					// An active alarm keeps the popup base up even without a popup.
					if ( gWork.alermMode[0] != 0 ) {
						collectedItemDisplayed = true;
					}

					if ( objCollectBase.activeSelf != collectedItemDisplayed ) {
						objCollectBase.SetActive( collectedItemDisplayed );
					}

					if ( objCollectBack.activeSelf != collectedBackDisplayed ) {
						objCollectBack.SetActive( collectedBackDisplayed );
					}
				}
			}

			OujiJumpAction();

			if ( ( gWork.oujiViewMode[gWork.u8Player] == 2 ) || ( gWork.u8Pause == Define.ON ) ) {
				isControllRSetting = false;
			}

			// Applied only on change and never in the tutorial; CanvasRenderer alpha 0 hides the
			// katamari UI without deactivating it.
			if ( ( gWork.u8GameMode != DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL ) && ( isSetUIKatamariEnable != isControllRSetting ) ) {
				CanvasRenderer[] canvases = objUIKatamari.GetComponentsInChildren<CanvasRenderer>( true );
				foreach(CanvasRenderer cr in canvases) {
					cr.SetAlpha( isControllRSetting ? 1 : 0 );
				}

				isSetUIKatamariEnable = isControllRSetting;
			}

			// During this sequence the hang animation starts at step 1, and every frame returns
			// before the size, counter, timer and canvas updates.
			if( gWork.isOujiGameOver ) {
				int step = gWork.stepOujiGameOver;
				if( step == 1 ) {
					gWork.player[0].CharacterAnimController.PlayAnimation(DefineEnum.OUJI_MOT.OUJI_MOT_HANG, 1f, 1, false);
				}
				return;
			}

			// katamari diameter
			float currentDiameter = gWork.katamariRadius[0];
			// Recomputes only when katamariRadius[0] changes; the -1 start value forces the first
			// frame.
			if ( oldSizeInCentimetres != currentDiameter ) {
				oldSizeInCentimetres = currentDiameter;

				float katamariTempScaleTarget = gWork.katamariRadiusTargetPercent[0];

				// Rescale
				float ratio = 1f;

				// The scale ratio starts at 1. Missions D00 to D10 add
				// katamariRadiusTargetPercent[0]. M11 to M16 and GEMINI add catches over the
				// constellation maximum, e.g. 5 of 10 gives 1.5. The result is capped at 2.4.
				if( ( (int)DefineEnum.GAMEINFO_MIS.D00 <= (int)gWork.playMission ) && ( (int)gWork.playMission <= (int)DefineEnum.GAMEINFO_MIS.D10 ) ) {
					// victory condition : limit condition
					ratio += gWork.katamariRadiusTargetPercent[0];
				}

				if( ( DefineEnum.GAMEINFO_MIS.M11 <= gWork.playMission && gWork.playMission <= DefineEnum.GAMEINFO_MIS.M16 ) || gWork.playMission == DefineEnum.GAMEINFO_MIS.GEMINI ) {
					// victory condition : constellation condition
					int max = GlobalManager.GetConstellationMaximum( gWork.playMission );
					ratio += (float)SimulationNativeMethods.GetKatamariCatchCountB() / (float)max;
				}

				if( ratio > 2.4f ) {
					ratio = 2.4f;
				}

				if( mKatamariScaleAnimator != null ) {
					mKatamariScaleAnimator.transform.localScale = new Vector3( ratio, ratio, ratio );
				}

				if( mKatamariSizeText != null ) {
					// The value times 10 is truncated to whole millimetres, e.g. 12.37 becomes
					// 123, before the unit split and formatting.
					int millimeter = (int)( gWork.katamariRadius[0] * 10 );
					Dictionary<string, int> current = StringHelper.GetDiplayKatariSizeUnit( millimeter );
					string str = StringHelper.ConvertSizeToString( current, gWork );
					mKatamariSizeText.text = str;
				}
			}

			// Theme counter: the gameplay module's value is used when it has one, otherwise
			// u16CatchCountB. A change against the last value triggers the star effect.
			if ( ( gameType == DefineEnum.GI_GAMETYPE.THEME_OBJECTS ) && ( mKatamariMaxSizeText != null ) ) {
				var curGameplayCounter = gameplay.HudCounterValue();
				int current = curGameplayCounter.HasValue ? (int)curGameplayCounter : gWork.u16CatchCountB;
				bool counterChanged = lastCounterValue != current;
				lastCounterValue = current;
				UpdateCounterStarEffect( counterChanged );
				mKatamariMaxSizeText.text = current.ToString( string.Empty );
			}
		}

		// Runs in both modes. For each player whose f32Alpha is not exactly 1, the earth sprite
		// takes that alpha and the player's MaterialPropertyBlock is copied onto every skinned
		// mesh of the HUD clone.
		for( int i = 0; i < 2; i++ ) {
			if( ( gWork.player[i] == null ) || ( gWork.player[i].f32Alpha == 1f ) ) {
			}else {
				SkinnedMeshRenderer[] meshes;

				if( objEarth != null ) {
					SpriteRenderer earthSpriteRenderer = objEarth.GetComponent<SpriteRenderer>();
					earthSpriteRenderer.color = new Color( 1f, 1f, 1f, gWork.player[i].f32Alpha );
				}

				meshes = mCharacterClone[ i ].GetComponentsInChildren<SkinnedMeshRenderer>( true );

				foreach( var mesh in meshes ) {
					if( mesh != null ) {
						mesh.SetPropertyBlock( gWork.player[i].mpb );
					}
				}
			}
		}
		#endregion

		#region Timer
		// The timer updates when the target-time switch is on, or in the ending mission or
		// speedrun mode.
		bool isTimerEnable = gWork.u8SwTargetTimeNum == Define.ON || (missionId == DefineEnum.GAMEINFO_MIS.ENDING || gameplay.enableEndingSpeedrun);

		if( isTimerEnable ) {
			UpdateTimer();
		}
		#endregion
		#region UI_control
		bool	isUiEnable = false;

		// The UI canvas shows unless a map change is in progress, and ForceDisplayUI overrides
		// that.
		bool isOnRemoveHUD = gWork.u8SwMapChange == 0;
		if( isOnRemoveHUD ) {
			isUiEnable = true;
		}

		if( forceDisplayUI ) {
			isUiEnable = true;
		}

		if( objUICanvas.activeSelf != isUiEnable ) {
			objUICanvas.SetActive( isUiEnable );
		}
		#endregion
		#region Remain_timer_control
		// The timer is hidden while paused (unless view mode 2 has the camera showing) or while
		// the target-time switch is off; SetRender is called only on a change.
		bool	bOld = isTimerDispEnable;
		isTimerDispEnable = true;

		if( ( gWork.u8Pause == Define.ON && ( gWork.oujiViewMode[playerNo] != 2 || ( !gWork.isOujiCameraShowing ) ) ) || ( gWork.u8SwTargetTimeNum == Define.OFF ) ) {
			isTimerDispEnable = false;
		}

		if( bOld != isTimerDispEnable && objUIGameTimer ) {
			gMan.SetRender( objUIGameTimer, isTimerDispEnable );
		}

		#endregion
	}

	/// <summary>
	/// Updates the countdown texts and clock hand from gWork.s32RemainTime, which the divisions
	/// treat as 30 units per second. Above one minute it shows rounded-up minutes on
	/// textTimeTarget[1]. In the last minute it shows seconds on [0], swaps to face 02 and can
	/// restart the countdown animation on each new second. A non-default timer format then
	/// overwrites both texts.
	/// </summary>
	private void UpdateTimer()
	{
		// Get remain time in whole minute and round up
		int minutes = ( gWork.s32RemainTime + 30 * 60 - 1 ) / ( 30 * 60 );
		// Get remain time in seconds and round up
		int seconds = ( gWork.s32RemainTime + 30 - 1 ) / 30;

		// textResult is the final-seconds label and text is the minutes label.
		Text textResult = gWork.textTimeTarget[0];
		Text text = gWork.textTimeTarget[1];

		float ratio = 0f;
		// Ceiling division decides the branch. A remaining time of 1800 gives minutes 1 and
		// seconds 60, so "60" is shown; 1801 gives minutes 2, so "02" is shown.
		if ( minutes <= 1 ) {
			if ( seconds <= 60 ) {
				// Texts and visibility change only when the displayed number changes; the angle
				// below is recomputed every call.
				if ( lastDisplayedTime != seconds ) {
					lastDisplayedTime = seconds;
					textResult.text = ( ( seconds < 10 ) ? "0" : "" ) + seconds;

					if( !textResult.gameObject.activeSelf ) {
						textResult.gameObject.SetActive( true );
					}

					if( text.gameObject.activeSelf ) {
						text.gameObject.SetActive( false );
					}

					if( !mTimerFace02.gameObject.activeSelf ) {
						mTimerFace01.gameObject.SetActive( false );
						mTimerFace02.gameObject.SetActive( true );
					}

					// Each new non-zero second restarts "CountDown_end" from its first frame when
					// the gameplay module allows it.
					if( ( seconds != 0 ) && gameplay.ShouldAnimate60SecondCountdown() ) {
						animSecTimer.enabled = true;
						animSecTimer.Play( "CountDown_end", 0, 0f );
					}
				}
				// Last-minute hand angle: remaining time over 1800 times 360, e.g. 900 gives 180
				// degrees.
				ratio = (float)gWork.s32RemainTime / 30f / 60f;
				ratio *= 360f;		// handRotationMin
			}
		} else {
			if ( lastDisplayedTime != minutes ) {

				if( !text.gameObject.activeSelf ) {
					text.gameObject.SetActive( true );
				}

				if( textResult.gameObject.activeSelf ) {
					textResult.gameObject.SetActive( false );
				}

				lastDisplayedTime = minutes;
				text.text = ( ( minutes < 10 ) ? "0" : "" ) + minutes;
			}

			// Above one minute, preRatio is the share of the time above one minute still left. The
			// angle runs from 360 at the start down to 60 as one minute remains.
			float preRatio = (float)( gWork.s32RemainTime - ( 30 * 60 ) ) / (float)( gWork.s32StartRemainTime - ( 30 * 60 ) );
			ratio = 360f - 300f * ( 1f - preRatio ); //handRotationMax
		}

		if ( mTimerHand != null ) {
			mTimerHand.rotation = Quaternion.Euler( 0f, 0f, ratio );
		}

		var timerFormatResult = gameplay.TimerFormat();
		// Any format other than DEFAULT replaces both labels with the gameplay module's text.
		if( timerFormatResult != PMod.TIMER_FORMAT_TAG.DEFAULT ) {
			string str = gameplay.TimerText();
			gWork.textTimeTarget[0].text = str;
			gWork.textTimeTarget[1].text = str;
		}
	}

	/// <summary>
	/// On a counter change, moves objKira beside the number, restarts it and keeps it for 60 calls;
	/// otherwise it counts down and hides it at zero. The base x is 38, 78 or 118 for three, two or
	/// one digits, plus 10 for each test below that finds a 1. E.g. 15 gives 78 + 10 = 88, and 7
	/// gives 118.
	/// </summary>
	void UpdateCounterStarEffect(bool counterChanged) {
		if( counterChanged ) {
			// Deactivating first lets the reactivation below restart it.
			if( objKira.activeSelf ) {
				objKira.SetActive( false );
			}
			Vector3 temp = objKira.transform.localPosition;
			if( lastCounterValue > 99 ) {
				temp.x = 38;
				if(( lastCounterValue / 100 ) == 1 ) {
					temp.x += 10;
				}
				if(( lastCounterValue / 10 ) == 1 ) {
					temp.x += 10;
				}
				if(( lastCounterValue % 10 ) == 1 ) {
					temp.x += 10;
				}
			} else if ( lastCounterValue > 9 ) {
				temp.x = 78;
				if(( lastCounterValue / 10 ) == 1 ) {
					temp.x += 10;
				}
				if(( lastCounterValue % 10 ) == 1 ) {
					temp.x += 10;
				}
			} else {
				temp.x = 118;
				if(( lastCounterValue == 1 )) {
					temp.x += 10;
				}
			}
			objKira.transform.localPosition = temp;
			objKira.SetActive( true );

			// Lasts 60 Update calls, one per frame.
			objKiraCount = 60;
		} else {
			if( objKiraCount > 0 ) {
				objKiraCount--;
				if( objKiraCount == 0 ) {
					objKira.SetActive( false );
				}
			}
		}
	}

	/// <summary>
	/// Places clone under newCloneData.mParent with the given local pose, scale and layer, and
	/// copies the layer to its children. GetComponentsInChildren without includeInactive skips
	/// inactive children, so those keep their old layer.
	/// </summary>
	void CloneElement( GameObject clone, CloneData newCloneData )
	{
		// when we clone a model for HUD, some of its parts move beyond the boundaries...
		// the bug appears even when setting its local position to zero
		// reset its world position and as result, it's working as expected
		clone.transform.position = Vector3.zero;
		// no need to rotate our clone
		clone.transform.rotation = Quaternion.identity;
		// we don't want it to be visible while we're waiting for the PopupIcon is ready
		clone.transform.localScale = Vector3.zero;

		// apply new HUD data to our clone
		clone.transform.parent = newCloneData.mParent;
		clone.transform.localPosition = newCloneData.mPosition;
		clone.transform.localRotation = newCloneData.mRotation;
		clone.transform.localScale = newCloneData.mScale;
		clone.layer = newCloneData.mLayer;

		// and make sure every of it's child uses the same layer
		Transform[] allChildren = clone.GetComponentsInChildren<Transform>();
		foreach ( Transform tr in allChildren ) {
			tr.gameObject.layer = newCloneData.mLayer;
		}
	}

	/// <summary>
	/// Starts the popup for gWork.monoCtrlIndex[monoControlIndex]: turns on the prop camera,
	/// replaces any previous clone with a fresh copy placed from the template on the HUDProp layer,
	/// fills in and sizes the name, and resets the display, fade and line timers that Update runs
	/// down. Negative indices and empty slots are ignored.
	/// </summary>
	public void ShowCollectedProp( int monoControlIndex ) {

		if( ( monoControlIndex < 0 ) || ( gWork.monoCtrlIndex[ monoControlIndex ] == null ) ) {
			return;
		}

		// This local hides the component's own gameObject property for the rest of the method.
		GameObject gameObject = gWork.monoCtrlIndex[ monoControlIndex ].gameObject;

		if ( gameObject != null ) {

			// enable camera
			PropCamera.gameObject.SetActive( true );

			objCollected = gameObject;

			if( mCollectedPropClone ) {
				// Destroy takes effect at the end of the frame, so the old copy is gone before the
				// next render.
				Destroy( mCollectedPropClone );
			}

			// Read from the real object, not the copy, so attachment checks follow the world prop.
			getAttachableProp = objCollected.GetComponentInChildren<AttachableProp>();

			mCollectedPropClone = Instantiate( gameObject );

			// モノ名取得
			string monoName = "unknown";
			AttachableProp prop = mCollectedPropClone.GetComponentInChildren<AttachableProp>();
			if( prop != null ) {

				// Disabling the copy's AttachableProp stops its per-frame callbacks.
				prop.enabled = false;

				// A name number of 0 uses the general name table through the true-name index.
				// Otherwise the person table is used, or the twins table in GEMINI.
				monoName = ( prop.u8MonoIdNameNo == 0 ) ? gWork.strNameMono[ gMan.gYm_MonoGetTrueNameIndex( prop.u16MonoNameIdx ) ] :
				(( gWork.playMission != DefineEnum.GAMEINFO_MIS.GEMINI ) ? gWork.strNamePerson[ prop.u8MonoIdNameNo ] : gWork.strNameTwins[ prop.u8MonoIdNameNo ] );
			}

			CloneElement( mCollectedPropClone, mCollectedPropCloneData );

			// 名前・大きさセット
			gMan.SetCollectedPropParam( mCollectedPropClone, gameObject, getAttachableProp, PropCamera );

			Define.SetLayer( mCollectedPropClone, LayerMask.NameToLayer( "HUDProp" ), true );

			mCollectedPropName.text = string.Format(" {0} ", monoName);

			mCollectedPropName.resizeTextForBestFit = true;
			mCollectedPropName.resizeTextMinSize = 10;

			// window
			mCollectedPropWindow.SetActive ( true );
			const float maxWidth = 480f;

			// The name width is capped at 480, and the window is twice that width. E.g. a
			// preferred 300 gives 300 and 600; 700 is capped to 480 and 960.
			float width = mCollectedPropName.preferredWidth;
			if ( width > maxWidth ) {
				width = maxWidth;
			}

			RectTransform paneltrans = mCollectedPropWindow.GetComponent<RectTransform>();
			paneltrans.sizeDelta = new Vector2( width * 2f, paneltrans.sizeDelta.y );

			RectTransform nametrans = mCollectedPropName.GetComponent<RectTransform>();
			nametrans.sizeDelta = new Vector2( width, nametrans.sizeDelta.y );

			mCollectedPropSize.text = string.Empty;

			mCollectedPropDisplayTimer = mCollectedPropDisplayTime;
			collectedCanvasGroup.alpha = 0f;

			// about display timer
			s16TimeGetMono[ 0 ] = _TIME_GETMONO_WND;
			s16TimeGetMono[ 1 ] = _TIME_GETMONO_CUR;
			// The leader line waits 0.06 s before its 0.24 s fade starts.
			s16TimeGetMono[ 2 ] = 0.06f;

			mCollectedPropFadeTimer = 0f;
		}
	}

	/// <summary>
	/// Destroys the current prop clone, if any, and hides the leader line; Update calls it when the
	/// display timer runs out.
	/// </summary>
	public void HideCollectedProp() {
		if( mCollectedPropClone ) {
			Destroy( mCollectedPropClone );
		}

		objLine.SetActive(false);
	}

	/// <summary>
	/// objEarth is assigned only in single-player setup.
	/// </summary>
	public void HideEarth() {
		objEarth.SetActive( false );
	}

	/// <summary>
	/// Fades player 0's HUD clone through gMan.SetMeshFade; at zero or below it also deactivates
	/// the clone.
	/// </summary>
	public void ChangeOujiAlpha( float alpha ) {

		if( alpha <= 0f ) {
			mCharacterClone[ 0 ].SetActive( false );
		}

		gMan.SetMeshFade( mCharacterClone[ 0 ], alpha );
	}

	/// <summary>
	/// While true, Update keeps objUICanvas active even during a map change.
	/// </summary>
	public void ForceDisplayUI( bool fg ) {
		forceDisplayUI = fg;
	}

	#region Variable
	/// <summary>
	/// Seconds spent in the current jump camera state, clamped to 0 to 1.
	/// </summary>
	float jumpTime = 0f;
	/// <summary>
	/// Angle in degrees from ToAngleAxis of the rest rotation, the starting angle of the 180 spin.
	/// </summary>
	float baseAngle = 0f;
	/// <summary>
	/// Last frame's jump and brake flags, compared in OujiJumpAction to detect transitions.
	/// </summary>
	bool isJump180;
	bool isBrake;

	bool forceDisplayUI = false;

	public GameObject	objUICanvas;
	/// <summary>
	/// Real collected object in the world; its screen position is the end point of the leader line.
	/// </summary>
	GameObject			objCollected;

	GameObject			objEarth;
	GameObject			objKira;
	/// <summary>
	/// Remaining Update calls before objKira hides itself.
	/// </summary>
	int					objKiraCount;

	/// <summary>
	/// Last timer render state applied, so SetRender runs only on a change.
	/// </summary>
	bool isTimerDispEnable;

	RawImage			rImage_mono;
	RenderTexture		renderTexture_mono;

	float value;
	#endregion
}
