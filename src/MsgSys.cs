using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyGame;
using PMod;
using PMod.Gameplay;

/// <summary>
/// 王様のメッセージシステム (on the "GameMessage" object, with King)
/// Requests queue up; each message is spoken a character at a time, then waits for the decide key
/// (or a key skip) before the next one. The job is ON until the queue is empty.
/// </summary>
public class MsgSys : MonoBehaviour
{
	// ウインドウの基本位置
	public float _BASE_X = 0f;
	public float _BASE_Y = -300f;

	/// <summary>
	/// Frames that one character takes to speak.
	/// </summary>
	private const int SPEECH_FRAMES_PER_CHAR = 2;

	public GameObject objFadeCanvas;
	public GameObject objFade;
	public GameObject objCanvas;
	public GameObject objCanvas2;
	public GameObject objCanvas3;
	public GameObject objRainbow;
	public CanvasGroup canvasGroup;
	public Text textMessage;

	// リクエスト管理
	public int u8SwSystemDisable;
	public int u8SwReq;
	public int u8DelMsg;
	public int u8ReqCount;
	public int u8ReqQuePoint;

	private List<string> reqQue = new List<string>();
	private string currentText = string.Empty;
	private int speechFrames;
	private bool keyWait;
	private bool keySkip;

	private GlobalWork gWork;
	private InputController input;
	private PModGameplay gameplay;
	private EventBus eventBus;

	void Awake()
	{
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		input = SingletonMonoBehaviour<InputController>.Instance;
		gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
		eventBus = SingletonMonoBehaviour<EventBus>.Instance;
	}

	public void gYm_MessageInit()
	{
		gYm_MessageForceEnd();
		u8SwSystemDisable = Define.OFF;
		u8SwReq = Define.OFF;
		u8DelMsg = Define.OFF;
	}

	/// <summary>
	/// Queues a message: "@ID" is a king text ID, anything else is shown as it is. A request shows
	/// the message object (with the king) again where a screen had hidden it (GameOverManager.Start).
	/// </summary>
	public void gYm_MessageRequest(string message)
	{
		if (u8SwSystemDisable != Define.OFF || string.IsNullOrEmpty(message))
		{
			return;
		}
		gameObject.SetActive(true);
		reqQue.Add(message);
		u8ReqCount = reqQue.Count;
		u8SwReq = Define.ON;
		if (u8ReqQuePoint >= reqQue.Count - 1 && currentText.Length == 0)
		{
			u8ReqQuePoint = reqQue.Count - 1;
			sStartMessage();
		}
	}

	public void sRequest_AreaChange(string message)
	{
		gYm_MessageRequest(message);
	}

	/// <summary>
	/// ON while a message is being spoken, waits for its key, or is queued.
	/// </summary>
	public int gYm_MessageCheckJob()
	{
		return currentText.Length > 0 || u8ReqQuePoint < reqQue.Count - 1 ? Define.ON : Define.OFF;
	}

	public int gYm_MessageCheckSpeech()
	{
		return speechFrames > 0 ? Define.ON : Define.OFF;
	}

	public int gYm_MessageCheckKeyWait()
	{
		return keyWait ? Define.ON : Define.OFF;
	}

	public void gYm_MessageForceEnd()
	{
		reqQue.Clear();
		u8ReqCount = 0;
		u8ReqQuePoint = 0;
		u8SwReq = Define.OFF;
		currentText = string.Empty;
		speechFrames = 0;
		keyWait = false;
		keySkip = false;
		if (textMessage != null)
		{
			textMessage.text = string.Empty;
		}
	}

	public void gYm_MessageDisableReq()
	{
		u8SwSystemDisable = Define.ON;
	}

	public void gYm_MessageEnableReq()
	{
		u8SwSystemDisable = Define.OFF;
	}

	/// <summary>
	/// Skips the wait of the message shown, as the decide key does.
	/// </summary>
	public void SetKeySkip()
	{
		keySkip = true;
		eventBus.Emit(VOID_EVENT.GAME_IS_KEY_SKIP);
	}

	/// <summary>
	/// The king's mouth, for the king to stand beside the window: left, centre or right of the
	/// window's base position.
	/// </summary>
	public void gYm_MessageGetMouthPosi3(ref float x, ref float y, int mouth)
	{
		x = _BASE_X + (mouth % 3 - 1) * 200f;
		y = _BASE_Y + 150f;
	}

	public void sSetWndPosi(float x, float y)
	{
		if (objCanvas != null)
		{
			objCanvas.transform.localPosition = new Vector3(x, y, objCanvas.transform.localPosition.z);
		}
	}

	public void sCreateCtrl_Posi()
	{
		sSetWndPosi(_BASE_X, _BASE_Y);
	}

	/// <summary>
	/// A first-time message: shown once (its GlobalWork switch), or again when the mod's option asks.
	/// </summary>
	public void gYm_GameMsg_1st(DefineEnum.GAMEMSG_1ST msg)
	{
		bool modShow = gameplay.TryTriggerKing1stMessage(msg);
		int[] sw = { gWork.u8Sw1stMakikomi, gWork.u8Sw1stKuzure, gWork.u8Sw1stMvMonoSuccess, gWork.u8Sw1stMvMonoFailure, gWork.u8Sw1stRest, gWork.u8Sw1stWater, gWork.u8Sw1stPhoto };
		if (!modShow && sw[(int)msg] != Define.OFF)
		{
			return;
		}
		switch (msg)
		{
			case DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_MAKIKOMI: gWork.u8Sw1stMakikomi = Define.ON; break;
			case DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_KUZURE: gWork.u8Sw1stKuzure = Define.ON; break;
			case DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_MVMONO_SUCCESS: gWork.u8Sw1stMvMonoSuccess = Define.ON; break;
			case DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_MVMONO_FAILURE: gWork.u8Sw1stMvMonoFailure = Define.ON; break;
			case DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_REST: gWork.u8Sw1stRest = Define.ON; break;
			case DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_WATER: gWork.u8Sw1stWater = Define.ON; break;
			case DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_PHOTO: gWork.u8Sw1stPhoto = Define.ON; break;
		}
		gYm_MessageRequest("@" + msg.ToString());
	}

	public void gYm_GameMsg_CatchMonoGroup(int group)
	{
		gYm_MessageRequest("@GAMEMSG_GROUP_" + group.ToString("000"));
	}

	public void gYm_GameMsg_CatchMonoLocal(int commentNo)
	{
		gYm_MessageRequest("@GAMEMSG_LOCAL_" + commentNo.ToString("000"));
	}

	public void gYm_GameMsg_TutorialC()
	{
		gYm_MessageRequest("@GAMEMSG_TUTORIAL_C");
	}

	public int mYm_GameGetCurrentMissionType()
	{
		return (int)_MISSION_TYPE._MISSION_TYPE_NORMAL;
	}

	/// <summary>
	/// No mission of this game applies a clear card, so this is always OFF.
	/// </summary>
	public int gYm_GameClearCheckApplyE()
	{
		return Define.OFF;
	}

	public void gYm_SeGameReq_Rainbow()
	{
		if (objRainbow != null)
		{
			objRainbow.SetActive(true);
		}
	}

	public void gYm_SeStop_KingSpeech()
	{
		speechFrames = 0;
	}

	private void sStartMessage()
	{
		string message = reqQue[u8ReqQuePoint];
		currentText = message.StartsWith("@") ? sGetText(message.Substring(1)) : message;
		if (currentText.Length == 0)
		{
			currentText = " ";
		}
		speechFrames = currentText.Length * SPEECH_FRAMES_PER_CHAR;
		keyWait = false;
		keySkip = false;
		if (textMessage != null)
		{
			textMessage.text = currentText;
		}
	}

	/// <summary>
	/// The king text for an ID; the ID itself when the table has no such text.
	/// </summary>
	private string sGetText(string id)
	{
		try
		{
			return gWork.localKingText.GetLocaliseText(id, (int)gWork.language);
		}
		catch (KeyNotFoundException)
		{
			return id;
		}
	}

	void Update()
	{
		if (currentText.Length == 0)
		{
			return;
		}
		bool decide = keySkip || input.IsSelectDown(0, false);
		if (speechFrames > 0)
		{
			speechFrames--;
			if (decide)
			{
				speechFrames = 0;
				keySkip = false;
				decide = false;
			}
			keyWait = speechFrames == 0;
			return;
		}
		if (!decide)
		{
			return;
		}
		currentText = string.Empty;
		keyWait = false;
		keySkip = false;
		if (textMessage != null)
		{
			textMessage.text = string.Empty;
		}
		if (u8ReqQuePoint < reqQue.Count - 1)
		{
			u8ReqQuePoint++;
			sStartMessage();
		}
		else
		{
			reqQue.Clear();
			u8ReqQuePoint = 0;
			u8ReqCount = 0;
			u8SwReq = Define.OFF;
		}
	}
}
