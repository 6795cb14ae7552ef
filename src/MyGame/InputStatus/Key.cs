namespace MyGame.InputStatus {
	/// <summary>
	/// Pad bit numbers. Pad and keyboard bits are OR-ed and read with IsPush(KeyMap), so each value
	/// is the KeyMap value of the same button.
	/// </summary>
	public enum Key {
		BUTTON_A = KeyMap.A,
		BUTTON_B = KeyMap.B,
		BUTTON_X = KeyMap.X,
		BUTTON_Y = KeyMap.Y,
		TRIGGER_L1 = KeyMap.L1,
		TRIGGER_R1 = KeyMap.R1,
		BUTTON_BACK = KeyMap.Back,
		BUTTON_START = KeyMap.Start,
		STICK_LEFT_BUTTON = KeyMap.L3,
		STICK_RIGHT_BUTTON = KeyMap.R3,
		TRIGGER_L2 = KeyMap.L2,
		TRIGGER_R2 = KeyMap.R2,
		DPAD_LEFT = KeyMap.Left,
		DPAD_RIGHT = KeyMap.Right,
		DPAD_UP = KeyMap.Up,
		DPAD_DOWN = KeyMap.Down,
		STICK_LEFT_LEFT = KeyMap.StickLeftLeft,
		STICK_LEFT_RIGHT = KeyMap.StickLeftRight,
		STICK_LEFT_UP = KeyMap.StickLeftUp,
		STICK_LEFT_DOWN = KeyMap.StickLeftDown,
		STICK_RIGHT_LEFT = KeyMap.StickRightLeft,
		STICK_RIGHT_RIGHT = KeyMap.StickRightRight,
		STICK_RIGHT_UP = KeyMap.StickRightUp,
		STICK_RIGHT_DOWN = KeyMap.StickRightDown,
		End = KeyMap.END,
	}
}
