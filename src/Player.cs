using System;
using System.Runtime.InteropServices;
using UnityEngine;
using MyGame;
using PMod;
using PMod.Recording;

/// <summary>
/// プレイヤー (on the prince object, one a player)
/// Each frame it sends the pad to the simulation (DoPS2ControllerSimulation), and UpdatePlayer
/// takes the prince, its camera and its state back from the simulation.
/// </summary>
public class Player : MonoBehaviour
{
	public enum eCameraMode
	{
		GAMECAM_MODE_NORMAL,
		GAMECAM_MODE_JUMP,
	}

	public enum eCameraState
	{
		GC_JUMPSTAT_UP,
		GC_JUMPSTAT_STAY,
		GC_JUMPSTAT_DOWN,
		END,
	}

	/// <summary>
	/// The prince's tired (huffing) state in oujiState, as OujiTired reads it.
	/// </summary>
	private const int OUJI_STATE_TIRED = 7;

	public int playerNo;
	public int controllerNo;
	public int oujiNo = 1;
	public string oujiName = "ouji01";
	public GameObject objOuji;
	public GameObject katamari;
	public GameObject mFollowCamera;
	public Material matJungle;
	public RuntimeAnimatorController[] animController;
	public GameObject[] objEye;
	public GameObject[] objFace;
	public GameObject[] objMouth;
	public GameObject[] objParts;

	public Animator Anim;
	public CharacterAnimationController CharacterAnimController;
	public MaterialPropertyBlock mpb;
	public InputController input;

	public float f32Alpha = 1f;
	public int u8SwChangeEffect;
	public int[] oujiState = new int[16];
	public bool isRest;
	public int u16NoInputTime;
	public bool isControllerOn = true;

	public float controllerLeftStickY;
	public float controllerRightStickY;
	public bool triggerLeft1Down;
	public bool triggerBDown;

	public bool IsJump180 { get; private set; }
	public bool IsBrake { get; private set; }
	public bool IsSubmerge { get; private set; }
	public float Jump180Time { get; private set; }
	public Transform KatamariTransform { get { return katamari != null ? katamari.transform : transform; } }

	private GlobalWork gWork;
	private EventBus eventBus;
	private eCameraMode cameraMode = eCameraMode.GAMECAM_MODE_NORMAL;
	private bool isPause;

	void Awake()
	{
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		input = SingletonMonoBehaviour<InputController>.Instance;
		eventBus = SingletonMonoBehaviour<EventBus>.Instance;
		if (objOuji == null)
		{
			objOuji = gameObject;
		}
		if (CharacterAnimController == null)
		{
			CharacterAnimController = GetComponentInChildren<CharacterAnimationController>();
		}
		if (Anim == null)
		{
			Anim = GetComponentInChildren<Animator>();
		}
		// The prince's Animator is the one its animation controller plays; the follow camera is the player's game camera.
		CharacterAnimController.Animator = Anim;
		gWork.camGame[playerNo] = mFollowCamera.GetComponent<Camera>();
		mpb = new MaterialPropertyBlock();
		gWork.player[playerNo] = this;
	}

	void Update()
	{
		if (isPause || !isControllerOn)
		{
			return;
		}
		DoPS2ControllerSimulation();
	}

	public GameManager GetGameManager()
	{
		return gWork.manGame;
	}

	public eCameraMode GetCameraMode()
	{
		return cameraMode;
	}

	public eCameraState GetCameraState()
	{
		return eCameraState.END;
	}

	public GameObject GetCurrentCharacter()
	{
		return objOuji;
	}

	public void OnPause()
	{
		isPause = true;
		TriggerClear();
	}

	public void OnUnpause()
	{
		isPause = false;
	}

	public void TriggerClear()
	{
		triggerLeft1Down = false;
		triggerBDown = false;
	}

	/// <summary>
	/// Sends this player's sticks and triggers to the simulation, as the PS2 pad would.
	/// </summary>
	public void DoPS2ControllerSimulation()
	{
		InputPadBase pad = input.Pad(controllerNo);
		Vector2 left = pad.GetAxis(InputStatus.StickMap.StickLeft);
		Vector2 right = pad.GetAxis(InputStatus.StickMap.StickRight);
		controllerLeftStickY = left.y;
		controllerRightStickY = right.y;
		bool l3 = pad.IsPush(InputStatus.KeyMap.L3);
		bool r3 = pad.IsPush(InputStatus.KeyMap.R3);
		bool l3Press = pad.IsDown(InputStatus.KeyMap.L3);
		bool r3Press = pad.IsDown(InputStatus.KeyMap.R3);
		SimulationNativeMethods.SetStickState(playerNo, left.x, left.y, right.x, right.y, l3, r3, l3Press, r3Press);
		eventBus.Emit(ANALOG_INPUT_EVENT.GAME_SET_STICK_STATE, new AnalogInput(ToByte(left.x), ToByte(left.y), ToByte(right.x), ToByte(right.y), l3, r3, l3Press, r3Press));

		triggerLeft1Down = pad.IsDown(InputStatus.KeyMap.L1);
		triggerBDown = pad.IsDown(InputStatus.KeyMap.B);
		var trigger = new TriggerInput(
			pad.IsPush(InputStatus.KeyMap.L1), pad.IsPush(InputStatus.KeyMap.L2), pad.IsPush(InputStatus.KeyMap.R1), pad.IsPush(InputStatus.KeyMap.R2),
			triggerLeft1Down, pad.IsDown(InputStatus.KeyMap.L2), pad.IsDown(InputStatus.KeyMap.R1), pad.IsDown(InputStatus.KeyMap.R2),
			triggerBDown);
		SimulationNativeMethods.SetTriggerState(playerNo, trigger.l1, trigger.l2, trigger.r1, trigger.r2, trigger.l1Press, trigger.l2Press, trigger.r1Press, trigger.r2Press, trigger.b);
		eventBus.Emit(TRIGGER_INPUT_EVENT.GAME_SET_TRIGGER_STATE, trigger);

		bool anyInput = left != Vector2.zero || right != Vector2.zero || l3 || r3 || trigger.l1 || trigger.l2 || trigger.r1 || trigger.r2;
		u16NoInputTime = anyInput ? 0 : u16NoInputTime + 1;
		IsBrake = left.y * right.y < 0f && Mathf.Abs(left.y) > 0.5f && Mathf.Abs(right.y) > 0.5f;
	}

	/// <summary>
	/// A stick axis (-1 to 1) as the pad byte (0 to 255, 128 at rest).
	/// </summary>
	private static byte ToByte(float axis)
	{
		return (byte)Mathf.Clamp(Mathf.RoundToInt(axis * 127f) + 128, 0, 255);
	}

	/// <summary>
	/// Takes the prince, its camera and its state from the simulation. The prince's start of a
	/// tired state is the huff (GAME_PLAYER_HUFF); a boost starts when the simulation's speed jumps
	/// (GAME_START_BOOST).
	/// </summary>
	public void UpdatePlayer()
	{
		Transform prince = objOuji.transform;
		int viewMode = 0, faceMode = 0, alMode = 0, alType = 0, hitWater = 0;
		float mapLoopRate = 0f;
		SimulationNativeMethods.GetPrinceTransform(playerNo, ref prince, ref viewMode, ref faceMode, ref alMode, ref alType, ref hitWater, ref mapLoopRate);
		gWork.oujiViewMode[playerNo] = viewMode;
		IsSubmerge = hitWater != 0;
		if (mFollowCamera != null)
		{
			SimulationNativeMethods.GetCameraTransform(playerNo, ref mFollowCamera);
		}

		int wasTired = oujiState[OUJI_STATE_TIRED];
		IntPtr stateData;
		int dataSize;
		if (SimulationNativeMethods.TakesCallbackOujiState(playerNo, out stateData, out dataSize) && stateData != IntPtr.Zero)
		{
			Marshal.Copy(stateData, oujiState, 0, Math.Min(dataSize, oujiState.Length));
		}
		if (wasTired == 0 && oujiState[OUJI_STATE_TIRED] != 0)
		{
			eventBus.Emit(VOID_EVENT.GAME_PLAYER_HUFF);
		}

		float x, y, z;
		SimulationNativeMethods.GetSpeed(playerNo, out x, out y, out z);
		float speed = new Vector3(x, y, z).magnitude;
		if (lastSpeed > 0f && speed > lastSpeed * BOOST_SPEED_RATIO)
		{
			eventBus.Emit(VOID_EVENT.GAME_START_BOOST);
		}
		lastSpeed = speed;
	}

	/// <summary>
	/// A tick's speed this many times the last one's is the start of a boost.
	/// </summary>
	private const float BOOST_SPEED_RATIO = 2f;
	private float lastSpeed;
}
