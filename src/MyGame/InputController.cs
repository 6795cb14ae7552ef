/*
 * Manages keyboard, gamepad, touch and mouse input for the game as a single persistent component.
 * Awake builds the pads and the Rewired manager, reads the Windows keyboard layout and loads saved
 * bindings. Update then ticks each pad every frame, counts connected pads and reports changes
 * through a callback. Keyboard bindings are stored in QWERTY terms and translated to the active
 * layout whenever they are polled, named or drawn as icons. Bindings and Rewired data are saved
 * together as AES-encrypted JSON and read back the same way.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Rewired;
using Rewired.Data;
using Steamworks;

namespace MyGame
{
	/// <summary>
	/// 入力管理(キーボード・パッド)
	/// </summary>
	[DefaultExecutionOrder(-1)]
	public class InputController : SingletonMonoBehaviour<InputController> {
		/// <summary>
		/// 入力フィルターのモード
		/// </summary>
		public static readonly int MODE_FILLTER_HANDHELD = 0x01;
		public static readonly int MODE_FILLTER_FULL = 0x02;
		public static readonly int MODE_FILLTER_HALF = 0x04;
		public KeyImage keyImage;

		//フラグ
		private bool enableFlag = true;
		private static bool isRewiredInit = false;
		
		// キーマップ
		private static readonly int CONTROLLER_MAX = 4;
		/// <summary>
		/// Bindings are indexed by (int)InputStatus.KeyMap and stored as QWERTY keys; reads pass
		/// them through ChangeKeyCode_KeyboardType. With 30 entries, every slot fits one bit of the
		/// uint mask built by GetKeyboardInput.
		/// </summary>
		private KeyCode[] KeyMapKeybord = {
			KeyCode.Return, // 0
			KeyCode.Escape,	// 1
			KeyCode.X, 		// 2
			KeyCode.Y, 		// 3
			KeyCode.Q, 		// 4
			KeyCode.E, 		// 5
			KeyCode.V,		// 6
			KeyCode.Tab,	// 7
			KeyCode.LeftShift,	// 8
			KeyCode.LeftControl,	// 9
			KeyCode.Z,		// 10
			KeyCode.C,		// 11
			KeyCode.None,	// 12
			KeyCode.None,	// 13
			KeyCode.None,	// 14
			KeyCode.None,	// 15
			KeyCode.None,	// 16
			KeyCode.LeftArrow,		// 17	
			KeyCode.RightArrow,		// 18
			KeyCode.UpArrow,		// 19
			KeyCode.DownArrow,		// 20
			KeyCode.A,		// 21
			KeyCode.D,		// 22
			KeyCode.W,		// 23
			KeyCode.S,		// 24
			KeyCode.J,		// 25
			KeyCode.L,		// 26
			KeyCode.I,		// 27
			KeyCode.K,		// 28
			KeyCode.Keypad5		// 29
		};

		public enum eKeyboradInputType {
			Default,
			Game,
		}

		/// <summary>
		/// Display labels used by GetKeyCodeString in place of the enum name; the left and right
		/// variants of a modifier share one label.
		/// </summary>
		private Dictionary<KeyCode, string> replacingKeyName = new Dictionary<KeyCode, string> {
			{ KeyCode.Return, "Enter" },
			{ KeyCode.KeypadEnter, "Enter" },
			{ KeyCode.LeftShift, "Shift" },
			{ KeyCode.RightShift, "Shift" },
			{ KeyCode.LeftControl, "Ctrl" },
			{ KeyCode.RightControl, "Ctrl" },
			{ KeyCode.Escape, "Esc" },
			
			{ KeyCode.LeftArrow, "←" },
			{ KeyCode.RightArrow, "→" },
			{ KeyCode.UpArrow, "↑" },
			{ KeyCode.DownArrow, "↓" },

			{ KeyCode.Alpha0, "0" },
			{ KeyCode.Alpha1, "1" },
			{ KeyCode.Alpha2, "2" },
			{ KeyCode.Alpha3, "3" },
			{ KeyCode.Alpha4, "4" },
			{ KeyCode.Alpha5, "5" },
			{ KeyCode.Alpha6, "6" },
			{ KeyCode.Alpha7, "7" },
			{ KeyCode.Alpha8, "8" },
			{ KeyCode.Alpha9, "9" },

			{ KeyCode.Backspace, "BS" },
		};

		public enum eKeyboardLayout
		{
			QWERTY,			//アメリカ、イギリス
			QWERTZ,			//ドイツ
			AZERTY,			//フランス
		}

		private KeyCode[][] chgKeyType = new KeyCode[][]{
		new KeyCode[] {
			KeyCode.Q,
			KeyCode.W,
			KeyCode.Y,
			KeyCode.A,
			KeyCode.Z,
			KeyCode.M,
		},
		new KeyCode[] {
			KeyCode.Q,
			KeyCode.W,
			KeyCode.Z,
			KeyCode.A,
			KeyCode.Y,
			KeyCode.M,
		},
		new KeyCode[] {
			KeyCode.A,
			KeyCode.Z,
			KeyCode.Y,
			KeyCode.Q,
			KeyCode.W,
			KeyCode.Comma,
		},
		};

		/// <summary>
		/// Each array is indexed by (int)eKeyboardLayout (QWERTY 0, QWERTZ 1, AZERTY 2) and gives
		/// the key at that physical position. For example, a stored Z reads as Y on QWERTZ and as W
		/// on AZERTY. Keys not listed here pass through unchanged.
		/// </summary>
		private Dictionary<KeyCode, KeyCode[]> dicChangeKeyType = new Dictionary<KeyCode, KeyCode[]> {
			{ KeyCode.Q, new KeyCode[] { KeyCode.Q, KeyCode.Q, KeyCode.A }},
			{ KeyCode.W, new KeyCode[] { KeyCode.W, KeyCode.W, KeyCode.Z }},
			{ KeyCode.Y, new KeyCode[] { KeyCode.Y, KeyCode.Z, KeyCode.Y }},
			{ KeyCode.A, new KeyCode[] { KeyCode.A, KeyCode.A, KeyCode.Q }},
			{ KeyCode.Z, new KeyCode[] { KeyCode.Z, KeyCode.Y, KeyCode.W }},
			{ KeyCode.M, new KeyCode[] { KeyCode.M, KeyCode.M, KeyCode.Comma }},
		};

		/// <summary>
		/// Keys that CheckKeyCode refuses for rebinding. Only key presence is checked, so the bool
		/// values are never read.
		/// </summary>
		private Dictionary<KeyCode, bool> dicLockKey = new Dictionary<KeyCode, bool> {
			{ KeyCode.SysReq,	true },
			{ KeyCode.ScrollLock, true },
			{ KeyCode.Pause, true },
			{ KeyCode.Numlock, true },
			{ KeyCode.BackQuote, true },
			{ KeyCode.LeftArrow, true },
			{ KeyCode.RightArrow, true },
			{ KeyCode.UpArrow, true },
			{ KeyCode.DownArrow, true },
			{ KeyCode.LeftCommand, true },
			{ KeyCode.RightCommand, true },
			{ KeyCode.CapsLock, true },
			{ KeyCode.Semicolon, true },
			{ KeyCode.At, true },
			{ KeyCode.LeftWindows, true },
			{ KeyCode.RightWindows, true },
			{ KeyCode.Backslash, true },
			{ KeyCode.Menu, true },
			{ KeyCode.Equals, true },
			{ KeyCode.Minus, true },
			{ KeyCode.Quote, true },
			{ KeyCode.Y, true },
			{ KeyCode.X, true },
			{ KeyCode.V, true },
			{ KeyCode.Tab, true },
			{ KeyCode.Keypad8, true },
			{ KeyCode.Keypad6, true },
			{ KeyCode.Keypad4, true },
			{ KeyCode.Keypad2, true },
			{ KeyCode.KeypadEnter, true },
		};
		/// <summary>
		/// Snapshot of the built-in map taken by KeyboardInitialize before any saved bindings are
		/// loaded. It is the source for the Default input type and for restoring after a failed
		/// load.
		/// </summary>
		private KeyCode[] KeyMapKeybordDefault;
		private eKeyboradInputType keyboradInputType;
		private eKeyboardLayout keyboardLayout;

		private UserDataStore_MCGame userdatastore;
		private InputPadBase[] gamePad = new InputPadBase[CONTROLLER_MAX];
		private InputTouch[] touchPad = new InputTouch[CONTROLLER_MAX];
		private UnityAction<int, int> changeController;
		private Sprite[][] spritePad = new Sprite[4][];
		private int connectedMinCount = 1;
		private int connectedMaxCount = 1;
		private bool isSharePermission;
		private int connectCount;
		private bool isSteamInit;
		private ControllerActionSetHandle_t[] m_ActionSets;
		private ControllerAnalogActionHandle_t[] m_InGameControlsAnalogActions;
		private ControllerDigitalActionHandle_t[] m_InGameControlsDigitalActions;
		private ControllerDigitalActionHandle_t[] m_MenuControlsDigitalActions;
		private string[] m_ActionSetNames;
		private string[] m_InGameControlsAnalogActionNames;
		private string[] m_InGameControlsDigitalActionNames;
		private string[] m_MenuControlsDigitalActionNames;
		private int m_nInGameControlsDigitalActions;
		private ControllerHandle_t[] m_ControllerHandles;
		private int m_nControllers;
		private DefineEnum.LANGUAGE language = DefineEnum.LANGUAGE.ENGLISH;

		public bool Enable {
			get {
				bool flag = enableFlag;
				return flag;
			}
			set {
				enableFlag = value;
			}
		}

		public eKeyboradInputType KeyboradInputType {
			set {
				keyboradInputType = value;
			}
		}

		public UnityAction<int, int> ChangeControllerAction {
			set {
				changeController = value;
			}
		}

		public int ConnectedMinCount {
			get {
				int count = connectedMinCount;
				return count;
			}
			set {
				// Clamped to 1..CONTROLLER_MAX, so setting 0 stores 1 and setting 7 stores 4.
				connectedMinCount = Mathf.Clamp(value, 1, CONTROLLER_MAX);
			}
		}

		public bool IsSharePermission {
			get {
				return isSharePermission;
			}
		}

		public DefineEnum.LANGUAGE Language {
			get {
				DefineEnum.LANGUAGE lang = language;
				return lang;
			}
			set {
				language = value;
			}
		}

		public eKeyboardLayout KeyboardLayout {
			get {
				return keyboardLayout;
			}
		}

		/// <summary>
		/// キーボードの初期化
		/// </summary>
		public void KeyboardInitialize() {
			// Copies the array element by element so later rebinding of KeyMapKeybord leaves the
			// snapshot intact. This must run before LoadSetting overwrites KeyMapKeybord.
			KeyMapKeybordDefault = new KeyCode[KeyMapKeybord.Length];
			for( int i = 0; i < KeyMapKeybord.Length; i++ ) {
				KeyMapKeybordDefault[i] = KeyMapKeybord[i];
			}
		}

		/// <summary>
		/// キーボードのデフォルト設定
		/// </summary>
		public void DefaultKeyboardMap() {
			for( int i = 0; i < KeyMapKeybord.Length; i++ ) {
				// Needs KeyboardInitialize to have run first, or KeyMapKeybordDefault is still
				// null.
				KeyMapKeybord[i] = KeyMapKeybordDefault[i];
			}
		}

		/// <summary>
		/// 使用可能なキーかどうか判定
		/// 不可のキーを押した場合はfalse
		/// </summary>
		/// <param name="keyCode">判定するキー</param>
		/// <returns></returns>
		public bool CheckKeyCode(KeyCode keyCode) {
			// Enter and Escape are rejected outright, even though they are not in dicLockKey.
			if( keyCode == KeyCode.Return || keyCode == KeyCode.Escape ) {
				return false;
			}
			if( dicLockKey.ContainsKey(keyCode) ) {
				return false;
			}

			// These range checks rely on the KeyCode enum values being contiguous for F1..F12, all
			// joystick buttons and Mouse0..Mouse6.
			if( (int)KeyCode.F1 <= (int)keyCode && (int)keyCode <= (int)KeyCode.F12 ) {
				return false;
			}
			if( (int)KeyCode.JoystickButton0 <= (int)keyCode && (int)keyCode <= (int)KeyCode.Joystick8Button19 ) {
				return false;
			}
			if( (int)KeyCode.Mouse0 <= (int)keyCode && (int)keyCode <= (int)KeyCode.Mouse6 ) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// キーの重複チェック
		/// </summary>
		/// <param name="index">更新MAPのインデックス</param>
		/// <param name="keyCode">更新キー</param>
		/// 重複なしの場合は -1 を返す
		/// <returns>重複するインデックス</returns>
		public int CheckKeyboardMap(int index,KeyCode keyCode) {
			// Compares the layout-translated binding with keyCode, so keyCode must be the physical
			// key as pressed. The current slot is skipped, so rebinding a slot to its own key
			// reports -1, and only the first clash is returned.
			for(int i = 0;i < KeyMapKeybord.Length;i++) {
				if( ChangeKeyCode_KeyboardType(KeyMapKeybord[i]) == keyCode && i != index ) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// キーの設定
		/// </summary>
		/// <param name="index">更新MAPのインデックス</param>
		/// <param name="keyCode">更新キー</param>
		public void SetKeyboardMap(int index, KeyCode keyCode) {
			// If another slot already produces keyCode, the two slots swap bindings, which keeps
			// every key used at most once.
			for(int i = 0;i < KeyMapKeybord.Length;i++) {
				KeyCode key = ChangeKeyCode_KeyboardType(KeyMapKeybord[i]);
				if( key == keyCode && i != index ) {
					KeyCode temp = KeyMapKeybord[i];
					KeyMapKeybord[i] = KeyMapKeybord[index];
					KeyMapKeybord[index] = temp;
					return;
				}
			}

			// 配置判定がない場合はキーを入れ替える。
			foreach (KeyValuePair<KeyCode, KeyCode[]> pair in dicChangeKeyType) {
				KeyCode[] keyChg = pair.Value;
				// Converts a pressed key back to its QWERTY form before storing it. For example,
				// on AZERTY pressing A matches the Q entry {Q,Q,A} at index 2, so Q is stored, and
				// ChangeKeyCode_KeyboardType later turns it back into A.
				if( keyChg[(int)keyboardLayout] == keyCode ) {
					KeyMapKeybord[index] = keyChg[0];
					return;
				}
			}

			// キーの設定
			KeyMapKeybord[index] = keyCode;
		}

		/// <summary>
		/// キーボードのマッピングを取得
		/// (ボタン番号指定)
		/// </summary>
		/// <param name="index">ボタン番号</param>
		/// <returns>ボタン番号に設定されたキーコード</returns>
		public KeyCode GetKeyboardMap(int index) {
			// No bounds check; an index outside 0..29 throws.
			KeyCode keyode = KeyMapKeybord[index];
			return keyode;
		}

		/// <summary>
		/// キーボードのマッピングを取得
		/// (KeyMap対応版)
		/// </summary>
		/// <param name="index">ボタン番号</param>
		/// <returns>ボタン番号に設定されたキーコード</returns>
		public KeyCode GetKeyboardMap(InputStatus.KeyMap index) {
			KeyCode keyode = KeyMapKeybord[(int)index];
			return keyode;
		}

		//キーコードの文字列
		public string GetKeyCodeString(InputStatus.KeyMap index) {
			KeyCode[] KeyMapKeybords = null;
			// Default mode always reads the built-in snapshot and ignores any rebinding.
			if( keyboradInputType == eKeyboradInputType.Default ) {
				KeyMapKeybords = KeyMapKeybordDefault;
			} else {
				KeyMapKeybords = KeyMapKeybord;
			}
			KeyCode keyCode = ChangeKeyCode_KeyboardType(KeyMapKeybords[(int)index]);
			// Looks up the translated key, so labels match what is printed on the user's keyboard
			// layout.
			if( replacingKeyName.ContainsKey(keyCode) ) {
				return replacingKeyName[keyCode];
			}
			return keyCode.ToString();
		}

		/// <summary>
		/// キーボードの入力情報を取得
		/// </summary>
		/// <returns>入力情報</returns>
		public uint GetKeyboardInput() {
			uint input = 0x00;
			KeyCode[] KeyMapKeybords = null;
			if( keyboradInputType == eKeyboradInputType.Default ) {
				KeyMapKeybords = KeyMapKeybordDefault;
			} else {
				KeyMapKeybords = KeyMapKeybord;
			}
			for( int i = 0; i < KeyMapKeybords.Length; i++ ) {
				KeyCode keyCode = ChangeKeyCode_KeyboardType(KeyMapKeybords[i]);
				// A slot bound to either Enter key reacts to both the main and the keypad Enter
				// key.
				if( keyCode == KeyCode.Return || keyCode == KeyCode.KeypadEnter ) {
					if( Input.GetKey(KeyCode.Return) ) {
						// Bit i is the slot index. For example, index 0 held gives 0x01 and index
						// 10 held gives 0x400.
						input |= (uint)(0x01 << i);
						continue;
					} else if( Input.GetKey(KeyCode.KeypadEnter) ) {
						input |= (uint)(0x01 << i);
						continue;
					} else {
						continue;
					}
				}

				if( Input.GetKey(keyCode) ) {
					input |= (uint)(0x01 << i);
				}
			}
			return input;
		}

		/// <summary>
		/// コンポーネントを無効にする
		/// </summary>
		void OnDisable() {
		}

		public void OnEnable() {
		}

		/// <summary>
		/// Rewiredのセットアップ
		/// </summary>
		private void RewiredSetup() {
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake() {
			// Singleton guard: any extra instance destroys itself before it can create pads or
			// load settings.
			if( this != InputController.Instance ) {
				Destroy(gameObject);
				return;
			}
			// The order matters here. The default snapshot must exist before LoadSetting, and
			// Setup must create the pads before LoadSetting calls Refresh on each of them.
			KeyboardInitialize();
			connectedMinCount = 1;
			connectedMaxCount = 1;
			isSharePermission = false;
			// Rewired初期化
			Setup();
			// The KeyImage prefab is parented under this object so it survives scene loads
			// together with it.
			GameObject obj = (GameObject)Instantiate(Resources.Load<GameObject>("KeyImagePrefab"));
			keyImage = obj.GetComponent<KeyImage>();
			keyImage.transform.SetParent(transform);
			// キーボードレイアウト取得
			keyboardLayout = KeyboardJudge();
			// 保存した入力設定を読み込む
			LoadSetting();

			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Rewired初期化
		/// </summary>
		private void Setup() {
			// The flag is static, so the Rewired manager is created only once per run, even if
			// this component is destroyed and created again.
			if (!isRewiredInit)
			{
				GameObject obj = (GameObject)Instantiate(Resources.Load<GameObject>("RewiredInputManager"));
				obj.transform.SetParent(transform);
				userdatastore = obj.GetComponent<UserDataStore_MCGame>();
				if (userdatastore == null){
					Debug.Log("userdatastore == null");
				}
				isRewiredInit = true;
			}

			// Every one of the CONTROLLER_MAX slots gets an InputPadRewired component. A touch
			// component is added only for slot 0, so Touch returns null for the other slots.
			for (int ii=0; ii< CONTROLLER_MAX; ii++)
			{
				gamePad[ii] = gameObject.AddComponent<InputPadRewired>();
				gamePad[ii].ID = ii;
				gamePad[ii].Name = "Pad "+ii;
				gamePad[ii].IsVibration = true;
				if( ii == 0 ) {
					touchPad[ii] = gameObject.AddComponent<InputTouch>();
					touchPad[ii].ID = ii;
					touchPad[ii].Name = "Touch "+ii;
					touchPad[ii].enabled = true;
				}
				gamePad[ii].PlayVibration = false;
			}
		}


		/// <summary>
		/// パッド・キーボードを接続しているかを確かめる
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public bool IsConnect(int index) {
			// Returns false for an empty slot instead of throwing.
			if (gamePad[index] != null && gamePad[index].IsConnectPad)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 接続しているコントローラー数を取得
		/// 
		/// </summary>
		/// <returns></returns>
		public int GetConnectCount() {
			int count = 0;
			// Unlike IsConnect, this has no null check and assumes Setup has filled every slot.
			for(int i=0;i<CONTROLLER_MAX;++i) {
				if (gamePad[i].IsConnectPad) {
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// 定期処理
		/// </summary>
		private void Tick() {
			for(int i = 0;i < CONTROLLER_MAX;i++) {
				if( gamePad[i] != null) {
					gamePad[i].Tick();
				}
			}
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		private void Update() {
			if (!enableFlag ) {
				return;
			}

			// Pads are ticked before connections are counted, so the count reflects this frame's
			// state.
			Tick();

			// パッドが刺さっている数をカウントする
			int nowCount = GetConnectCount();
			int connectBeforeCount = connectCount;
			// The callback fires only when the count changes and receives the old and new counts,
			// for example (1, 2) when a second pad is plugged in.
			if(nowCount != connectCount) {
				connectCount = nowCount;
				if( changeController != null ) {
					changeController(connectBeforeCount, connectCount);
				}
			}
			// パッドの数が規定の数を満たしているか判定する
			if( connectCount < ConnectedMinCount ) {
				// Passes the larger of the two limits. Both are 1 after Awake, so this gives 1
				// unless they are changed.
				int playerNumMax = (connectedMinCount >= connectedMaxCount) ? connectedMinCount : connectedMaxCount;

				ShowControllerSupport(playerNumMax);
			}
		}

		/// <summary>
		/// 共有対応時の制御
		/// </summary>
		/// <param name="playerNum">動かすことが出来るプレイヤーの数</param>
		/// <param name="sharePermission">共有対応の許可true : 共有可　/ false : 共有不可</param>
		public void SetControllerMode(int playerNum, bool sharePermission) {
		}

		/// <summary>
		/// リフレッシュ(コントローラー接続表示のみ)
		/// 
		/// </summary>
		public void Refresh() {
			for (int ii = 0; ii < CONTROLLER_MAX; ii++) {
				if (gamePad[ii] != null){
					gamePad[ii].Refresh();
				}
			}
		}

				/// <summary>
		/// コントローラーがいるかいないかを調べる(WindowsとSwitch)
		/// 違うコントローラーを使用しているプレイヤーは白、同じコントローラーを使用している場合赤表示にする
		/// </summary>
		public void ShowControllerSupport(int playerNumMax, int playerNumMin = 1) {
		}

		/// <summary>
		/// キーボード配列を特定する?
		/// </summary>
		private eKeyboardLayout KeyboardJudge() {
			// Falls back to QWERTY when the layout ID is not recognised.
			eKeyboardLayout keyboardLayout = eKeyboardLayout.QWERTY;
			// The capacity of 9 holds the 8-character layout ID that GetKeyboardLayoutName writes
			// plus its terminator.
			StringBuilder sb = new StringBuilder(9);
			GetKeyboardLayoutName(sb);
			// Lowercased so that hexadecimal layout IDs match the lowercase case labels whatever
			// case the system returns.
			string layout = sb.ToString().ToLower();
			switch( layout ) {
			case "00000407":	//Germany
			case "00000807":	//Swiss
				keyboardLayout = eKeyboardLayout.QWERTZ;
				break;
			case "0000040c":	//French
			case "0000080c":	//BelgianFrench
				keyboardLayout = eKeyboardLayout.AZERTY;
				break;
			default:
				keyboardLayout = eKeyboardLayout.QWERTY;
				break;
			}

			return keyboardLayout;
		}

		/// <summary>
		/// キーボード配列変換
		/// </summary>
		/// <param name="keycode"></param>
		/// <returns></returns>
		private KeyCode ChangeKeyCode_KeyboardType(KeyCode keycode) {
			if( dicChangeKeyType.ContainsKey(keycode) ) {
				// Uses the layout read once in Awake; a layout change while running is not picked
				// up.
				keycode = dicChangeKeyType[keycode][(int)keyboardLayout];
			}
			return keycode;
		}

		/// <summary>
		/// コンポーネントを破棄
		/// </summary>
		void OnDestroy()
		{
		}

		/// <summary>
		/// ゲームパッド情報取得
		/// </summary>
		/// <param name="pad_index"></param>
		/// <returns></returns>
		public InputPadBase Pad(int pad_index = 0)
		{
			// Only indices at or past the end return null; empty slots return their null entry.
			if (pad_index >= gamePad.Length)
			{
				return null;
			}

			return gamePad[pad_index];
		}

		/// <summary>
		/// タッチパッド情報取得
		/// </summary>
		/// <param name="pad_index"></param>
		/// <returns></returns>
		public InputTouch Touch(int pad_index = 0)
		{
			if (pad_index >= touchPad.Length || touchPad[pad_index] == null)
			{
				return null;
			}

			return touchPad[pad_index];
		}

		public void VibrationStopAll()
		{
			for (int ii = 0; ii < gamePad.Length; ++ii)
			{
				if(gamePad[ii] != null){
					gamePad[ii].StopVibration();
				}
			}
		}

		//決定キー、キャンセルキーを押された時の判定
		private InputStatus.KeyMap GetKeyMapEnter() {
			// For a PS4 pad with the Japanese language, confirm is mapped to B and cancel to A;
			// every other case uses A to confirm. The icon type of pad 0 decides this for all icon
			// lookups.
			if( gamePad[0].IconType == InputStatus.IconType.PS4 && language == DefineEnum.LANGUAGE.JAPANESE ) {
				return InputStatus.KeyMap.B;
			} else {
				return InputStatus.KeyMap.A;
			}
		}
		private InputStatus.KeyMap GetKeyMapCancel() {
			if( gamePad[0].IconType == InputStatus.IconType.PS4 && language == DefineEnum.LANGUAGE.JAPANESE ) {
				return InputStatus.KeyMap.A;
			} else {
				return InputStatus.KeyMap.B;
			}
		}

		/// <summary>
		/// アイコン画像テクスチャ取得
		/// </summary>
		/// <param name="pad_index"></param>
		/// <param name="keyCode"></param>
		/// <returns></returns>
		public Texture2D GetIconTexture(int pad_index, InputStatus.KeyMap keyMap, bool forcePad = false, bool onOff = true, eKeyboradInputType keyboradType = eKeyboradInputType.Default)
		{
			switch( keyMap ) {
			case InputStatus.KeyMap.Enter:
				// Enter and Cancel are logical keys; they are resolved to A or B first so the
				// right button or key image is shown.
				keyMap = GetKeyMapEnter();
				break;
			case InputStatus.KeyMap.Cancel:
				keyMap = GetKeyMapCancel();
				break;
			}
			// forcePad shows pad art even when the pad's icon type is keyboard.
			if ( gamePad[pad_index].IconType == InputStatus.IconType.Keybord && forcePad == false)
			{
				if( keyboradType == eKeyboradInputType.Default ) {
					return keyImage.GetKeyTexture(ChangeKeyCode_KeyboardType(KeyMapKeybordDefault[(int)keyMap]));
				} else {
					return keyImage.GetKeyTexture(ChangeKeyCode_KeyboardType(KeyMapKeybord[(int)keyMap]));
				}
			}
			
			return keyImage.GetPadTexture(gamePad[pad_index].IconType, keyMap, gamePad[pad_index].PadType, onOff);
		}
		
		/// <summary>
		/// アイコン画像テクスチャ取得
		/// アイコン種別直接指定
		/// </summary>
		/// <param name="padType"></param>
		/// <param name="keyMap"></param>
		/// <returns></returns>
		public Texture2D GetIconPadTexture(InputStatus.PadType padType , InputStatus.KeyMap keyMap){
			// PS4 pads use PS4 icons and XInput pads use PC icons; every other pad type falls back
			// to Switch icons.
			switch(padType){
				case InputStatus.PadType.PS4:
						return keyImage.GetPadTexture(InputStatus.IconType.PS4, keyMap, padType);
				case InputStatus.PadType.XInput:
						return keyImage.GetPadTexture(InputStatus.IconType.PC, keyMap, padType);
				default:
						return keyImage.GetPadTexture(InputStatus.IconType.Switch, keyMap, padType);
			}
		}

		/// <summary>
		/// キーボード画像テクスチャ取得
		/// </summary>
		/// <param name="keyCode"></param>
		/// <returns></returns>
		public Texture2D GetIconTextureKeyboard(InputStatus.KeyMap keyMap, eKeyboradInputType keyboradType = eKeyboradInputType.Default)
		{
			switch( keyMap ) {
			case InputStatus.KeyMap.Enter:
				keyMap = GetKeyMapEnter();
				break;
			case InputStatus.KeyMap.Cancel:
				keyMap = GetKeyMapCancel();
				break;
			}
			if( keyboradType == eKeyboradInputType.Default ) {
				return keyImage.GetKeyTexture(ChangeKeyCode_KeyboardType(KeyMapKeybordDefault[(int)keyMap]));
			} else {
				return keyImage.GetKeyTexture(ChangeKeyCode_KeyboardType(KeyMapKeybord[(int)keyMap]));
			}
		}

		/// <summary>
		/// キーボード画像スプライト取得
		/// </summary>
		/// <param name="keyCode"></param>
		/// <returns></returns>
		public Sprite GetIconKeyboard(InputStatus.KeyMap keyMap, eKeyboradInputType keyboradType = eKeyboradInputType.Default)
		{
			// Unlike GetIconTextureKeyboard, this indexes with keyMap directly and does not
			// resolve Enter or Cancel first.
			if( keyboradType == eKeyboradInputType.Default ) {
				return keyImage.GetKeySprite(ChangeKeyCode_KeyboardType(KeyMapKeybordDefault[(int)keyMap]));
			} else {
				return keyImage.GetKeySprite(ChangeKeyCode_KeyboardType(KeyMapKeybord[(int)keyMap]));
			}
		}

		/// <summary>
		/// キーボード画像スプライト取得
		/// </summary>
		/// <param name="keyCode"></param>
		/// <returns></returns>
		public Sprite GetIconKeyboard(KeyCode keyCode)
		{ 
			// Takes a raw key with no layout translation.
			return keyImage.GetKeySprite(keyCode);
		}

		/// <summary>
		/// ゲームパッド用アイコン画像を取得
		/// </summary>
		/// <param name="pad_index"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		public Sprite GetIconPad(int pad_index, InputStatus.IconKeyMap index)
		{
			return GetIconPad(gamePad[pad_index].IconType, index);
		}

		/// <summary>
		/// ゲームパッド用アイコン画像を取得
		/// (アイコン種類直接指定)
		/// </summary>
		/// <param name="icon_type"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		public Sprite GetIconPad(InputStatus.IconType icon_type, InputStatus.IconKeyMap index)
		{
			// Keyboard icon types have no pad sprite and return null.
			if (icon_type == InputStatus.IconType.Keybord)
			{
		        return null;
			}

			switch (index)
			{
			// Slot 0 is the confirm sprite and slot 1 the cancel sprite, except that PS4 with
			// Japanese swaps them, matching GetKeyMapEnter.
			case InputStatus.IconKeyMap.Enter:
				if (icon_type == InputStatus.IconType.PS4) {
					if (language == DefineEnum.LANGUAGE.JAPANESE ) {
						return spritePad[(int)icon_type][1];
					} else {
						return spritePad[(int)icon_type][0];
					}
				}
				return spritePad[(int)icon_type][0];
			case InputStatus.IconKeyMap.Cancel:
				if (icon_type == InputStatus.IconType.PS4) {
					if (language == DefineEnum.LANGUAGE.JAPANESE ) {
						return spritePad[(int)icon_type][0];
					} else {
						return spritePad[(int)icon_type][1];
					}
				}
				return spritePad[(int)icon_type][1];
			}
			return spritePad[(int)icon_type][(int)index];
		}
		
		/// <summary>
		/// ゲームパッドのアイコンの種類を確認する
		/// </summary>
		/// <param name="pad_index"></param>
		/// <returns></returns>
		public InputStatus.IconType GetIconType(int pad_index)
		{
			return gamePad[pad_index].IconType;
		}

		/// <summary>
		/// 決定ボタン
		/// 
		/// </summary>
		/// <param name="pad_index"></param>
		/// <returns></returns>
		public bool IsSelectDown(int pad_index = 0,bool isMouse = true)
		{
			// Checks a press this frame. The left mouse button also counts, but only for pad 0 and
			// only when isMouse is true.
			if (gamePad[pad_index].IsSelect())
			{
				return true;
			}
			else if (pad_index == 0 && isMouse && Input.GetMouseButtonDown(0))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// 任意のボタン中押し操作
		/// </summary>
		/// <param name="pad_index"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool IsAnyPush(int pad_index = 0)
		{
			return gamePad[pad_index].IsAnyPush();
		}
		
		/// <summary>
		/// 任意のボタン押下操作
		/// </summary>
		/// <param name="pad_index"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool IsAnyDown(int pad_index = 0)
		{
			return gamePad[pad_index].IsAnyDown();
		}

		/// <summary>
		/// 決定ボタン中押し
		/// </summary>
		/// <param name="pad_index"></param>
		/// <returns></returns>
		public bool IsSelectPush(int pad_index = 0,bool isMouse = true)
		{
			// Checks a held button. It uses the same PS4-Japanese swap as GetKeyMapEnter, and only
			// pad 0 also accepts the left mouse button being held.
			if( gamePad[pad_index].IconType == InputStatus.IconType.PS4 ){
				if (language == DefineEnum.LANGUAGE.JAPANESE ) {
					if (gamePad[pad_index].IsPush(InputStatus.KeyMap.B)) {
						return true;
					}
				} else {
					if (gamePad[pad_index].IsPush(InputStatus.KeyMap.A)) {
						return true;
					}
				}
			} else {
				if (gamePad[pad_index].IsPush(InputStatus.KeyMap.A)) {
					return true;
				}
			}
			if (pad_index == 0 && isMouse && Input.GetMouseButton(0))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Same checks as IsSelectPush: the confirm button held, or the left mouse button held on
		/// pad 0.
		/// </summary>
		public bool IsEnter(int pad_index = 0,bool isMouse = true)
		{
			if( gamePad[pad_index].IconType == InputStatus.IconType.PS4 ){
				if (language == DefineEnum.LANGUAGE.JAPANESE ) {
					if (gamePad[pad_index].IsPush(InputStatus.KeyMap.B)) {
						return true;
					}
				} else {
					if (gamePad[pad_index].IsPush(InputStatus.KeyMap.A)) {
						return true;
					}
				}
			} else {
				if (gamePad[pad_index].IsPush(InputStatus.KeyMap.A)) {
					return true;
				}
			}
			if (pad_index == 0 && isMouse && Input.GetMouseButton(0))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Mirror of IsEnter for cancel: A on a Japanese PS4 pad, otherwise B, or the right mouse
		/// button held on pad 0.
		/// </summary>
		public bool IsChancel(int pad_index = 0,bool isMouse = true)
		{
			if( gamePad[pad_index].IconType == InputStatus.IconType.PS4 ){
				if (language == DefineEnum.LANGUAGE.JAPANESE ) {
					if (gamePad[pad_index].IsPush(InputStatus.KeyMap.A)) {
						return true;
					}
				} else {
					if (gamePad[pad_index].IsPush(InputStatus.KeyMap.B)) {
						return true;
					}
				}
			} else {
				if (gamePad[pad_index].IsPush(InputStatus.KeyMap.B)) {
					return true;
				}
			}
			if (pad_index == 0 && isMouse && Input.GetMouseButton(1))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// キャンセルボタン
		/// </summary>
		/// <param name="pad_index"></param>
		/// <returns></returns>
		public bool IsChancelDown(int pad_index = 0,bool isMouse = true)
		{
			// Returns false while the pad is disconnected, so the mouse fallback below is skipped
			// as well; IsSelectDown has no such check.
			if (gamePad[pad_index].IsConnectPad == false)
			{
				return false;
			}

			if (gamePad[pad_index].IsCancel())
			{
				return true;
			}
			else if (pad_index == 0 && isMouse && Input.GetMouseButtonDown(1))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// 入力設定の保存
		/// </summary>
		/// <returns></returns>
		public bool SaveSetting()
		{
			string exportRewiredText = string.Empty;
			string exportButtonText = string.Empty;
			// JsonUtility cannot serialize a Dictionary, so it is wrapped in Serialization, which
			// flattens it into parallel key and value lists.
			Dictionary<string, string> inputSetting = new Dictionary<string, string>(userdatastore.GetInputSetting());
			Serialization<string, string> tempSetting = new Serialization<string, string>(inputSetting);
			exportRewiredText = JsonUtility.ToJson(tempSetting);

			// キーボードのキーマップ
			for(int i=0;i<KeyMapKeybord.Length;i++) {
				// Writes each binding as its integer KeyCode followed by a comma, for example
				// "13,27,120,". LoadSetting relies on the trailing comma producing a final empty
				// element.
				exportButtonText += (int)KeyMapKeybord[i] + ",";
			}

			var export = new Dictionary<string, string>();
			export.Add("rewired", exportRewiredText);
			export.Add("keyboard", exportButtonText);
			var serialization = new Serialization<string, string>(export);
			// Fills the key and value lists before the outer dictionary is turned into JSON.
			serialization.OnBeforeSerialize();
			// The whole JSON is encrypted to Base64 text, then stored as UTF-8 bytes, which
			// LoadSetting reverses in the opposite order.
			string text = Encrypt(JsonUtility.ToJson(serialization));
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			FileManager.Instance.Write(FileManager.SaveTemporaryPath, "Setting/input.setting", bytes);
			return true;
		}

		public bool LoadSetting()
		{
			string inputSettingRewiredText = string.Empty;
			string inputSettingButtonText = string.Empty;
			byte[] data = FileManager.Instance.Read(FileManager.SaveTemporaryPath, "Setting/input.setting");
			// With no saved file, the current bindings stay unchanged and the method returns
			// false.
			if( data == null ) {
				return false;
			}

			string text = Encoding.UTF8.GetString(data);
			Serialization<string, string> importTemp = JsonUtility.FromJson<Serialization<string, string>>(Decrypt(text));
			// Rebuilds the dictionary from the deserialized lists, since ToDictionary returns only
			// the internal target.
			importTemp.OnAfterDeserialize();
			Dictionary<string, string> inputImportExport = importTemp.ToDictionary();
			inputSettingRewiredText = inputImportExport["rewired"];
			inputSettingButtonText = inputImportExport["keyboard"];

			if( !string.IsNullOrEmpty(inputSettingButtonText) ) {
				try {
					string[] keys = inputSettingButtonText.Split(',');
					// Stops at the first empty element. For example, "13,27," splits into
					// ["13","27",""] and only slots 0 and 1 are overwritten; the other slots keep
					// their current values.
					for( int i=0; i<keys.Length && !string.IsNullOrEmpty(keys[i]);i++ ) {
						KeyMapKeybord[i] = (KeyCode)int.Parse(keys[i]);
					}
				} catch(System.Exception) {
					// A non-numeric entry or more entries than slots throws here, and every
					// binding is then reset to the defaults, including any slots already
					// overwritten.
					for( int i=0; i<KeyMapKeybordDefault.Length; i++ ) {
						KeyMapKeybord[i] = KeyMapKeybordDefault[i];
					}
				}
			}
			
			if( !string.IsNullOrEmpty(inputSettingRewiredText) ) {
				try {
					Serialization<string, string> tempSetting = JsonUtility.FromJson<Serialization<string, string>>(inputSettingRewiredText);
					Dictionary<string, string> inputSetting = tempSetting.ToDictionary();
					// An empty Rewired dictionary is not applied, and a parse failure is silently
					// ignored, leaving the current Rewired data in place.
					if( inputSetting.Count != 0 && userdatastore != null ) {
						userdatastore.SetInputSetting(inputSetting);
					}
				} catch(System.Exception) {
				}
			}
			// Runs after both parts are loaded so pads pick up the new settings; it needs every
			// slot filled by Setup.
			for(int i=0;i<gamePad.Length;i++) {
				gamePad[i].Refresh();
			}
			return true;
		}

		/// <summary>
		/// Rewiredの情報を初期化する
		/// 
		/// </summary>
		public void RewiredUserDataStoreInit() {
			// Calls the store's Save when a store exists and does nothing otherwise.
			if( userdatastore != null ) {
				userdatastore.Save();
				return;
			}
		}

		/// <summary>
		/// Rewiredの情報を読み込む
		/// </summary>
		public void RewiredUserDataStoreLoad() {
			if( userdatastore != null ) {
				userdatastore.Load();
			}
		}

		private const string AesIV = @"PLACEHOLDER_IV16";
		private const string AesKey = @"PLACEHOLDER_KEY1";

		public string Encrypt(string text)
		{
			// AES-128 in CBC mode with PKCS7 padding. The UTF-8 forms of AesKey and AesIV must
			// each be 16 bytes to fit the 128-bit key and block size, and Decrypt must use
			// identical settings.
			RijndaelManaged aes = new RijndaelManaged();
			aes.BlockSize = 128;
			aes.KeySize = 128;
			aes.Padding = PaddingMode.PKCS7;
			aes.Mode = CipherMode.CBC;
			aes.Key = Encoding.UTF8.GetBytes(AesKey);
			aes.IV = Encoding.UTF8.GetBytes(AesIV);

			var encryptor = aes.CreateEncryptor();
			MemoryStream mStream = new MemoryStream();
			CryptoStream ctStream = new CryptoStream(mStream, encryptor, CryptoStreamMode.Write);

			var bytesData = Encoding.UTF8.GetBytes(text);
			ctStream.Write(bytesData, 0, bytesData.Length);
			// FlushFinalBlock writes the padded last block; without it the output would be cut
			// short and could not be decrypted.
			ctStream.FlushFinalBlock();

			var encryptData = mStream.ToArray();
			var encryptText = System.Convert.ToBase64String(encryptData);

			return encryptText;
		}

		public string Decrypt(string cryptText)
		{
			RijndaelManaged aes = new RijndaelManaged();
			aes.BlockSize = 128;
			aes.KeySize = 128;
			aes.Padding = PaddingMode.PKCS7;
			aes.Mode = CipherMode.CBC;
			aes.Key = Encoding.UTF8.GetBytes(AesKey);
			aes.IV = Encoding.UTF8.GetBytes(AesIV);

			var decryptor = aes.CreateDecryptor();
			// Expects the Base64 text produced by Encrypt and throws on any other input;
			// LoadSetting does not catch this.
			var cryptData = System.Convert.FromBase64String(cryptText);

			var decryptBytes = new byte[cryptData.Length];
			// 復号した文字列を格納
			MemoryStream msDecrypt = new MemoryStream(cryptData);
			// 復号処理
			CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
			// Reads the decrypted plaintext into a buffer sized to the ciphertext, and the whole
			// buffer is decoded below.
			csDecrypt.ReadAtLeast(decryptBytes, decryptBytes.Length, false);
			string decryptText = Encoding.UTF8.GetString(decryptBytes);
			return decryptText;
		}

		[System.Serializable]
		private class Serialization<TKey, TValue> : ISerializationCallbackReceiver
		{
			/// <summary>
			/// Public parallel lists are what JsonUtility actually writes and reads; entries at the
			/// same index form one key/value pair.
			/// </summary>
			public List<TKey> keys;
			public List<TValue> values;

			private Dictionary<TKey, TValue> target;

			public Serialization() { }
			public Serialization(Dictionary<TKey, TValue> target)
			{
				this.target = target;
			}

			/// <summary>
			/// Returns the same dictionary instance it holds, not a copy.
			/// </summary>
			public Dictionary<TKey, TValue> ToDictionary()
			{
				var dic = target;
				return dic;
			}

			public void OnBeforeSerialize()
			{
				// Throws if target is null, so use this only on an instance built from a
				// dictionary or one that has already been deserialized.
				keys = new List<TKey>(target.Keys);
				values = new List<TValue>(target.Values);
			}

			public void OnAfterDeserialize()
			{
				// Pairs entries only up to the shorter list. A duplicate key makes Add throw.
				var count = System.Math.Min(keys.Count, values.Count);
				target = new Dictionary<TKey, TValue>(count);
				for (var i = 0; i < count; ++i)
				{
					target.Add(keys[i], values[i]);
				}
			}
		}

		/// <summary>
		/// Windows-only call that writes the active keyboard layout ID used by KeyboardJudge.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern bool GetKeyboardLayoutName(StringBuilder pwszKLID);
	}
}
