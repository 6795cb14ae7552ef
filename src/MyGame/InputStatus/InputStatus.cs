/*
 * Enumerations for pad types and modes, key and icon maps, sticks and sensor sides.
 */
using System;

namespace MyGame.InputStatus {
	public enum IconKeyMap {
		A,
		B,
		X,
		Y,
		L1,
		R1,
		Back,
		Start,
		StickL,
		StickR,
		L2,
		R2,
		Home,
		DPad,
		L3,
		R3,
		SL,
		SR,
		Left,
		Right,
		Up,
		Down,
		LeftSL,
		LeftSR,
		RightSL,
		RightSR,
		Enter,
		Cancel
	}

	public enum IconType {
		PC,
		PS4,
		Switch,
		Keybord,
		End
	}

	/// <summary>
	/// The order differs from IconKeyMap (L3 is 8 here but 14 there), so casting one to the other
	/// by integer value does not keep the names.
	/// </summary>
	public enum KeyMap {
		A,
		B,
		X,
		Y,
		L1,
		R1,
		Back,
		Start,
		L3,
		R3,
		L2,
		R2,
		Home,
		LeftSL,
		LeftSR,
		RightSL,
		RightSR,
		Left,
		Right,
		Up,
		Down,
		StickLeftLeft,
		StickLeftRight,
		StickLeftUp,
		StickLeftDown,
		StickRightLeft,
		StickRightRight,
		StickRightUp,
		StickRightDown,
		Trackpad,
		/// <summary>
		/// END is 30, and Enter and Cancel come after it, so a range bounded by END leaves both
		/// out.
		/// </summary>
		END,
		Enter,
		Cancel
	}

	public enum PadMode {
		Single,
		Dual,
		Half
	}

	public enum PadType {
		XInput,
		Steam,
		Switch,
		PS4,
		Xbox,
		SwitchProcon,
		SwitchJoyLeft,
		SwitchJoyRight,
		SwitchJoyHandheld,
		End
	}

	public enum SensorIndex {
		Left,
		Right
	}

	public enum StickMap {
		StickLeft,
		StickRight
	}
}
