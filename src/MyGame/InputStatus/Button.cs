namespace MyGame.InputStatus {
	/// <summary>
	/// InputPadXInput's bit numbers, read from the same keyboard bits as KeyMap (Minus is left or
	/// up, since up gives a negative stick value).
	/// </summary>
	public enum Button {
		XC = KeyMap.A,
		XB = KeyMap.B,
		XL1 = KeyMap.L1,
		XR1 = KeyMap.R1,
		XIMinus = KeyMap.Left,
		XIPlus = KeyMap.Right,
		YIMinus = KeyMap.Up,
		YIPlus = KeyMap.Down,
		LeftKeyboardXMinus = KeyMap.StickLeftLeft,
		LeftKeyboardXPlus = KeyMap.StickLeftRight,
		LeftKeyboardYMinus = KeyMap.StickLeftUp,
		LeftKeyboardYPlus = KeyMap.StickLeftDown,
		RightKeyboardXMinus = KeyMap.StickRightLeft,
		RightKeyboardXPlus = KeyMap.StickRightRight,
		RightKeyboardYMinus = KeyMap.StickRightUp,
		RightKeyboardYPlus = KeyMap.StickRightDown,
	}
}
