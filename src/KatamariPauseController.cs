/*
 * Runs a two-player options menu in which each player picks a move type, turns vibration on or
 * off, chooses a joystick through Rewired, and player 0 can also open a keyboard config panel.
 * Start builds lstPlayer from Rewired players and lstGamePad from accepted joysticks, works out
 * which player owns which pad, wires the UguiUtility callbacks and enters PauseState in a
 * MiniStateMachine. Each frame Update checks Pad(0) for shortcut buttons, which start the
 * IShowSetting coroutine to load the "Quality" scene; if none was pressed, it runs the current
 * state. PauseState handles keyboard or pad input by cursor row, and ButtonClick applies the same
 * edits for clicks. Settings live in GlobalWork's per-player arrays; when they change, the redraw
 * flag makes MainGuiDraw repaint once, and cancel saves the settings and unloads the "Option"
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using MyGame;
using PMod;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class KatamariPauseController : MonoBehaviour {
	/// <summary>
	/// Bookkeeping for one Rewired player; GamePadLoc is an index into lstGamePad, or -1 when the
	/// player holds no accepted joystick.
	/// </summary>
	private class RwPlayerSetting {
		public int id;
		public string difineName;
		public string dispName;
		public int GamePadLoc;
		public Rewired.Player plyer;
	}
	/// <summary>
	/// One accepted joystick; id is the Rewired joystick id and PlayerLoc is the index into
	/// lstPlayer of its owner, or -1 when no player owns it.
	/// </summary>
	private class RwGamePadSetting {
		public int id;
		public int PlayerLoc;
		public string dispName;
	}
	private PModStrings modStrings = SingletonMonoBehaviour<PModStrings>.Instance;

	[SerializeField]
	GameObject[] panelMainMenu;
	[SerializeField]
	private GameObject panelKeyboardConfig;
	[SerializeField]
	private GameObject[] panelDescription;
	[SerializeField]
	private GameObject[] panelDescription2P;
	[SerializeField]
	private GameObject[] panelDescriptionSwitch;
	[SerializeField]
	private Canvas mainCanvas;
	[SerializeField]
	GameObject[] kodawariText;
	public RawImage[] cursorImages;
	private GameObject panelMain;

	/// <summary>
	/// Holds the current state method. Each state treats the Enter and Exit process values as entry
	/// and exit, and any other value as its per-frame step driven by state.Execute in Update.
	/// </summary>
	private MiniStateMachine state = new MiniStateMachine();
	private int descriptionNo = 0;
	/// <summary>
	/// These defaults are replaced with localized text in Start; the array length (2) is also the
	/// modulus used to cycle moveType.
	/// </summary>
	private string[] textMoveType = new string[] { "イツモノ操作", "カンタン操作" };
	private string[] textInputType = new string[] { "ゲームパッド", "キーボード" };

	private UguiUtility mainUguiUtility;
	private GlobalWork gWork;
	private Rewired.Data.UserDataStore_MCGame userdatastore;
	private List<RwPlayerSetting> lstPlayer = new List<RwPlayerSetting>();
	private List<RwGamePadSetting> lstGamePad = new List<RwGamePadSetting>();
	private int playerLoc = 0;
	private int ControllerTypeLoc = 0;
	/// <summary>
	/// Gates the X-button shortcut in Update; PauseState sets it on Enter and Exit, and cancel and
	/// KeyboardConfigState clear it.
	/// </summary>
	private bool isGoQuality = false;
	private bool isDescription = false;
	/// <summary>
	/// Focused row of the main panel, 0 to 4: player, move type, vibration, device, keyboard
	/// config; PauseState uses it to choose which input to read.
	/// </summary>
	private int cursorLine = 0;
	private int joypadCount = 0;
	/// <summary>
	/// Looked up again on every access, so it always follows the current playerIndex.
	/// </summary>
	private Rewired.Player player { get { return ReInput.players.GetPlayer(lstPlayer[playerIndex].id); } }
	private int inputTypeIndex = 1;
	/// <summary>
	/// Only ever 0 or 1; it is flipped with XOR and used as an index into lstPlayer, textColor and
	/// the GlobalWork arrays.
	/// </summary>
	private int playerIndex = 0;
	private Color[] textColor = new Color[] { new Color(0.49f, 0.80f, 0.96f), new Color(0.96f, 0.62f, 0.76f) };
	private bool redraw = false;
	/// <summary>
	/// Starts at -1 so PauseState plays no focus-move sound on its first tick.
	/// </summary>
	private int cursorLinePrev = -1;
	private int descriptionOffset = 0;
	private GameObject panelDescriptionPC;
	/// <summary>
	/// True while the Quality scene is open; Update then ignores all input and FocusChange stops
	/// tracking focus.
	/// </summary>
	private bool isSetting = false;
	/// <summary>
	/// True while the keyboard config panel is up; it blocks the Y shortcut in Update.
	/// </summary>
	private bool isKeyChange = false;
	//初期化
	void Awake()
	{
		// Needs panelMainMenu to have at least two entries; entry 1 becomes the working panel and
		// entry 0 is hidden.
		panelMain = panelMainMenu[1];
		panelMainMenu[0].gameObject.SetActive(false);
		panelMain.SetActive(true);
		this.redraw = true;
	}

	// Use this for initialization
	void Start () {
		bool result = SingletonMonoBehaviour<InputController>.Instance != null;
		if (result)
		{//InputController自体はコンストラクタで走査するのでここで強制的に走査する必要はない。
		}
		// FindObjectOfType returns null when no such store is in the scene, and the Save call
		// below would then throw.
		this.userdatastore = (Rewired.Data.UserDataStore_MCGame)FindObjectOfType(typeof(Rewired.Data.UserDataStore_MCGame));
//↓↓個別データをインポートしたとき現在の値でユーザのほうにコピーされてしまうので、いったん、セーブしておく。
		userdatastore.Save();

		// Each player starts with GamePadLoc -1; GetJoystickData then links players to pads from
		// what Rewired already assigned.
		int[] plys = ReInput.players.GetPlayerIds(false);
		foreach (int ply in plys)
		{
			RwPlayerSetting pl = new RwPlayerSetting();
			pl.id = ply;
			pl.plyer = ReInput.players.GetPlayer(ply);
			pl.difineName = pl.plyer.name;
			pl.GamePadLoc = -1;
			this.lstPlayer.Add(pl);
		}
		GetJoystickData();
		
		// Indexes lstPlayer[0] and lstPlayer[1], so at least two Rewired players must exist. A
		// player without a pad has vibration forced off in both GlobalWork and its pad object, so
		// the menu and the pad agree.
		for (int i = 0; i < 2; i++) {
			bool noPad = lstPlayer[i].GamePadLoc < 0;
			if (noPad) {
				SingletonMonoBehaviour<GlobalWork>.Instance.isVibration[i] = false;
				SingletonMonoBehaviour<InputController>.Instance.Pad(i).IsVibration = false;
			}
		}
		this.state.ChangeState(PauseState);

		// These callbacks are how clicks and focus changes on the panel reach ButtonClick and
		// FocusChange.
		this.mainUguiUtility = this.panelMain.GetComponent<UguiUtility>();
		this.mainUguiUtility.OnButtonClick = ButtonClick;
		this.mainUguiUtility.OnFocusChange = FocusChange;
		this.mainUguiUtility.OnChancel = Chancel;

		this.gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

		// The keys are read with the current language index; these arrays feed the move-type row
		// in MainGuiDraw.
		this.textMoveType[0] = gWork.localKingText.GetLocaliseText("UI_PRN_023",(int)gWork.language);
		this.textMoveType[1] = gWork.localKingText.GetLocaliseText("UI_PRN_024",(int)gWork.language);
		this.textInputType[0] = gWork.localKingText.GetLocaliseText("UI_PRN_029",(int)gWork.language);
		this.textInputType[1] = gWork.localKingText.GetLocaliseText("UI_PRN_028",(int)gWork.language);

		this.SetKodawariText ();
		redraw = true;

		// The localizer on this label is disabled first, so it cannot overwrite the PModStrings
		// text set on the next line.
		var btn_qual = panelMain.transform.Find("RawImage2/Text_Setting");
		btn_qual.GetComponent<UITextLocalizer>().SetEnabled(false);
		btn_qual.GetComponent<Text>().text = PModStrings.GetLocalString("PMOD_022");
	}

	/// <summary>
	/// Rebuilds the pad list only when the number of accepted pads differs from Rewired's joystick
	/// count. Because lstGamePad holds only joysticks with an accepted name while joystickCount
	/// counts every joystick, any other joystick that is connected keeps the counts unequal, so the
	/// rebuild then runs on every PauseState tick.
	/// </summary>
	private void ControllerCheck()
	{
		if (lstGamePad.Count == ReInput.controllers.joystickCount)
		{

		}
		else//変更あり
		{
			int JsCnt= ReInput.controllers.joystickCount;
			if (lstGamePad.Count > JsCnt && JsCnt < 2)
			{
				bool playerChange = false;
				// Example: one joystick left and playerLoc 2 gives 1 < 2, so playerLoc goes back
				// to 0.
				if (JsCnt < playerLoc)
				{
					playerLoc = 0;
					playerChange = true;
				}

				if (JsCnt != 0 && !playerChange)
				{//1から２へ
				}
			}
			else
			{
				if (lstGamePad.Count < JsCnt && lstGamePad.Count!=0)
				{
				}
			}

			// Repairs ownership against the new device list and asks for a repaint.
			GetJoystickData();

			redraw = true;
		}
	}
	
	/// <summary>
	/// Keeps only joysticks whose name starts with one of the two accepted prefixes, then links
	/// each player to at most one of them.
	/// </summary>
	private void GetJoystickData()
	{
		lstGamePad.Clear();
		foreach (Joystick j in ReInput.controllers.Joysticks)
		{
			RwGamePadSetting gp = new RwGamePadSetting();
			if (j.name.StartsWith("XInput Gamepad") || j.name.StartsWith("Sony DualShock"))
			{
				gp.id = j.id;
				gp.dispName = j.name;
				gp.PlayerLoc = -1;

				this.lstGamePad.Add(gp);
			}
		}
		// With no accepted pads, both of the first two players lose every joystick and are marked
		// as having none.
		if (lstGamePad.Count == 0)
		{
			ReInput.players.GetPlayer(lstPlayer[0].id).controllers.ClearControllersOfType(ControllerType.Joystick);
			ReInput.players.GetPlayer(lstPlayer[1].id).controllers.ClearControllersOfType(ControllerType.Joystick);
			lstPlayer[0].GamePadLoc = -1;
			lstPlayer[1].GamePadLoc = -1;
		}

		// Maps a pad index to the player that claimed it. The earlier player in lstPlayer wins.
		// Example: if players 0 and 1 both hold pad 0, player 0 gets GamePadLoc 0, while player 1
		// has the pad removed and gets -1.
		Dictionary<int, int> registPad = new Dictionary<int, int>();
		for (int i = 0; i < lstPlayer.Count; i++)
		{
			bool assined = false;
			// Only the first listed pad a player holds is considered, because of the break after a
			// match.
			for (int j = 0; j < lstGamePad.Count; j++)
			{
				bool isContain = ReInput.players.GetPlayer(lstPlayer[i].id).controllers.ContainsController(ControllerType.Joystick, lstGamePad[j].id);
				if (isContain)
				{
					bool used = registPad.ContainsKey(j);
					if (used)
					{//現在のプレイヤーが持っているJoystick情報（GamepadLoc)が既にTrueならそのデータを削除、Falseならフラグを下ろす。
						ReInput.players.GetPlayer(lstPlayer[i].id).controllers.RemoveController(ControllerType.Joystick, lstGamePad[j].id);
						lstPlayer[i].GamePadLoc = -1;
						assined = true;
					} else
					{
						lstPlayer[i].GamePadLoc = j;
						lstGamePad[j].PlayerLoc = i;
						registPad[j] = i;
						assined = true;
					}
					break;
				}
			}
			// A player with no match has all its joysticks cleared, including any joystick that is
			// not on the accepted list.
			if (!assined)
			{
				ReInput.players.GetPlayer(lstPlayer[i].id).controllers.ClearControllersOfType(ControllerType.Joystick);
				lstPlayer[i].GamePadLoc = -1;
			}
		}

	}

	/// <summary>
	/// 更新
	/// </summary>

	void Update()
	{
	// Checks in priority order: Y (only with language 0 and no other mode active), X (only while
	// PauseState is active and no description is shown), Back, and otherwise the current state. A
	// shortcut press skips state.Execute for that frame.
	if(!isSetting)
	{
		if (!isSetting && !isKeyChange && !isDescription && gWork.language == 0 && SingletonMonoBehaviour<InputController>.Instance.Pad(0).IsDown(InputStatus.KeyMap.Y))
		{
			// Switches to windowed mode before opening the external page in the browser.
			if (!QualitySetting.Instance.IsWindowScreen)
			{
				QualitySetting.Instance.SetWindowMode();
			}
			CallChangeCameraFeileOfView();
			Application.OpenURL("https://www.game-portal.example/");
		}
		else if(this.isGoQuality && !this.isDescription && SingletonMonoBehaviour<InputController>.Instance.Pad(0).IsDown(InputStatus.KeyMap.X))
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(
							  SoundController.eChannel.SE,
							  SoundData.eClipGroup.CommonBank,
							  1,
							  false,
							  1f,
							  0f,
							  1f
							  );
			// false loads the Quality scene with QualityManager.useModOptions off; the Back branch
			// below passes true.
			StartCoroutine(IShowSetting(false));
		}
		else if (SingletonMonoBehaviour<InputController>.Instance.Pad(0).IsDown(InputStatus.KeyMap.Back))
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(
							  SoundController.eChannel.SE,
							  SoundData.eClipGroup.CommonBank,
							  1,
							  false,
							  1f,
							  0f,
							  1f
							  );
			StartCoroutine(IShowSetting(true));
		}
		else
		{
			state.Execute();
		}
	}
	}

	private void Save()
	{
		SingletonMonoBehaviour<InputController>.Instance.SaveSetting();
	}

	//キャンセル
	private void Chancel(int menuID)
	{
	}

	/// <summary>
	/// 補足　説明を更新
	/// </summary>
	private void SetKodawariText()
	{
		// Does nothing when no panels are assigned. The panels are shown only when the current
		// player's moveType is exactly 2; activeSelf is checked so SetActive is called only when
		// the state actually changes.
		if (kodawariText == null) return;

		if (SingletonMonoBehaviour<GlobalWork>.Instance.moveType[playerIndex] == 2)
		{
			for (int i = 0; i < kodawariText.Length; i++)
			{
				if (!kodawariText[i].activeSelf)
					kodawariText[i].SetActive(true);
			}
		}
		else
		{
			for (int i = 0; i < kodawariText.Length; i++)
			{
				if (kodawariText[i].activeSelf)
					kodawariText[i].SetActive(false);
			}
		}
	}
	//フォーカス遷移
	private void FocusChange(int menuID, int focusID, GameObject obj)
	{
		// Only focus changes in menu 0 are tracked, and none while the Quality scene is open.
		if (menuID == 0 && !isSetting)
		{
			this.cursorLine = focusID;
		}
	}

	/// <summary>
	/// Links up/down navigation so row 4 is part of the loop only for player 0, who is the only one
	/// that sees it. Player 0 gets 3→4 and 0↑4; player 1 gets 3→0 and 0↑3.
	/// </summary>
	private void ChangeUguiFocus()
	{
		var ti0 = mainUguiUtility.UIObjectGet("TextItem0").GetComponent<UguiFocus>();
		var ti3 = mainUguiUtility.UIObjectGet("TextItem3").GetComponent<UguiFocus>();
		var ti4 = mainUguiUtility.UIObjectGet("TextItem4").GetComponent<UguiFocus>();
		if(playerIndex == 0)
		{
			ti3.DownKeyMove = ti4;
			ti0.UpKeyMove = ti4;
		}else
		{
			ti3.DownKeyMove = ti0;
			ti0.UpKeyMove = ti3;
		}
	}
	//ボタンをクリック
	private void ButtonClick(int menuID, GameObject obj, bool longPress)
	{
		// Clears the UI selection so the clicked button does not stay selected.
		EventSystem.current.SetSelectedGameObject(null);

		if (obj.name == "Button0L" || obj.name == "Button0R")
		{
			//フォーカス変更はボタンを押した瞬間ではなくて、移動したとき。以下だといきなりフォーカス遷移してしまう。
			if (cursorLine != 0)
			{
				cursorLine = 0;
				mainUguiUtility.SetFocus(0, true);
			}
			// The player can only be switched while InputController reports at least one
			// connection.
			bool cc = SingletonMonoBehaviour<InputController>.Instance.GetConnectCount() >= 1;
			if (cc)
			{
				// XOR flips 0 to 1 and 1 to 0.
				playerIndex ^= 1;
				redraw = true;
				bool loc0Pad = playerIndex == 0 && lstPlayer[playerIndex].GamePadLoc < 0;
				if (loc0Pad)
				{
					inputTypeIndex = 1;
				}
				this.SetKodawariText();
				ChangeUguiFocus();
			}			
			// Button4R is always hidden; Button4L and the row-4 texts show only for player 0.
			if(playerIndex == 0)
			{
				mainUguiUtility.UIObjectVisible("Button4L", true);
				mainUguiUtility.UIObjectVisible("Button4R", false);
				mainUguiUtility.UIObjectVisible("TextItemExp4", true);
				mainUguiUtility.UIObjectVisible("TextItem4", true);
			}else
			{
				mainUguiUtility.UIObjectVisible("Button4L", false);
				mainUguiUtility.UIObjectVisible("Button4R", false);
				mainUguiUtility.UIObjectVisible("TextItemExp4", false);
				mainUguiUtility.UIObjectVisible("TextItem4", false);
			}
			SingletonMonoBehaviour<SoundController>.Instance.Play(
							  SoundController.eChannel.SE,
							  SoundData.eClipGroup.CommonBank,
							  1,
							  false,
							  1f,
							  0f,
							  1f
							  );
		}
		else if (obj.name == "Button1L" || obj.name == "Button1R")
		{
			//フォーカス変更はボタンを押した瞬間ではなくて、移動したとき。以下だといきなりフォーカス遷移してしまう。
			if (cursorLine != 1)
			{
				cursorLine = 1;
				mainUguiUtility.SetFocus(1, true);
			}

			if (obj.name == "Button1L")
			{
				(SingletonMonoBehaviour<GlobalWork>.Instance.moveType[playerIndex])++;
				(SingletonMonoBehaviour<GlobalWork>.Instance.moveType[playerIndex]) %= textMoveType.Length;
			}
			else
			{
				(SingletonMonoBehaviour<GlobalWork>.Instance.moveType[playerIndex]) += textMoveType.Length - 1;
				(SingletonMonoBehaviour<GlobalWork>.Instance.moveType[playerIndex]) %= textMoveType.Length;
			}
			redraw = true;
			this.SetKodawariText ();
			SingletonMonoBehaviour<SoundController>.Instance.Play(
							  SoundController.eChannel.SE,
							  SoundData.eClipGroup.CommonBank,
							  1,
							  false,
							  1f,
							  0f,
							  1f
							  );
		}
		else if (obj.name == "Button2L" || obj.name == "Button2R")
		{
			//フォーカス変更はボタンを押した瞬間ではなくて、移動したとき。以下だといきなりフォーカス遷移してしまう。
			if (cursorLine != 2)
			{
				cursorLine = 2;
				mainUguiUtility.SetFocus(2, true);
			}

			// GlobalWork and the pad object are both updated, because MainGuiDraw reads GlobalWork
			// while the pad keeps its own flag.
			gWork.isVibration[playerIndex] = gWork.isVibration[playerIndex]?false:true;
			SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).IsVibration = gWork.isVibration[playerIndex];

			redraw = true;
			SingletonMonoBehaviour<SoundController>.Instance.Play(
							  SoundController.eChannel.SE,
							  SoundData.eClipGroup.CommonBank,
							  1,
							  false,
							  1f,
							  0f,
							  1f
							  );
			if (gWork.isVibration[playerIndex])
			{
				SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).MotorStrengthL = 96;
				SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).MotorStrengthS = 96;
				SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).Vibration(0.3f);
			}
			else
			{
				SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).StopVibration();
			}
			// Lets the title menu scene update for the new vibration setting.
			CallUpdateBirdAnimator();
		}
		else if(obj.name == "Button3L"||obj.name == "Button3R")
		{
			//フォーカス変更はボタンを押した瞬間ではなくて、移動したとき。以下だといきなりフォーカス遷移してしまう。
			if (cursorLine != 3)
			{
				cursorLine = 3;
				mainUguiUtility.SetFocus(3, true);
			}

			int add_loc = 0;
			// Left steps the pad index down and Right steps it up; RewirdPadChange wraps the
			// result.
			add_loc = obj.name == "Button3L" ? -1 : 1;
			//操作デバイスの入替
			RewirdPadChange(add_loc);

			redraw = true;
			SingletonMonoBehaviour<SoundController>.Instance.Play(
							  SoundController.eChannel.SE,
							  SoundData.eClipGroup.CommonBank,
							  1,
							  false,
							  1f,
							  0f,
							  1f
							  );
		}
		else if(obj.name == "Button4L")
		{	//フォーカス変更はボタンを押した瞬間ではなくて、移動したとき。以下だといきなりフォーカス遷移してしまう。
			if (cursorLine != 4)
			{
				cursorLine = 4;
				// cursorLinePrev is set to 4 as well, so the next PauseState tick plays no
				// focus-move sound for this jump.
				cursorLinePrev = 4;
				mainUguiUtility.SetFocus(4, true);
			}
			state.ChangeState(KeyboardConfigState);
			SingletonMonoBehaviour<SoundController>.Instance.Play(
							  SoundController.eChannel.SE,
							  SoundData.eClipGroup.CommonBank,
							  1,
							  false,
							  1f,
							  0f,
							  1f
							  );

		}
	}
	//メインメニュー描画
	private void MainGuiDraw()
	{
		// Repaints every row for the current playerIndex from GlobalWork and the pad lists, in
		// that player's color.
		this.mainUguiUtility.SetText("TextItemExp0", this.playerIndex != 0 ? gWork.localKingText.GetLocaliseText("UI_PRN_019",(int)gWork.language) : gWork.localKingText.GetLocaliseText("UI_PRN_018",(int)gWork.language));
		this.mainUguiUtility.SetTextColor("TextItemExp0", textColor[playerIndex]);
		this.mainUguiUtility.SetText("TextItemExp1", textMoveType[SingletonMonoBehaviour<GlobalWork>.Instance.moveType[playerIndex]]);
		this.mainUguiUtility.SetTextColor("TextItemExp1", textColor[playerIndex]);
		this.mainUguiUtility.SetText("TextItemExp2", !SingletonMonoBehaviour<GlobalWork>.Instance.isVibration[playerIndex] ? gWork.localKingText.GetLocaliseText("UI_PRN_032",(int)gWork.language): gWork.localKingText.GetLocaliseText("UI_PRN_031",(int)gWork.language));
		this.mainUguiUtility.SetTextColor("TextItemExp2", textColor[playerIndex]);
		// The vibration arrows show only while the current player's pad has a connection.
		bool cc = SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).ConnectCount >= 1;
		if (cc)
		{
			mainUguiUtility.UIObjectVisible("Button2L", true);
			mainUguiUtility.UIObjectVisible("Button2R", true);
		}
		else
		{
			mainUguiUtility.UIObjectVisible("Button2L", false);
			mainUguiUtility.UIObjectVisible("Button2R", false);
		}
		// The device arrows are hidden when there is no accepted pad to cycle through.
		if(lstGamePad.Count < 1)
		{
			mainUguiUtility.UIObjectVisible("Button3L", false);
			mainUguiUtility.UIObjectVisible("Button3R", false);
		}else
		{
			mainUguiUtility.UIObjectVisible("Button3L", true);
			mainUguiUtility.UIObjectVisible("Button3R", true);
		}



		// -1 shows the no-pad label; otherwise the label comes from the name prefix of the owned
		// pad. Both prefixes are the ones GetJoystickData accepts, so one of the three branches
		// always applies.
		if (lstPlayer[playerIndex].GamePadLoc < 0)
		{
			this.mainUguiUtility.SetText("TextItemExp3", gWork.localKingText.GetLocaliseText("UI_SYS_228", (int)gWork.language));
			this.mainUguiUtility.SetTextColor("TextItemExp3", textColor[playerIndex]);
		}
		else if (lstGamePad[lstPlayer[playerIndex].GamePadLoc].dispName.StartsWith("XInput Gamepad"))
		{
			this.mainUguiUtility.SetText("TextItemExp3", gWork.localKingText.GetLocaliseText("UI_SYS_150",(int)gWork.language));
			this.mainUguiUtility.SetTextColor("TextItemExp3", textColor[playerIndex]);
		}
		else if (lstGamePad[lstPlayer[playerIndex].GamePadLoc].dispName.StartsWith("Sony DualShock"))
		{
			this.mainUguiUtility.SetText("TextItemExp3", gWork.localKingText.GetLocaliseText("UI_SYS_175",(int)gWork.language));
			this.mainUguiUtility.SetTextColor("TextItemExp3", textColor[playerIndex]);
		}
		
		
		
		this.mainUguiUtility.SetText("TextItem3", gWork.localKingText.GetLocaliseText("UI_PRN_029",(int)gWork.language));
		this.mainUguiUtility.SetText("TextItemExp4", gWork.localKingText.GetLocaliseText("UI_PRN_033",(int)gWork.language));
		this.mainUguiUtility.SetTextColor("TextItemExp4", textColor[playerIndex]);
		this.mainUguiUtility.SetText("TextItem4", gWork.localKingText.GetLocaliseText("UI_PRN_028",(int)gWork.language));
	}
	/// <summary>
	/// ポーズメニューで変更された操作イツモ/カンタンの設定値をタイトルメニューに反映させます。
	/// </summary>
	void CallEnableMainMenu()
	{
		// Looks through every loaded scene for "UI_MainMenu", calls the character on the first
		// root object with a matching name, and returns; nothing happens if neither is found.
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			Scene scene = SceneManager.GetSceneAt(i);
			if (scene.name == "UI_MainMenu")
			{
				List<GameObject> rootList = new List<GameObject>();
				scene.GetRootGameObjects(rootList);
				foreach (GameObject go in rootList)
				{
					if (go != null && go.name == "GO_oujiStarCharacter")
					{	//EnableMaimMenu helper method
						go.GetComponentInChildren<OujiStarCharacter>().EnableMainMenu();
						return;
					}
				}
			}
		}
	}
	/// <summary>
	/// ポーズメニューで変更されたバイブレーション設定の値を元に、タイトルメニューのアニメーション等を更新します。
	/// </summary>
	void CallUpdateBirdAnimator()
	{
		// Same scene search as CallEnableMainMenu, used after any vibration change.
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			Scene scene = SceneManager.GetSceneAt(i);
			if (scene.name == "UI_MainMenu")
			{
				List<GameObject> rootList = new List<GameObject>();
				scene.GetRootGameObjects(rootList);
				foreach (GameObject go in rootList)
				{
					if (go != null && go.name == "GO_oujiStarCharacter")
					{	//UpdateBirdAnimator helper method
						go.GetComponentInChildren<OujiStarCharacter>().UpdateBirdAnimator();
						return;
					}
				}
			}
		}
	}
	/// <summary>
	/// ポーズメニューで変更されたFOVの設定値を元に、タイトルメニューの演出を更新します。
	/// </summary>
	void CallChangeCameraFeileOfView()
	{
		// Same scene search, for the root object "GO_starsMover"; it is also handed to
		// QualityManager as its field-of-view callback.
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			Scene scene = SceneManager.GetSceneAt(i);
			if (scene.name == "UI_MainMenu")
			{
				List<GameObject> rootList = new List<GameObject>();
				scene.GetRootGameObjects(rootList);
				foreach (GameObject go in rootList)
				{
					if (go != null && go.name == "GO_starsMover")
					{	//SetCameraFieldOfView helper method
						go.GetComponentInChildren<StartsMover>().SetCameraFieldOfView();
						return;
					}
				}
			}
		}
	}
	//ポーズメニュー
	private void PauseState(MiniStateMachine.StateProcess process)
	{
		// Exit hides the panel and returns without doing the per-frame work. Enter shows the panel
		// and then falls through, so the per-frame work also runs in that same call.
		switch (process)
		{
			//退場時
			case MiniStateMachine.StateProcess.Exit:
				panelMain.SetActive(false);
				isGoQuality = true;
				return;
			//入場時
			case MiniStateMachine.StateProcess.Enter:
				panelMain.SetActive(true);
				isGoQuality = true;
				redraw = true;
				break;
		}
		// A pad with no connection cannot vibrate, so its flag is cleared; only player 0's change
		// is passed on to the title menu.
		for (int i = 0; i < 2; i++)
		{
			bool notUsePad = SingletonMonoBehaviour<InputController>.Instance.Pad(i).ConnectCount == 0 && gWork.isVibration[i];
			if (notUsePad)
			{
				gWork.isVibration[i] = false;
				SingletonMonoBehaviour<InputController>.Instance.Pad(i).IsVibration = false;
				bool mainPlayer = i == 0;
				if (mainPlayer)
				{
					CallUpdateBirdAnimator();
				}
			}
		}
		//チャンセルが押されたかどうか
		bool deter = SingletonMonoBehaviour<InputController>.Instance.IsChancelDown(0,true);
		if (deter)
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(
							  SoundController.eChannel.SE,
							  SoundData.eClipGroup.CommonBank,
							  0,
							  false,
							  1f,
							  0f,
							  1f
							  );
			SingletonMonoBehaviour<InputController>.Instance.SaveSetting();
			isGoQuality = false;
			CallEnableMainMenu();
			SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName("Option"));
		}
		else //OKおよびチャンセル以外が押されたら
		{
			//フォーカス移動の音声再生
			if (this.cursorLinePrev >= 0 && this.cursorLinePrev != this.cursorLine)
			{
				SingletonMonoBehaviour<SoundController>.Instance.Play(
								  SoundController.eChannel.SE,
								  SoundData.eClipGroup.CommonBank,
								  2,
								  false,
								  1f,
								  0f,
								  1f
								  );
			}
			this.cursorLinePrev = this.cursorLine;
			
			switch (cursorLine)
			{
				// Either direction flips the player and relinks navigation so row 4 is shown or
				// skipped.
				case 0:
					var rt = SingletonMonoBehaviour<InputController>.Instance.Pad(0).IsDown(InputStatus.KeyMap.Left) ||
					SingletonMonoBehaviour<InputController>.Instance.Pad(0).IsDown(InputStatus.KeyMap.Right);
					if (rt)
					{

						playerIndex ^= 1;

						redraw = true;

						if (playerIndex == 0)
						{
							mainUguiUtility.UIObjectVisible("Button4L", true);
							mainUguiUtility.UIObjectVisible("Button4R", false);
							mainUguiUtility.UIObjectVisible("TextItemExp4", true);
							mainUguiUtility.UIObjectVisible("TextItem4", true);
						}
						else
						{
							mainUguiUtility.UIObjectVisible("Button4L", false);
							mainUguiUtility.UIObjectVisible("Button4R", false);
							mainUguiUtility.UIObjectVisible("TextItemExp4", false);
							mainUguiUtility.UIObjectVisible("TextItem4", false);
						}
						ChangeUguiFocus();
						SingletonMonoBehaviour<SoundController>.Instance.Play(
										  SoundController.eChannel.SE,
										  SoundData.eClipGroup.CommonBank,
										  1,
										  false,
										  1f,
										  0f,
										  1f
										  );
					}
					break;
				case 1:
					{
						// Left and Right are both checked in the same tick. With two move types,
						// pressing both adds 1 twice and leaves the value where it was.
						var rt1 = SingletonMonoBehaviour<InputController>.Instance.Pad(0).IsDown(InputStatus.KeyMap.Left);
						if (rt1)
						{
							SingletonMonoBehaviour<GlobalWork>.Instance.moveType[playerIndex]++;
							SingletonMonoBehaviour<GlobalWork>.Instance.moveType[playerIndex] %= textMoveType.Length;
							redraw = true;
							this.SetKodawariText ();
							SingletonMonoBehaviour<SoundController>.Instance.Play(
											  SoundController.eChannel.SE,
											  SoundData.eClipGroup.CommonBank,
											  1,
											  false,
											  1f,
											  0f,
											  1f
											  );
						}
						var rt2 = SingletonMonoBehaviour<InputController>.Instance.Pad(0).IsDown(InputStatus.KeyMap.Right);
						if (rt2)
						{
							SingletonMonoBehaviour<GlobalWork>.Instance.moveType[playerIndex] += textMoveType.Length - 1;
							SingletonMonoBehaviour<GlobalWork>.Instance.moveType[playerIndex] %= textMoveType.Length;
							redraw = true;
							this.SetKodawariText ();
							SingletonMonoBehaviour<SoundController>.Instance.Play(
											  SoundController.eChannel.SE,
											  SoundData.eClipGroup.CommonBank,
											  1,
											  false,
											  1f,
											  0f,
											  1f
											  );
						}
						break;
					}
				case 2:
					{
						// Vibration can be toggled only when the current player's pad has a
						// connection.
						var rt3 = (SingletonMonoBehaviour<InputController>.Instance.Pad(0).IsDown(InputStatus.KeyMap.Left) ||
						SingletonMonoBehaviour<InputController>.Instance.Pad(0).IsDown(InputStatus.KeyMap.Right)) &&
						SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).ConnectCount > 0;
						if (rt3)
						{
							gWork.isVibration[playerIndex] = gWork.isVibration[playerIndex]?false:true;
							SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).IsVibration = gWork.isVibration[playerIndex];

							if (gWork.isVibration[playerIndex])
							{
								SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).MotorStrengthL = 96;
								SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).MotorStrengthS = 96;
								SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).Vibration(0.3f);
							}
							else
							{
								SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).StopVibration();
							}
							redraw = true;
							SingletonMonoBehaviour<SoundController>.Instance.Play(
											  SoundController.eChannel.SE,
											  SoundData.eClipGroup.CommonBank,
											  1,
											  false,
											  1f,
											  0f,
											  1f
											  );
							CallUpdateBirdAnimator();
						}
						break;
					}		
				case 3:
					var rt4 = SingletonMonoBehaviour<InputController>.Instance.Pad(0).IsDown(InputStatus.KeyMap.Left) ||
					SingletonMonoBehaviour<InputController>.Instance.Pad(0).IsDown(InputStatus.KeyMap.Right);
					if (rt4)
					{
						redraw = true;
						int add_loc = 0;
						// If both directions are pressed, Left wins.
						if (SingletonMonoBehaviour<InputController>.Instance.Pad(0).IsDown(InputStatus.KeyMap.Left))
						{
							add_loc = -1;
						}
						else if (SingletonMonoBehaviour<InputController>.Instance.Pad(0).IsDown(InputStatus.KeyMap.Right))
						{
							add_loc = 1;
						}

						RewirdPadChange(add_loc);
						SingletonMonoBehaviour<SoundController>.Instance.Play(
							SoundController.eChannel.SE,
							SoundData.eClipGroup.CommonBank,
							1,
							false,
							1f,
							0f,
							1f
						);
					}
					break;
				case 4:
					// The select button on row 4 opens the keyboard config panel.
					bool select = SingletonMonoBehaviour<InputController>.Instance.IsSelectDown(0, false);
					if (select)
					{
						state.ChangeState(KeyboardConfigState);
						SingletonMonoBehaviour<SoundController>.Instance.Play(
										  SoundController.eChannel.SE,
										  SoundData.eClipGroup.CommonBank,
										  1,
										  false,
										  1f,
										  0f,
										  1f
										  );
					}
					break;
			}
			// Checks for device changes every tick, then repaints at most once, after all edits
			// are made.
			ControllerCheck();
			if (redraw)
			{
				MainGuiDraw();
				redraw = false;
			}

		}
	}
	/// <summary>
	/// Moves the current player's pad index by loc_add through -1..Count-1, wrapping, where -1
	/// means no pad. With Count 2: 1+1=2 wraps to -1, and -1-1=-2 wraps to 1.
	/// </summary>
	private void RewirdPadChange(int loc_add)
	{
		// All vibration is stopped before pads change owners.
		SingletonMonoBehaviour<InputController>.Instance.VibrationStopAll();//2台あったら、両方ともバイブレーションを止める。
		SingletonMonoBehaviour<InputController>.Instance.Pad(0).Refresh();//バイブレーション情報を取りなおす
		SingletonMonoBehaviour<InputController>.Instance.Pad(1).Refresh();//バイブレーション情報を取りなおす

		int prev_loc = lstPlayer[playerIndex].GamePadLoc;
		int loc = prev_loc;
		loc += loc_add;
		if (loc >= lstGamePad.Count)
		{
			loc = -1;
		}else if(loc < -1)
		{
			loc = lstGamePad.Count - 1;
		}

		lstPlayer[playerIndex].GamePadLoc = loc;
		
		if (loc != -1)
		{
			// The player's joysticks are replaced with the chosen pad.
			player.controllers.ClearControllersOfType(ControllerType.Joystick);
			player.controllers.AddController(ControllerType.Joystick, lstGamePad[loc].id, true);
			lstGamePad[loc].PlayerLoc = playerIndex;
			//すでに他方のプレイヤーにアサインされているジョイスティックを切り替え
			int anothor_player = -1;
			for (int i = 0; i < lstPlayer.Count; i++)
			{
				if(i != playerIndex && lstPlayer[i].GamePadLoc == loc)
				{//自分以外でかつコントローラー番号一致なら
					anothor_player = i;
					break;
				}
			}
			if (anothor_player < 0)
			{
				return;
			}
			// Swap: the other player gets the pad the current player gave up.
			if (prev_loc != -1)
			{
				ReInput.players.GetPlayer(lstPlayer[anothor_player].id).controllers.ClearControllersOfType(ControllerType.Joystick);
				ReInput.players.GetPlayer(lstPlayer[anothor_player].id).controllers.AddController(ControllerType.Joystick, lstGamePad[prev_loc].id, true);
				lstGamePad[prev_loc].PlayerLoc = anothor_player;
			}
			else
			{//前回が「センサー」だった場合
				//コントローラに持ち越し。
				int i;
				for (i = 0; i < lstGamePad.Count; i++)
				{
					if (lstGamePad[i].PlayerLoc == -1)
					{
						ReInput.players.GetPlayer(lstPlayer[anothor_player].id).controllers.ClearControllersOfType(ControllerType.Joystick);
						ReInput.players.GetPlayer(lstPlayer[anothor_player].id).controllers.AddController(ControllerType.Joystick, lstGamePad[i].id, true);
						lstGamePad[i].PlayerLoc = anothor_player;
						prev_loc = i;
						break;
					}
				}//どこのプレイヤーにも属していないデバイスが無かった場合
				// i equals Count only when the loop found no free pad; prev_loc then stays -1.
				if (i == lstGamePad.Count)
				{//デバイスを持ち越す。
					ReInput.players.GetPlayer(lstPlayer[anothor_player].id).controllers.RemoveController(ControllerType.Joystick,lstGamePad[lstPlayer[anothor_player].GamePadLoc].id);//Indexい注意
					lstGamePad[lstPlayer[anothor_player].GamePadLoc].PlayerLoc = -1;
					gWork.isVibration[playerIndex] = false;
					SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).IsVibration = gWork.isVibration[playerIndex];
					CallUpdateBirdAnimator();
				}
			}

			// The other player's index becomes the pad it was given, or -1 when none was found.
			lstPlayer[anothor_player].GamePadLoc = prev_loc;
		}
		else if (prev_loc != -1)
		{
			player.controllers.RemoveController(ControllerType.Joystick,lstGamePad[prev_loc].id);
			lstGamePad[prev_loc].PlayerLoc = -1;
			gWork.isVibration[playerIndex] = false;
			SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).IsVibration = gWork.isVibration[playerIndex];
			CallUpdateBirdAnimator();
		}
	}

	/// <summary>
	/// On Enter, shows the guide panel for the current player and that player's moveType, so
	/// moveType must be a valid index into both arrays. On other ticks it waits for cancel and then
	/// returns to PauseState.
	/// </summary>
	private void DescriptionState(MiniStateMachine.StateProcess process)
	{
		switch (process)
		{
			//退場時
			case MiniStateMachine.StateProcess.Exit:
				break;
			//入場時
			case MiniStateMachine.StateProcess.Enter:
				if (playerIndex == 0)
				{
					panelDescriptionPC = panelDescription[SingletonMonoBehaviour<GlobalWork>.Instance.moveType[playerIndex]];
				}
				else
				{
					panelDescriptionPC = panelDescription2P[SingletonMonoBehaviour<GlobalWork>.Instance.moveType[playerIndex]];
				}
				panelDescriptionPC.SetActive(true);
				break;
			default:
				bool txet = SingletonMonoBehaviour<InputController>.Instance.IsChancel(0,true);
				if (txet)
				{
					//ガイド画面から抜ける
					isDescription = false;
					panelDescriptionPC.SetActive(false);
					state.ChangeState(PauseState);
					SingletonMonoBehaviour<SoundController>.Instance.Play(
									  SoundController.eChannel.SE,
									  SoundData.eClipGroup.CommonBank,
									  0,
									  false,
									  1f,
									  0f,
									  1f
									  );
				}
				break;
		}
	}

	/// <summary>
	/// Blocks input and panel raycasts, loads Quality additively, hides the main canvas, and waits
	/// until the scene is loaded. It then makes the scene active, gives its "Manager"
	/// QualityManager the field-of-view callback, and waits until the scene is unloaded before
	/// restoring everything.
	/// </summary>
	private IEnumerator IShowSetting(bool useModOptions)
	{
		QualityManager.useModOptions = useModOptions;
		isSetting = true;
		mainUguiUtility.BlocksRaycast = false;
		AsyncOperation ao = SceneManager.LoadSceneAsync("Quality", LoadSceneMode.Additive);
		yield return ao;

		mainCanvas.enabled = false;

		yield return null;
		Scene scene = SceneManager.GetSceneByName("Quality");
		// If the scene cannot be found, the coroutine stops here; only isSetting is reset.
		if (!scene.IsValid()) { isSetting = false; yield break; }

		while (!scene.isLoaded)
		{
			yield return null;
			if (!scene.IsValid()) { isSetting = false; yield break; }
		}
		SceneManager.SetActiveScene(scene);
		GameObject managerObject = System.Array.Find<GameObject>(scene.GetRootGameObjects(), go => go.name.Equals("Manager"));
		if (managerObject != null)
		{
			QualityManager qm = managerObject.GetComponent<QualityManager>();
			if (qm != null)
			{
				qm.funcCameraFieldOfView = this.CallChangeCameraFeileOfView;
			}
			qm = null;
		}
		// Waits until the Quality scene no longer exists, which happens once it has been unloaded.
		while (scene.IsValid())
		{
			yield return null;
		}

		mainCanvas.enabled = true;

		// One more frame passes before input is accepted again and the panel is repainted.
		yield return null;
		isSetting = false;
		redraw = true;
		mainUguiUtility.BlocksRaycast = true;
	}

	/// <summary>
	/// On Enter, shows the panel and disables the Y and X shortcuts. On every call it checks
	/// whether the panel has been deactivated and, if so, returns to PauseState.
	/// </summary>
	private void KeyboardConfigState(MiniStateMachine.StateProcess process)
	{
		if (process == MiniStateMachine.StateProcess.Enter)
		{
			isKeyChange = true;
			isGoQuality = false;
			panelKeyboardConfig.SetActive(true);


		}
		//参照を保持している都合で、SetActive(false)だと、Awakeが発動しメインに戻ってこれないため

		if (!panelKeyboardConfig.activeSelf)
		{
			state.ChangeState(PauseState);
			isKeyChange = false;
		}
	}

	/// <summary>
	/// Always returns false.
	/// </summary>
	bool CheckJoypad()
	{
		bool rt = false;
		return rt;
	}


}
