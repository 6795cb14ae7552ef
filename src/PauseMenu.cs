/*
 * Runs the in-game pause screen for single-player and versus play. Update calls PauseProc every
 * frame. PauseProc returns early while a map change, game end, effect, quit or dialog is in
 * progress; otherwise it keeps the look-up and look-down guides in step, toggles pause when an
 * entered player presses Start, and, while paused, copies the game camera pose into two pause-view
 * cameras and runs either the versus continue/quit window or the single-player category display
 * with its return dialog. Pause() reads gWork.u8Pause before it changes, so callers run Pause()
 * first and then sInit (which pairs with setting the flag on) or sContinue (which clears it).
 * Quitting goes through the GoToOujiStar coroutine, which fades out and picks the next scene from
 * the game type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using MyGame;
using UnityEngine.SceneManagement;
using PMod;

/// <summary>
/// Registers itself as gWork.pauseMenu in Awake. Pause, ShowDialog, OnClick and the two dialog
/// flags are public, so pause and dialog state can also change outside PauseProc.
/// </summary>
public class PauseMenu : MonoBehaviour
{
	// To control the UI size on different display resolutions
	public Transform canvas;

	InputController input;

	// グローバルワーク
	private GlobalWork gWork;
	// グローバルマネージャー
	private GlobalManager gMan;

	// ゲームカメラ
	[SerializeField]
	private GameObject objGameCamera;
	[SerializeField]
	private GameObject objMaskCamera;
	[SerializeField]
	private GameObject objKatamariCamera;

	// Guide オブジェクト
	[SerializeField]
	private GameObject objGuidePause;
	[SerializeField]
	private GameObject objGuideLookDown;
	[SerializeField]
	private GameObject objGuideLookUp;

	/// <summary>
	/// These field initializers run when the component is constructed, so the three singletons must
	/// already exist by then. gWork, gMan and input are looked up later, in Awake.
	/// </summary>
	private PMod.EventBus eventBus = SingletonMonoBehaviour<PMod.EventBus>.Instance;
	private PMod.Gameplay.PModGameplay gameplay = SingletonMonoBehaviour<PMod.Gameplay.PModGameplay>.Instance;
	private PMod.Gameplay.PauseMenuScrollableList objectList = SingletonMonoBehaviour<PMod.Gameplay.PauseMenuScrollableList>.Instance;

	// ポーズメニュー用テキスト　カテゴリーでTOP3とスコア　キセキのカテゴリー生き物のTOP1とスコア
	[SerializeField]
	private GameObject objAreaChange;
	[SerializeField]
	private GameObject objTextMonoNum;

	// Monoの順位用
	[SerializeField]
	private GameObject[] objMonoRank;

	// Monoの名前用
	[SerializeField]
	private GameObject[] objMonoName;

	// Monoの3位までの順位
	[SerializeField]
	private Text[] _text_monoRankNumber;

	// First Place Rankを表示するオブジェクト
	[SerializeField]
	private GameObject objLineDot;
	// TOP3範囲の長さ
	[SerializeField]
	private int[] lineDotWidth;

	// カテゴリーでTOP3とスコア　キセキのカテゴリー生き物のTOP1とスコアは１つのカメラで表示する
	[SerializeField]
	private Camera propCamera;

	// ポーズメニュー
	[SerializeField]
	private GameObject objUIPause;
	[SerializeField]
	private GameObject objUIMask;

	// 星座・クマ・牛
	[SerializeField]
	private GameObject _go_constellation;
	[SerializeField]
	private GameObject _go_kumaUsi;
	[SerializeField]
	private Text _text_constellationMakikomi;
	[SerializeField]
	private Text _text_constellationTargetCount;
	[SerializeField]
	private Text _text_kumaUsiMakikomi;
	[SerializeField]
	private Text _text_dialogYes;
	[SerializeField]
	private Text _text_dialogNo;
	[SerializeField]
	private Text _text_question;
	[SerializeField]
	private Text _text_question2;
	[SerializeField]
	private Image _image_kumaFrame;
	[SerializeField]
	private Image _image_usiFrame;
	[SerializeField]
	private Image _image_dialogBack;

	[SerializeField]
	private GameObject _go_windowNormal;
	[SerializeField]
	private GameObject _go_windowConstellation;
	[SerializeField]
	private GameObject _go_windowKumaUsi;
	[SerializeField]
	private GameObject _go_dialogReturn;

	[SerializeField]
	private GameObject _go_guidePrinceLookCamera;
	[SerializeField]
	private GameObject _go_guidePrinceLook;
	[SerializeField]
	private GameObject _go_guidePrinceJump;
	
	// ポーズメニュー用継続カウンタ
	private int su8Continue;
	private int su8PauseType;
	private int su8PauseStep;
	private int su8SwExit;
	/// <summary>
	/// While true, PauseProc skips all other pause handling and only runs UpdateDialog. ShowDialog
	/// sets it; HideDialog or a cancel in UpdateDialog clears it.
	/// </summary>
	public bool isActiveDialogReturn;
	/// <summary>
	/// Holds the outcome of the last confirm or cancel in UpdateDialog, and is true only when Yes
	/// was decided.
	/// </summary>
	public bool isDialogSelectYes;
	/// <summary>
	/// Set to true once the quit coroutine starts. After that PauseProc returns at once and OnClick
	/// ignores clicks; nothing in this class sets it back to false.
	/// </summary>
	private bool isGoToOujiStar;

	// VS仕様・プレイヤー
	[SerializeField]
	private int playerNo;

	// 対戦ゲーム
	private int isSelectVSMenu;

	// リアルタイム
	private float lastRealTime;

	// debug
	private GameDebug _gameDebug;
	private bool isEnableGameDebug;

	/// <summary>
	/// The dialog stores its current choice only as text colours. Yes counts as selected when its
	/// text colour equals _color_enable.
	/// </summary>
	private Color _color_enable;
	private Color _color_disable;

	private OujiCameraController _oujiCameraController;
	/// <summary>
	/// Set when the camera controller is opened from the look-up view. It marks that the prince
	/// animation must be restored once the controller closes or the view mode returns to 0.
	/// </summary>
	private bool oujiCameraBefore;

	/// <summary>
	/// Per-player view mode from the previous frame. It is overwritten inside the per-player loop,
	/// so any read earlier in PauseProc still sees last frame's value.
	/// </summary>
	private int[] oldViewMode = new int[2];
	/// <summary>
	/// Compared with the current view mode to detect a change, which forces the look guides to be
	/// rebuilt.
	/// </summary>
	private int[] oujiViewModePrev = new int[2];

	[UnityEngine.SerializeField]
	private GameObject[] tutorialDisable;

	/// <summary>
	/// OnClick sets one of these when an option that is already selected is clicked again.
	/// UpdateDialog treats it as a confirm or cancel on its next run and then clears both.
	/// </summary>
	private bool isSelectButtonYes;
	private bool isSelectButtonNo;

	/// <summary>
	/// Hides the canvas, the pause cameras, the guides and the dialog, caches the dialog colours,
	/// and sets the field of view of both pause cameras to suit the screen aspect.
	/// </summary>
	void Awake()
	{
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
		input = SingletonMonoBehaviour<InputController>.Instance;
		// Publishes this instance through the global work object, where other code can reach it.
		gWork.pauseMenu = this;
		gWork.isOujiCameraShowing = false;
		isSelectVSMenu = 0;
		// 非表示
		canvas.gameObject.SetActive(false);
		objGameCamera.SetActive(false);
		objKatamariCamera.SetActive(false);
		// ガイド
		objGuidePause.SetActive(false);
		objGuideLookDown.SetActive(false);
		objGuideLookUp.SetActive(false);
		// 星座・クマ・うし
		_go_windowNormal.SetActive(false);
		_go_windowConstellation.SetActive(false);
		_go_windowKumaUsi.SetActive(false);

		_go_guidePrinceLookCamera.SetActive(false);

		// ワーク初期化
		lastRealTime = Time.realtimeSinceStartup;

		// ダイアログ
		if (_image_dialogBack != null)
		{
			_image_dialogBack.gameObject.SetActive(false);
		}
		_go_dialogReturn.SetActive(false);
		_color_enable = _text_dialogYes.color;
		_color_disable = _text_dialogNo.color;
		isActiveDialogReturn = false;

		// チュートリアルで無効な項目を非表示にする
		if (gWork.u8GameMode == DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL_B &&
			tutorialDisable != null)
		{
			for (int i = 0; i < tutorialDisable.Length; i++)
			{
				tutorialDisable[i].SetActive(false);
			}
		}
		// The three aspect checks are independent of each other. For a 16:10 full screen both
		// cameras get 40 degrees; if no aspect matches, the FOV already set on the cameras stays
		// as it is.
		Camera cam = objGameCamera.GetComponent<Camera>();
		if (cam != null) // FOVを変更する前にカメラを特定
		{
			if (UIScreenHelper.IsSameAspectFullScreen(UIScreenHelper.ASPECT._4_3, cam))
			{
				objGameCamera.GetComponent<Camera>().fieldOfView = 48.0f;
				objKatamariCamera.GetComponent<Camera>().fieldOfView = 48.0f;
			}
			if (UIScreenHelper.IsSameAspectFullScreen(UIScreenHelper.ASPECT._16_10, cam))
			{
				objGameCamera.GetComponent<Camera>().fieldOfView = 40.0f;
				objKatamariCamera.GetComponent<Camera>().fieldOfView = 40.0f;
			}
			if (UIScreenHelper.IsSameAspectFullScreen(UIScreenHelper.ASPECT._21_9, cam))
			{
				objGameCamera.GetComponent<Camera>().fieldOfView = 37.0f;
				objKatamariCamera.GetComponent<Camera>().fieldOfView = 37.0f;
			}
		}
	}

	/// <summary>
	/// Runs as a coroutine so the additive UI_Camera scene load can be awaited in single-player
	/// mode.
	/// </summary>
	private IEnumerator Start()
	{
		RectTransform rect = objLineDot.GetComponent<RectTransform>();
		Vector2 size = rect.sizeDelta;
		// lineDotWidth is indexed by the language value, so it needs one entry for each language
		// value in use.
		rect.sizeDelta = new Vector2(lineDotWidth[(int)gWork.language], size.y);
		// オープニング終了後にカメラを無効にする
		propCamera.gameObject.SetActive(false);

		// ゲームデバッグをOFFにしてデバッグハンドラーを取得
		_gameDebug = FindObjectOfType<GameDebug>();
		if (_gameDebug != null)
		{
			_gameDebug.ResetDebugMode();
		}
		// Fixed once at start: when no GameDebug exists, the debug-toggle branch in PauseProc is
		// skipped for the lifetime of this component.
		isEnableGameDebug = _gameDebug != null;

	 	if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_1P)
		{
			// After the scene finishes loading, one more frame is yielded before its root objects
			// are searched. A root object named GO_OujiCameraController must exist, or the next
			// lines dereference null.
			yield return SceneManager.LoadSceneAsync("UI_Camera", LoadSceneMode.Additive);
			yield return null;

			List<GameObject> list = new List<GameObject>(SceneManager.GetSceneByName("UI_Camera").GetRootGameObjects());
			GameObject go = list.Find(obj => obj.name == "GO_OujiCameraController");
			_oujiCameraController = go.GetComponent<OujiCameraController>();
			_oujiCameraController.Hide();
		}
	}

	private void OnDestroy()
	{
		// Unloads the UI_Camera scene only in single-player mode, matching the condition under
		// which Start loaded it.
		if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_1P)
		{
			SceneManager.UnloadSceneAsync("UI_Camera");
		}
	}

	/// <summary>
	/// A true result from PauseProc means it stopped early: blocked, dialog active, quit chosen or
	/// camera controller opened. In single-player mode the prince guides are then forced hidden for
	/// that frame.
	/// </summary>
	private void Update()
	{
		// OujiCameraGameの時、ポーズ表示の間はPrinceLookCameraのガイドを表示させない
		if (PauseProc() && gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_1P)
		{
			if (_go_guidePrinceLookCamera.activeSelf)
				_go_guidePrinceLookCamera.SetActive(false);
			if (_go_guidePrinceLook.activeSelf)
				_go_guidePrinceLook.SetActive(false);
			if (_go_guidePrinceJump.activeSelf)
				_go_guidePrinceJump.SetActive(false);
		}
	}

	//-------------------------------------------------------------------
	/*!
	 * @brief	ポーズ処理
	 */
	//-------------------------------------------------------------------
	private bool PauseProc()
	{
			float dt;
		bool valid;
		bool wasWindowShown;

		// オウジスターに行く際にポーズメニューが表示される事を防止する
		if (isGoToOujiStar)
		{
			return true;
		}

		// Measured after the quit check but before the other blocking checks. A frame that follows
		// a long blocked stretch therefore gets a one-frame dt rather than the whole blocked time.
		dt = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;

		//マップ切り替え中はポーズ不可
		if (gWork.u8SwMapChange != Define.OFF)
		{
			return true;
		}

		// 効果演出中はポーズ不可
		if (isActiveDialogReturn)
		{
			// The end of PauseProc turns the canvas off whenever no window was shown, so it is
			// switched back on before the dialog runs.
			if (!canvas.gameObject.activeSelf)
			{
				canvas.gameObject.SetActive(true);
			}
			UpdateDialog();
			return true;
		}

		// Each condition below blocks pausing for this frame only; nothing is queued, so a Start
		// press during a blocked frame is lost.
		if (gWork.u8State != Define.OFF)
		{
			//ゲーム終了中はポーズ不可
			return true;
		}
		else
		{
			if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_1P)
			{
				// 1PモードでかつDio_SuperBoundが動作中はポーズ不可
				if (gWork.feedBackEffect.enabled)
				{
					return true;
				}

				if (gMan.gYm_CameraCheckScaleUp(playerNo))
				{
					return true;
				}
			}
			else
			{
				// 対戦モードでかつ暗転中はポーズ不可
				if (gWork.manGame.sScrBlurSw != Define.OFF || gWork.u8SwFreeze != Define.OFF)
				{
					return true;
				}
			}

			if (gWork.u8SwPauseDisable != Define.OFF)
			{
				return true;
			}
		}

		// Becomes true when a look guide or the pause menu needs the canvas this frame. If it
		// stays false, the canvas is hidden near the end.
		wasWindowShown = false;

		// 対戦モードで左右画面どちらかがポーズに入った場合、他方の画面でのポーズは無効にする
		if (gWork.u8GameInfoMode == 0)
		{
			if (gWork.u8Pause == Define.OFF)
			{
				if (gWork.oujiViewMode[playerNo] == 0)
				{
					if (oujiCameraBefore)
					{
						// オウジスターからカムリば出て来てポーズを開く前に復元
						oujiCameraBefore = false;
						gWork.isOujiCameraShowing = false;
						gWork.player[0].CharacterAnimController.ResumeAnimation(false);
					}
				}
				else
				{
					wasWindowShown = true;
					bool viewModeChanged = false;
					if (oujiViewModePrev[playerNo] != gWork.oujiViewMode[playerNo])
					{
						viewModeChanged = true;
					}

					// Guides are rebuilt only when the canvas was off or the view mode changed, so
					// steady frames do not toggle the objects again.
					if (!canvas.gameObject.activeSelf | viewModeChanged)
					{
						canvas.gameObject.SetActive(true);
						objUIPause.SetActive(false);
						objUIMask.SetActive(false);

						// Update the look/jump guide
						if (!(gWork.u8GameMode == DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL))
						{
							// Mode 2 shows the look-up guide, or the prince camera guide if a
							// camera is owned. Any other non-zero mode shows the look-down guide
							// and hides the camera guide.
							if (gWork.oujiViewMode[playerNo] == 2)
							{
								objGuideLookUp.SetActive(true);

								// If the camera is aquired, show the prince instead
								var hasCamera = UIOujiWear.HaveACamera();
								if (hasCamera) {
									objGuideLookUp.SetActive(false);
									_go_guidePrinceLookCamera.SetActive(true);
								}
								objGuideLookDown.SetActive(false);
							}
							else
							{
								objGuideLookUp.SetActive(false);

								var hasCamera = UIOujiWear.HaveACamera();
								if (hasCamera)	 {
									_go_guidePrinceLookCamera.SetActive(false);
								}
								
								objGuideLookDown.SetActive(true);
							}
						}
					}

					if (gWork.oujiViewMode[playerNo] == 2)
					{
						// Update the OujiCameraController information UI

						gWork.isOujiCameraShowing = _oujiCameraController.Showing();

						if (gWork.isOujiCameraShowing) {
							if (_go_guidePrinceLookCamera.activeSelf) {
								_go_guidePrinceLookCamera.SetActive(false);
							}
						}
						else
						{
							// The controller has just closed after being opened from here. The
							// look-up motion and its guide are restored, and false is returned so
							// the Start handling is skipped for this frame.
							if (oujiCameraBefore && !_go_guidePrinceLookCamera.activeSelf)
							{
								// カムリを見る状態から最初の状態に戻ったときにアニメーションを復元
								oujiCameraBefore = false;
								gWork.player[0].CharacterAnimController.ResumeAnimation(false);
								gWork.player[0].CharacterAnimController.PlayAnimation(
									DefineEnum.OUJI_MOT.OUJI_MOT_LOOKUP, 1.0f, 1, true);
								_go_guidePrinceLookCamera.SetActive(true);
								gWork.player[0].DoPS2ControllerSimulation();
								return false;
							}

							// Select on the camera guide opens the controller and switches
							// shooting mode. The true return then makes Update hide the prince
							// guides.
							if (UIOujiWear.HaveACamera() &&
								_go_guidePrinceLookCamera.activeSelf &&
								input.IsSelectDown(0, true)
								)
							{
								SimulationNativeMethods.SetShootingMode(0, true, false);
								_oujiCameraController.Show();
								oujiCameraBefore = true;
								return true;
							}
		
							// oldViewMode[0] still holds last frame's mode here. The trigger
							// therefore only leaves shooting mode when player 0 was already in
							// look-up on the previous frame.
							if ((gWork.player[0].triggerLeft1Down || gWork.player[0].triggerBDown) &&
								oldViewMode[0] == 2)
							{
								SimulationNativeMethods.SetShootingMode(0, false, true);
								gWork.player[0].DoPS2ControllerSimulation();
								gWork.player[0].TriggerClear();
							}
						}
					}
				}
			}
		}

			// Recorded after the guide logic, so the change check on the next frame compares
			// against this frame's mode.
			oujiViewModePrev[playerNo] = gWork.oujiViewMode[playerNo];

			// 1p/2p共用処理
			for (int i = 0; i < 2; i++)
			{
				// Player 0 is always handled; player 1 only when entered.
				if (gWork.u8Entry[i] == Define.OFF && i != 0)
				{
					continue;
				}

				oldViewMode[i] = gWork.oujiViewMode[i];

				int su8SwPause = Define.OFF;
				// Start counts only when the debug menu is not on screen and the current game mode
				// allows pausing. In versus play while paused, only the player who paused can
				// press it to resume.
				if (input.Pad(gWork.player[i].controllerNo).IsDown(MyGame.InputStatus.KeyMap.Start) &&
					(_gameDebug == null || (_gameDebug != null && !_gameDebug.DisplaingDebugMenu())) &&
					(gWork.u8Pause != Define.ON || gWork.u8GameInfoMode != DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS || gWork.u8PauseEntryPlayer == i) &&
					sCheckPause() != Define.FALSE)
				{
					SingletonMonoBehaviour<SoundController>.Instance.Stop(SoundController.eChannel.SE);
					su8SwPause = Define.ON;
				}

				// Debug mode switching reuses the same on and off sequences as a Start press.
				if (isEnableGameDebug)
				{
					// ポーズオンでデバッグモード有効化
					if (_gameDebug != null && _gameDebug.EnableDebugModeOnce())
					{
						Pause();
						gWork.u8Pause = Define.ON;
						sPauseSound();
						sInit(i);
						objGuidePause.SetActive(true);
					}

					// ポーズオフでデバッグモード有効化
					if (_gameDebug != null && _gameDebug.DisableDebugModeOnce())
					{
						Pause();
						sContinue();
						gWork.manGame.sVolumeDiff_End();
						objGuidePause.SetActive(false);
					}
				}

				if (su8SwPause == Define.OFF)
				{
					continue;
				}
				else
				{
					//ポーズ時に行なう処理
					Pause();
					if (gWork.u8Pause == Define.ON)
					{
						sContinue();
						gWork.manGame.sVolumeDiff_End();
						objGuidePause.SetActive(false);

						if (gWork.isOujiCameraShowing && _go_guidePrinceLookCamera.activeSelf) {
							_go_guidePrinceLookCamera.SetActive(true);
						}
					}
					else
					{
						gWork.u8Pause = Define.ON;
						sPauseSound();
						sInit(i);
						objGuidePause.SetActive(true);
					}

					// The versus resume rule and all paused-menu input read this player.
					gWork.u8PauseEntryPlayer = i;
				}
			}

			//カメラ表示制御

			//ポーズメニュー　ＯＦＦ時
			valid = false;

			//ポーズメニュー　ＯＮ　時
			if (gWork.u8Pause == Define.ON)
			{
				// Both the list scroll and R3 read pad 0 of the pausing player's input. A
				// right-stick y beyond the 0.3 dead zone scrolls each frame it is held.
				var inputSource = gWork.player[gWork.u8PauseEntryPlayer].input;

				var axisValue = inputSource.Pad(0).GetAxis(InputStatus.StickMap.StickRight).y;
				if (System.Math.Abs(axisValue) > 0.3f)
				objectList.Scroll(axisValue);

				if(inputSource.Pad(0).IsDown(InputStatus.KeyMap.R3)) {
					objectList.AdvanceListIndex();
				}

				wasWindowShown = true;
				valid = true;
				///ポーズメニュー　カメラ表示処理
				Transform camTransform = objGameCamera.transform;
				camTransform.position = gWork.gameCameraPosition;
				camTransform.rotation = gWork.gameCameraRotate;
				camTransform.localScale = gWork.gameCameraScale;
				camTransform = objKatamariCamera.transform;
				camTransform.position = gWork.gameCameraPosition;
				camTransform.rotation = gWork.gameCameraRotate;
				camTransform.localScale = gWork.gameCameraScale;

				if (_go_guidePrinceLookCamera && _go_guidePrinceLookCamera.activeSelf)
				{
					_go_guidePrinceLookCamera.SetActive(false);
				}

				// 対戦時だけ自前処理
				if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS)
				{
					gWork.manHUD.objVSMask.SetActive(true);
					gWork.manHUD.objVSMask.transform.localPosition = new Vector3(0, 0, 0);
					if (!gWork.manHUD.objVSContinue.activeSelf)
					{
						gWork.manHUD.objVSContinue.SetActive(true);
						isSelectVSMenu = Define.OFF;
					}
					bool isEnter = false;
					VSButtonClick button = gWork.manHUD.objVSContinue.GetComponent<VSButtonClick>();
					// ClickIndex is -1 when no click happened, and it is reset to -1 to consume
					// the click. Clicking the option already selected confirms it. With continue
					// selected, clicking quit only selects quit and plays the cursor sound;
					// clicking quit again confirms it.
					if (button.ClickIndex >= 0)
					{
						isEnter = isSelectVSMenu == button.ClickIndex;
						isSelectVSMenu = button.ClickIndex;
						button.ClickIndex = -1;

						if (!isEnter)
						{
							SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2);
						}
					}

					gWork.manHUD.objVSContinue.transform.Find("continue/window_on").gameObject.SetActive(isSelectVSMenu == 0 ? true : false);
					gWork.manHUD.objVSContinue.transform.Find("continue/window_no").gameObject.SetActive(isSelectVSMenu == 0 ? false : true);
					gWork.manHUD.objVSContinue.transform.Find("quit/window_on").gameObject.SetActive(isSelectVSMenu == 0 ? false : true);
					gWork.manHUD.objVSContinue.transform.Find("quit/window_no").gameObject.SetActive(isSelectVSMenu == 0 ? true : false);
					gWork.manHUD.objVSPausePrinceOn[gWork.u8PauseEntryPlayer].SetActive(isSelectVSMenu == 0);
					gWork.manHUD.objVSPausePrinceOff[gWork.u8PauseEntryPlayer].SetActive(isSelectVSMenu == 1);

					if (gWork.player[gWork.u8PauseEntryPlayer].input.Pad(gWork.player[gWork.u8PauseEntryPlayer].controllerNo).IsDown(MyGame.InputStatus.KeyMap.Left) ||
						gWork.player[gWork.u8PauseEntryPlayer].input.Pad(gWork.player[gWork.u8PauseEntryPlayer].controllerNo).IsDown(MyGame.InputStatus.KeyMap.Right))
					{
						// Toggles between the two options: (0+1)&1 gives 1 and (1+1)&1 gives 0.
						isSelectVSMenu = (isSelectVSMenu + 1) & 0x1;
						SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2);
					}

					if (input.IsSelectDown(gWork.u8PauseEntryPlayer, false) || isEnter)
					{
						// ウィンドウを閉じる
						gWork.manHUD.objVSContinue.SetActive(false);
						gWork.manHUD.objVSPausePrinceOn[gWork.u8PauseEntryPlayer].SetActive(false);
						gWork.manHUD.objVSPausePrinceOff[gWork.u8PauseEntryPlayer].SetActive(false);
						SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1);
						// 継続ならポーズ解除
						if (isSelectVSMenu == Define.OFF)
						{
							sContinue();
							gWork.manGame.sVolumeDiff_End();
							objGuidePause.SetActive(false);
						}
						else
						{
							// 終了ならレースの終了に行く
							gWork.u8Pause = Define.OFF;
							isGoToOujiStar = true;
							StartCoroutine(GoToOujiStar());
						}

						return true;
					}
				}
				else
				{
					// キセキの舞台変わりUI処理
					gMan.gYm_KatamariCompareDisp(objAreaChange, propCamera, dt);

					if (gWork.u8GameMode != DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL_B && input.Pad(0).IsDown(InputStatus.KeyMap.Y) && !isActiveDialogReturn)
					{
						this.ShowDialog();
					}
				}
			}

			if (gWork.u8Pause == Define.OFF)
			{
				// Any leftover dialog is hidden whenever play is not paused.
				HideDialog();
			}

			if (!wasWindowShown && canvas.gameObject.activeSelf)
			{
				canvas.gameObject.SetActive(false);
			}

			// Both pause cameras are switched together, and only when their state differs from
			// valid, so steady frames do no work.
			if (objGameCamera.activeSelf != valid)
			{
				objGameCamera.SetActive(valid);
				objKatamariCamera.SetActive(valid);
			}

		return false;
	}

	/// <summary>
	/// Fades to black, unwinds the pause state, then loads the next scene by game type. The fade
	/// starts at alpha 0 and adds 0.02499 each frame: after 40 frames it is 0.9996, so it takes 41
	/// frames to reach at least 1. Frames still advance while timeScale is 0.
	/// </summary>
	private IEnumerator GoToOujiStar()
	{
		gameplay.QuitGame();

		MsgSys msg = gWork.objMessage.GetComponent<MsgSys>();
		gMan.objFade.SetActive(true);
		Image img = gMan.objFade.GetComponent<Image>();
		img.color = Color.black;

		// 透明度うつしこ
		img.canvasRenderer.SetAlpha(0.0f);
		gWork.oujiViewMode[playerNo] = 0;
		if (_oujiCameraController)
		{
			_oujiCameraController.Hide();
		}
		
		// フェードアウト
		gMan.objFade.SetActive(true);
		float fadeOut = img.canvasRenderer.GetAlpha();
		while (fadeOut < 1.0f)
		{
			fadeOut += 0.02499f;
			if (fadeOut < 0.0f)
			{
				fadeOut = 0.0f;
			}
			img.canvasRenderer.SetAlpha(fadeOut);
			yield return null;
		}

		// Whatever the pause flag is at this point, Pause followed by sContinue leaves timeScale
		// at 1, the pause flag off, and BGM and animations resumed.
		Pause();

		// BGM停止
		sContinue();
		gWork.manGame.sVolumeDiff_End();
		objGuidePause.SetActive(false);

		SingletonMonoBehaviour<SoundController>.Instance.Stop(SoundController.eChannel.BGM);
		msg.objFade.GetComponent<Image>().color = new Color(0, 0, 0, 0);
		msg.gYm_MessageForceEnd();

		if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS)
		{
			gWork.u8Destination = DefineEnum.GI_DEST.GI_DEST_KINOKO;

			gWork.manGame.gNp_DllRequest(DefineEnum.IDX_DLL.IDX_DLL_SELECT);
			gWork.manGame.gNp_DllExit();
			yield break;

		}

		// If results are skipped, the run is not recorded and no scene is loaded here.
		if (gameplay.ShouldSkipResultsScene())
		{
			gameplay.FastGameplayExit();
			yield break;
		} else {
			gameplay.RecordCurrentRun();
		}

		switch (gWork.u8GameType)
		{
			case DefineEnum.GI_GAMETYPE.ETERNAL:
				// Endless type: with no props rolled up (character key 0 excluded), the game
				// returns straight to the main menu and skips the break screen.
				if (GetMakikomiCount(0) == 0)
				{
					// 1品も包まなかった場合はリザルトに行かず終了
					SceneManager.LoadScene("UI_MainMenu");
					yield break;
				}

				gWork.manGame.sSetFlags();
				GameBreak.isStarDust = false;
				SceneManager.LoadScene("UI_GameBreak");
				yield break;
			case DefineEnum.GI_GAMETYPE.CLEAR_SIZE://stage
				// Size type: reaching the clear diameter goes to the results flow. Otherwise the
				// threshold is start + 70% of the gap to clear: start 10 and clear 50 give 10 + 40
				// × 0.7 = 38, so an integer diameter of 400 (400 / 10 = 40) still earns the
				// star-dust break screen; below that the game goes to the main menu.
				float upperSize = gWork.katamariDiameterInt[Define.PLAYER_1] / 10.0f;
				float standardSize = gWork.f32StartDiameter;
				float averageSize = gWork.f32ClearDiameter - standardSize;
				float checkSize = standardSize + averageSize * 0.7f;
				if (gWork.katamariDiameter[Define.PLAYER_1] >= gWork.f32ClearDiameter)
				{
					StartCoroutine(NextResultScene());
				}
				else if (upperSize >= checkSize)
				{
					GameBreak.isStarDust = true;
					SceneManager.LoadScene("UI_GameBreak");
				}
				else
				{
					SceneManager.LoadScene("UI_MainMenu");
					yield break;
				}
				break;
			case DefineEnum.GI_GAMETYPE.NORTH_STAR://星座情報
				SceneManager.LoadScene("UI_MainMenu");
				break;
			case DefineEnum.GI_GAMETYPE.THEME_OBJECTS:
				SceneManager.LoadScene("UI_MainMenu");
				yield break;
		}
		// Reached after the size-clear case, the north-star case and any unmatched type. A
		// north-star mission loads the main menu here as well.
		if(gWork.playMission == DefineEnum.GAMEINFO_MIS.NORTH_STAR)
		{
			SceneManager.LoadScene("UI_MainMenu");
		}
	}

	/// <summary>
	/// Marks the stage as cleared, stops the king and message system, then raises su8StoreFlag. It
	/// waits frame by frame until that flag is set back to off, and only then sets the exit state.
	/// </summary>
	private IEnumerator NextResultScene()
	{
		gWork.canShootingMode = true;
		gWork.u8GameInfoResult = DefineEnum.GAMEINFO_RESULT.GAMEINFO_RESULT_CLEAR;
		gMan.gYm_GameClearUpdateCurrentInfo();

		GameManager gamemanager = FindObjectOfType<GameManager>();
		gamemanager.sSetFlags();
		King king = gWork.objMessage.GetComponent<King>();
		king.gYm_KingAllKill();
		MsgSys msg = gWork.objMessage.GetComponent<MsgSys>();
		msg.gYm_MessageForceEnd();
		msg.gYm_MessageDisableReq();
		gWork.su8StoreFlag = Define.ON;

		while (gWork.su8StoreFlag != Define.OFF)
		{
			yield return null;
		}

		gWork.u8State = DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_EXIT;
	}

	/// <summary>
	/// ダイアログを表示
	/// </summary>
	public void ShowDialog(bool isReturn = true)
	{
		_text_dialogYes.color = _color_disable;
		_text_dialogNo.color = _color_enable;
		if (isReturn)
		{
			_text_question.gameObject.SetActive(true);
			_text_question2.gameObject.SetActive(false);
			if (_image_dialogBack != null)
			{
				_image_dialogBack.gameObject.SetActive(true);
			}
		}
		else
		{
			objUIMask.SetActive(false);
			objUIPause.SetActive(false);
			objGuidePause.SetActive(false);
			objGuideLookDown.SetActive(false);
			objGuideLookUp.SetActive(false);
			_go_guidePrinceLookCamera.SetActive(false);
			_text_question.gameObject.SetActive(false);
			_text_question2.gameObject.SetActive(true);
			Time.timeScale = 0.0f;
		}
		_go_dialogReturn.SetActive(true);
		isActiveDialogReturn = true;
	}

	/// <summary>
	/// ダイアログを非表示
	/// </summary>
	private void HideDialog()
	{
		if (_image_dialogBack != null)
		{
			_image_dialogBack.gameObject.SetActive(false);
		}
		_go_dialogReturn.SetActive(false);
		isActiveDialogReturn = false;
	}

	/// <summary>
	/// Type 0 means Yes and any other value means No. The first click on an option selects it and
	/// plays the cursor sound; a second click on the same option arms the matching isSelectButton
	/// flag. For example, with No selected, OnClick(0) moves to Yes, and a second OnClick(0) sets
	/// isSelectButtonYes.
	/// </summary>
	public void OnClick(int type)
	{
		if (isGoToOujiStar)
		{
			return;
		}
		Color colorStorage = _text_dialogYes.color;
		_text_dialogYes.color = (type == 0) ? _color_enable : _color_disable;
		_text_dialogNo.color = (type == 0) ? _color_disable : _color_enable;
		if (colorStorage == _text_dialogYes.color)
		{
			if (_text_dialogYes.color.Equals(_color_enable))
			{
				isSelectButtonYes = true;
			}
			else
			{
				isSelectButtonNo = true;
			}
		}
		else
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2, false, 2.0f);
		}
	}

	/// <summary>
	/// ダイアログの更新
	/// </summary>
	private void UpdateDialog()
	{
		// 十字キーの左右
		if (input.Pad(0).IsDown(InputStatus.KeyMap.Left) || input.Pad(0).IsDown(InputStatus.KeyMap.Right))
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2, false, 2.0f);
			if (_text_dialogYes.color == _color_enable)
			{
				_text_dialogYes.color = _color_disable;
				_text_dialogNo.color = _color_enable;
			}
			else
			{
				_text_dialogYes.color = _color_enable;
				_text_dialogNo.color = _color_disable;
			}
		}

		// 決定もしくはキャンセル
		bool isDecide = false, isCancel = false;
		bool isBackSelect = _text_question.gameObject.activeSelf;
		// Cancel is checked before confirm, so a cancel and a select in the same frame count as a
		// cancel. Confirming while No is highlighted also counts as a cancel.
		if (input.IsChancelDown(0, true) || isSelectButtonNo)
		{
			isCancel = true;
		}
		else if (input.IsSelectDown(0, false) || isSelectButtonYes)
		{
			if (_text_dialogYes.color.Equals(_color_enable))
			{
				isDecide = true;
				if (isBackSelect)
				{
					// Yes on the return question starts the quit at once and returns before the
					// sound and the flag updates below.
					isGoToOujiStar = true;
					StartCoroutine(GoToOujiStar());
					return;
				}
			}
			else
			{
				isCancel = true;
			}
		}
		isSelectButtonYes = false;
		isSelectButtonNo = false;

		if (!isDecide && !isCancel)
		{
			// 決定キャンセル処理ではない
			return;
		}

		// SE
		if (isDecide)
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1, false, 2.0f);
		}
		else
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 0, false, 1.0f);
		}
		isDialogSelectYes = isDecide;

		if (isDecide && isBackSelect)
		{
			isGoToOujiStar = true;
			StartCoroutine(GoToOujiStar());
		}
		else
		{
			if (_image_dialogBack != null)
			{
				_image_dialogBack.gameObject.SetActive(false);
			}
			_go_dialogReturn.SetActive(false);
			isActiveDialogReturn = false;
			// 時間を再開
			if (!isBackSelect)
			{
				Time.timeScale = 1.0f;
			}
		}
	}

	//-------------------------------------------------------------------
	/*!
	 * @brief	ポーズメニュー初期化
	 */
	//-------------------------------------------------------------------
	void sInitVsMode(int player)
	{
		su8Continue = Define.ON;

		//bgmのボリュームを下げ
		gWork.manGame.gYm_VsDispRequestVolumeDiff(Define.ON, Define.OFF, Define.ON);

		//ポーズ画面表示(継続・終了)
		gWork.manHUD.objVSPause.SetActive(true);

		//表示の調整
		Transform contTransform = gWork.manHUD.objVSContinue.transform.Find("continue/Text");
		if (contTransform)
		{
			contTransform.gameObject.SetActive(false);
		}
		contTransform = gWork.manHUD.objVSContinue.transform.Find("continue/Text2");
		if (contTransform)
		{
			contTransform.gameObject.SetActive(true);
		}

		PlayerOnOff onoff = gWork.manHUD.objVSPause.GetComponent<PlayerOnOff>();
		if (onoff != null)
		{
			onoff.Setup(player);
		}
	}

	/// <summary>
	/// Fills the three category rows of the normal window. Categories are sorted by count, highest
	/// first, and the top three are shown as integer percentages of the total props: 7 of 20 gives
	/// 7 × 100 / 20 = 35%. A key of 0 means no category, and its row falls back to name entry 0.
	/// </summary>
	private void InitCategoryTop3(int player)
	{
		int makikomiCount = GetMakikomiCount(player);

		// 背景カテゴリー取得カウンタ
		int sum = 0;
		// カテゴリーから生き物取得カウンタ
		int[] count = new int[3];

		List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>(gWork.dicCollectedCategory);
		list.Sort((KeyValuePair<int, int> a, KeyValuePair<int, int> b) => { return b.Value - a.Value; });

		// 背景のTOPをすべて足す
		int k = 0;
		while (k < 3)
		{
			int topCategory = 0;
			if (k < list.Count)
			{
				KeyValuePair<int, int> pair = list[k];
				topCategory = pair.Key;
			}
			if (topCategory != 0)
			{
				count[k] = list[k].Value;
				sum += count[k];
			}

			k++;
		}

		// リストの％を取得
		int j = 0;
		while (j < 3)
		{
			// 割合を求める　
			if (count[j] != 0)
			{
				count[j] = count[j] * 100 / makikomiCount;
			}
			j++;
		}

		// 含まれる割合を％で表示
		for (int i = 0; i < 3; i++)
		{
			int topCategory = 0;
			if (i < list.Count)
			{
				KeyValuePair<int, int> pair = list[i];
				topCategory = pair.Key;
			}
			objMonoName[i].GetComponent<Text>().text = (topCategory != 0 && count[i] != 0) ? (gWork.strNameCategory[topCategory] + "　" + count[i] + "％") : gWork.strNameCategory[0];
		}

		// Zero-count categories are dropped so they get no rank.
		list.RemoveAll(pair => pair.Value == 0);

		var rankingArray = new List<GlobalManager.RankingData>();
		foreach (var pair in list)
		{
			var data = new GlobalManager.RankingData();
			data.name = pair.Key;
			data.score = pair.Value;
			rankingArray.Add(data);
		}

		var data2 = GlobalManager.GetRanking(rankingArray);

		string[] rankTextID = new string[]
		{
			"UI_SYS_077",	// 1st
			"UI_SYS_078",	// 2nd
			"UI_SYS_079",	// 3rd
		};

		// 順位表示
		for (int i = 0; i < 3; i++)
		{
			// Every row starts with the first rank text, which stays if no category is ranked.
			_text_monoRankNumber[i].text = gWork.localKingText.GetLocaliseText(rankTextID[0], (int)gWork.language);
		}

		if (data2.Count >= 1)
		{
			for (int i = 0; i < 3; i++)
			{
				if (i >= data2.Count)
				{
					// Rows beyond the ranked entries use the text at index equal to the ranked
					// count. With two ranked categories, the third row shows the entry at index 2.
					// A rank returned by GetRanking must lie between 1 and 3 to index this array.
					_text_monoRankNumber[i].text = gWork.localKingText.GetLocaliseText(rankTextID[data2.Count], (int)gWork.language);
				}
				else
				{
					int index = data2[i].rank - 1;
					_text_monoRankNumber[i].text = gWork.localKingText.GetLocaliseText(rankTextID[index], (int)gWork.language);
				}
			}
		}
	}

	private void PauseCharacterAnimations()
	{
		for (int i = 0; i <= 1; i++)
		{
			if (gWork.player[i] != null) {
				gWork.player[i].CharacterAnimController.PauseAnimation();
			}
		}
	}

	/// <summary>
	/// Resets the step counter and freezes both players' animations. Versus play gets its own
	/// setup. Single-player play aligns the prop camera's clip planes with game camera 0, picks a
	/// window for the active category game type, and tells gameplay and player 0 that the game is
	/// paused. Types not listed in the switch get no window.
	/// </summary>
	void sInit(int player)
	{
		su8PauseStep = 0;

		PauseCharacterAnimations();

		//ポーズメニュー初期化
		if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS)
		{
			sInitVsMode(player);
		}
		else
		{
			if (objKatamariCamera)
			{
				Camera cam = objKatamariCamera.GetComponent<Camera>();
				if (cam != null)
				{
					cam.nearClipPlane = gWork.camGame[0].nearClipPlane;
					cam.farClipPlane = gWork.camGame[0].farClipPlane;
				}

			}

			objUIMask.SetActive(true);
			objGuideLookUp.SetActive(false);
			objGuideLookDown.SetActive(false);

			// Activating the window once runs its enable callbacks, and deactivating it right away
			// keeps it hidden. The size and endless types switch it back on below.
			_go_windowNormal.SetActive(true);
			_go_windowNormal.SetActive(false);

			_go_guidePrinceLookCamera.SetActive(false);

			// 包んだ数の表示
			string strMakikomi = GetMakikomiCount(player) + gWork.localKingText.GetLocaliseText("UI_SYS_056", (int)gWork.language);
			switch (gameplay.ActiveCategoryGameType()) {
				case DefineEnum.GI_GAMETYPE.THEME_OBJECTS:
					// 新マップ「星座」
					_go_windowConstellation.SetActive(true);
					// 包んだ数
					_text_constellationMakikomi.text = strMakikomi;
					// ターゲット数
					_text_constellationTargetCount.text = SimulationNativeMethods.GetKatamariCatchCountB().ToString() + gMan.GetPropUnit();
					break;
				case DefineEnum.GI_GAMETYPE.CLEAR_OBJECTS:
					// クマ・牛カムリ
					_go_windowKumaUsi.SetActive(true);
					// 包んだ数
					_text_kumaUsiMakikomi.text = strMakikomi;

					_image_kumaFrame.gameObject.SetActive(gWork.playMission == DefineEnum.GAMEINFO_MIS.URSA);
					_image_usiFrame.gameObject.SetActive(gWork.playMission == DefineEnum.GAMEINFO_MIS.TAURUS);
					break;
				case DefineEnum.GI_GAMETYPE.CLEAR_SIZE:
				case DefineEnum.GI_GAMETYPE.ETERNAL:
					_go_windowNormal.SetActive(true);
					objTextMonoNum.GetComponent<Text>().text = strMakikomi;
					InitCategoryTop3(player);
					break;
			}

			gMan.gYm_KatamariCompareGetSize(player);

			gameplay.PauseGame(this);
			gWork.player[0].OnPause();
		}
	}

	/// <summary>
	/// 包んだ数を取得（キャラクターを除く）
	/// </summary>
	/// <param name="player"></param>
	/// <returns></returns>
	private int GetMakikomiCount(int player)
	{
		int result = 0;
		foreach (KeyValuePair<int, int> pair in gWork.dicCollectedProps[player])
		{
			if (pair.Key != 0)
			{
				result += pair.Value;
			}
		}

		return result;
	}

	void sPauseSound()
	{
		gMan.gYm_SoundBgmPause();
		SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.GameBank, 40);


	}

	//-------------------------------------------------------------------
	/*!
	 * @brief	ポーズメニュー終了時処理
	 */
	//-------------------------------------------------------------------
	void sContinue()
	{
		gameplay.UnpauseGame();
		Time.timeScale = 1;
		gWork.u8Pause = Define.OFF;

		SingletonMonoBehaviour<SoundController>.Instance.UnPause(SoundController.eChannel.BGM);
		//アニメーション再開
		for (int i = 0; i <= 1; i++)
		{
			if (gWork.player[i] != null) {
				gWork.player[i].CharacterAnimController.ResumeAnimation(false);
			}
		}

		if ((gWork.u8GameInfoMode) == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS)
		{
			gWork.manHUD.objVSMask.SetActive(false);
			if (gWork.manHUD.objVSContinue != null)
			{
				gWork.manHUD.objVSContinue.SetActive(false);
			}
			if (gWork.manHUD.objVSPause != null)
			{
				gWork.manHUD.objVSPause.SetActive(false);
			}
			for (int a = 0; a < 2; ++a)
			{
				gWork.manHUD.objVSPausePrinceOn[a].SetActive(false);
				gWork.manHUD.objVSPausePrinceOff[a].SetActive(false);
				gWork.animVsScale[a].gameObject.GetComponent<Image>().enabled = true;
			}
		}
	}

	//-------------------------------------------------------------------
	/*!
	 * @brief	ポーズメニュービジー中か調べる処理
	 */
	//-------------------------------------------------------------------
	int sCheckPause()
	{
		if (gWork.u8GameMode == DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL)
			return (Define.FALSE);


		//エンディングの時はポーズ不可
		if (gWork.u8GameMode == DefineEnum.GI_GMODE.GI_GMODE_ENDING)
		{
			return (Define.FALSE);
		}

		//ロードの時はポーズ不可
		if (gWork.u8GameMode == DefineEnum.GI_GMODE.GI_GMODE_LOAD)
		{
			return (Define.FALSE);
		}

		//それ以外はポーズ可
		return (Define.TRUE);
	}

	/// <summary>
	/// Acts on the current pause flag. OFF means pause now: freeze time, pause BGM, show the UI and
	/// prop camera. ON means resume: timeScale 1, hide the UI. In versus play the prince markers
	/// and scale images are turned off either way. The mask camera is always turned on.
	/// </summary>
	public void Pause()
	{
		if (gWork.u8Pause == Define.OFF)
		{
			Time.timeScale = 0f;
		}
		else
		{
			Time.timeScale = 1f;
		}

		if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_1P)
		{
			if (gWork.u8Pause == Define.OFF)
			{
				objUIPause.SetActive(true);
				canvas.gameObject.SetActive(true);
				gWork.isOujiCameraShowing = false;
				SingletonMonoBehaviour<SoundController>.Instance.Pause(SoundController.eChannel.BGM);
				propCamera.gameObject.SetActive(true);
			}
			else
			{
				objUIPause.SetActive(false);
				canvas.gameObject.SetActive(false);
				propCamera.gameObject.SetActive(false);
			}
		}
		else
		{
			for (int a = 0; a < 2; ++a)
			{
				gWork.manHUD.objVSPausePrinceOn[a].SetActive(false);
				gWork.manHUD.objVSPausePrinceOff[a].SetActive(false);
				gWork.animVsScale[a].gameObject.GetComponent<Image>().enabled = false;
			}
			if (gWork.u8Pause == Define.OFF)
			{
				SingletonMonoBehaviour<SoundController>.Instance.Pause(SoundController.eChannel.BGM);
			}
		}

		objMaskCamera.SetActive(true);
	}
}
