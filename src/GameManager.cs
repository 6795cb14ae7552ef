using UnityEngine;
using PMod.Gameplay;
using PMod.Recording;

/// <summary>
/// ゲームの進行管理 (the "GameManager" object of the GameMain scene)
/// Its frame loop drives the mission: the screen fade, the store request, the mission start demo
/// and the simulation's ticks, with the practice mod's freeze, frame advance and speed.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager>
{
	/// <summary>
	/// The mission start demo: the king's start message, then the demo waits while the game plays.
	/// </summary>
	public enum _DEMO_STEP
	{
		_DEMO_STEP_MESSAGE,
		_DEMO_STEP_WAIT,
	}

	/// <summary>
	/// Simulation time of one tick: one PS2 frame at 30 frames a second (130 / 3900 s).
	/// </summary>
	private const float TICK_DELTA = 130f / 3900;

	public GlobalWork gWork;
	public MsgSys sMsgSys;
	public HUDController hudController;
	public GameObject jungleBoard;
	public Material matJungle;
	public GameObject prefabOujiCamera;
	public RenderTexture GameRenderTexture;

	public int sScrBlurSw;
	public int u8VSWinner = -1;
	public bool isEndingKinoko;
	public bool AreaChangePlay;

	private GlobalManager gMan;
	private PModGameplay gameplay;
	private RecordingManager recording;
	private PS2KatamariSimulation simulation;
	private ResultController result;
	private _DEMO_STEP demoStep = _DEMO_STEP._DEMO_STEP_MESSAGE;
	private bool isSimulationStarted;
	private float tickBudget;

	void Awake()
	{
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
		gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
		recording = SingletonMonoBehaviour<RecordingManager>.Instance;
		gWork.manGame = this;
		if (gWork.objMessage != null)
		{
			sMsgSys = gWork.objMessage.GetComponent<MsgSys>();
		}
	}

	void Start()
	{
		// Play reads the keyboard as the key config rebinds it; the overworld's start sets the defaults back.
		MyGame.InputController.Instance.KeyboradInputType = MyGame.InputController.eKeyboradInputType.Game;
		// The mission's props, in the prop scenes loaded before this one, go to the simulation
		// that LoadSinglePlayerGame's MonoInitStart began.
		SimulationNativeMethods.MonoInitUnityPlacements(gWork.playArea);
		if (sMsgSys != null && !string.IsNullOrEmpty(gWork.msgMissionStart))
		{
			sMsgSys.gYm_MessageRequest(gWork.msgMissionStart);
		}
	}

	void Update()
	{
		gMan.FadeUpdate(Time.deltaTime);

		// The pause menu's store step: the simulation keeps the katamari for the result.
		if (gWork.su8StoreFlag != Define.OFF)
		{
			SimulationNativeMethods.SetStoreFlag(Define.ON);
			gWork.su8StoreFlag = Define.OFF;
		}

		// Once the load has finished (the HUD is up), the start message ends the demo; the
		// loading's demo state gives way to play.
		if (demoStep == _DEMO_STEP._DEMO_STEP_MESSAGE && !gWork.isInitGameState && (sMsgSys == null || sMsgSys.gYm_MessageCheckJob() == Define.OFF))
		{
			demoStep = _DEMO_STEP._DEMO_STEP_WAIT;
			if (gWork.u8State == DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_PLAYDEMO)
			{
				gWork.u8State = DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_PLAY;
			}
		}

		// A cleared mission's exit state is the result screen: set up once, then run each frame.
		if (gWork.u8State == DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_EXIT)
		{
			if (result == null)
			{
				result = FindObjectOfType<ResultController>();
				if (result == null)
				{
					return;
				}
				result.Setup();
			}
			result.UpdateStar();
			return;
		}

		if (simulation == null)
		{
			simulation = FindObjectOfType<PS2KatamariSimulation>();
			if (simulation == null)
			{
				return;
			}
		}
		if (gWork.u8Pause != Define.OFF)
		{
			return;
		}
		if (!isSimulationStarted)
		{
			recording.UpdateBeforeSimulationInit();
			isSimulationStarted = true;
		}

		// Frozen, only the queued frame advances go through, one tick each.
		if (gameplay.IsFreezeActive())
		{
			if (gameplay.IsFrameAdvanceQueued())
			{
				gameplay.ConsumeFrameAdvance();
				Tick();
			}
			return;
		}
		tickBudget += gameplay.CurrentGameSpeedMultiplier();
		while (tickBudget >= 1f)
		{
			tickBudget -= 1f;
			Tick();
		}
		EndMission();
	}

	/// <summary>
	/// The end of a mission in play, when its clock runs out: a clear-size mission whose katamari
	/// reached the clear size is cleared, and leaves as the pause menu's quit does (the mod skips the
	/// result, src/PauseMenu.cs:745-747); otherwise it is a game over, rated (the fail or star dust
	/// level, src/GlobalManager.cs:2420-2429), recorded, with GameOverManager's screen over the
	/// mission, which goes on to the overworld.
	/// </summary>
	private void EndMission()
	{
		if (gWork.u8State != DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_PLAY || gWork.s32RemainTime > 0)
		{
			return;
		}
		if (gWork.u8GameType == DefineEnum.GI_GAMETYPE.CLEAR_SIZE && gWork.katamariDiameter[Define.PLAYER_1] >= gWork.f32ClearDiameter)
		{
			gWork.u8State = DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_GAMECLEAR;
			gWork.u8GameInfoResult = DefineEnum.GAMEINFO_RESULT.GAMEINFO_RESULT_CLEAR;
			gameplay.FastGameplayExit();
			return;
		}
		gWork.u8State = DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_GAMEOVER;
		gWork.u8GameInfoResult = DefineEnum.GAMEINFO_RESULT.GAMEINFO_RESULT_GAMEOVER;
		gMan.gYm_GameClearRating(Define.OFF);
		gameplay.RecordCurrentRun();
		UnityEngine.SceneManagement.SceneManager.LoadScene("GameOver", UnityEngine.SceneManagement.LoadSceneMode.Additive);
	}

	/// <summary>
	/// One physics tick: the game clock (a tick of play time, one less of the time left) and the
	/// simulation, with the recording's hooks around it.
	/// </summary>
	private void Tick()
	{
		if (gWork.u8State == DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_PLAY && gWork.u8SwFreeze == Define.OFF && gWork.u8SwMainTaskStop == Define.OFF && gWork.u8SwMainTaskClr == Define.OFF)
		{
			gWork.u32GameTime++;
			if (gWork.s32RemainTime > 0)
			{
				gWork.s32RemainTime--;
			}
		}
		recording.UpdateBeforeSimulationTick();
		simulation.DoTick(TICK_DELTA);
		recording.UpdateAfterSimulationTick();
		gameplay.SyncPlayerToSimulation();
		simulation.UpdateMono();
	}

	public _DEMO_STEP GetDemoStep()
	{
		return demoStep;
	}

	public PS2KatamariSimulation GetSimulation()
	{
		return simulation;
	}

	/// <summary>
	/// Takes the player's katamari from the simulation: its size (mm, cm, and as shown) and where it is.
	/// </summary>
	public void SyncKatamariToSimulation(int player)
	{
		gWork.katamariDiameterInt[player] = (int)SimulationNativeMethods.GetKatamariDiameterInt(player);
		gWork.katamariDiameter[player] = gWork.katamariDiameterInt[player] / 10f;
		// The size the HUD, the size mark and the props read (cm).
		gWork.katamariRadius[player] = SimulationNativeMethods.GetKatamariDisplayRadius(player);
		Player pl = gWork.player[player];
		if (pl == null || pl.katamari == null)
		{
			return;
		}
		var m = Matrix4x4.identity;
		SimulationNativeMethods.GetKatamariMatrix(player, out m.m00, out m.m01, out m.m02, out m.m10, out m.m11, out m.m12, out m.m20, out m.m21, out m.m22);
		float sx, sy, sz;
		SimulationNativeMethods.GetKatamariTranslation(player, out m.m30, out m.m31, out m.m32, out sx, out sy, out sz);
		Transform katamari = pl.katamari.transform;
		MatrixHelper.SetTransformFromMatrix(ref katamari, ref m);
	}

	/// <summary>
	/// 1 when the player's current motion has played to its end.
	/// </summary>
	public int GetMotionEnd(int playerNo)
	{
		Player pl = gWork.player[playerNo];
		if (pl == null || pl.Anim == null)
		{
			return Define.FALSE;
		}
		return pl.Anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f ? Define.TRUE : Define.FALSE;
	}

	/// <summary>
	/// The simulation brings a mono into play at its control index.
	/// </summary>
	public void GenerateMono(int idx, int u16MonoNameIdx)
	{
		if (gWork.listProp == null || idx < 0 || idx >= gWork.listProp.Length || gWork.listProp[idx] == null)
		{
			return;
		}
		gWork.activeProp[idx] = true;
		gWork.listProp[idx].gameObject.SetActive(true);
	}

	/// <summary>
	/// Records the mission's clear state before the result (the store step follows).
	/// </summary>
	public void sSetFlags()
	{
		gWork.isGetClearMono = gWork.u8GameInfoResult == DefineEnum.GAMEINFO_RESULT.GAMEINFO_RESULT_CLEAR;
	}

	// VS: the volume comparison display and the separation of the two katamari
	public void SetRecover()
	{
		sScrBlurSw = Define.OFF;
	}

	public void gYm_VsDispRequestVolumeDiff(int sw, int mode, int bgmDown)
	{
		SingletonMonoBehaviour<SoundController>.Instance.SetVolume(SoundController.eAudioMixerGroup.BGM, bgmDown != Define.OFF ? -10f : 0f);
	}

	public void gYm_SepaRequest(float ratio, int time)
	{
		sScrBlurSw = Define.ON;
	}

	public void sVolumeDiff_End()
	{
		SingletonMonoBehaviour<SoundController>.Instance.SetVolume(SoundController.eAudioMixerGroup.BGM, 0f);
	}

	/// <summary>
	/// The DLL requests of the PS2 game are scene loads here: the request chooses the scene, exit
	/// loads it.
	/// </summary>
	private DefineEnum.IDX_DLL requestDll;

	public void gNp_DllRequest(DefineEnum.IDX_DLL dll)
	{
		requestDll = dll;
	}

	public void gNp_DllExit()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(requestDll == DefineEnum.IDX_DLL.IDX_DLL_SELECT ? "UI_MainMenu" : "GameMain");
	}
}
