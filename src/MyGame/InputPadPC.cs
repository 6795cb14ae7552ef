/*
 * Reads one joystick through Unity's legacy Input API and turns it into the button mask, stick
 * values and trigger values that InputPadBase keeps per frame. Start calls Refresh to build the
 * key-code list and axis names from ID, then enables input. Each Tick samples the buttons, turns
 * stick, d-pad and trigger positions into direction and trigger bits, merges the keyboard mask for
 * pad 0, and pushes everything into the current buffer slot.
 */
using System;
using UnityEngine;

namespace MyGame
{
	/// <summary>
	/// PC用コントローラー入力クラス
	/// </summary>
	public class InputPadPC : InputPadBase
	{
		private InputStatus.IconType iconType;

		/// <summary>
		/// Eight axis names built by Refresh, in the order of AxisPlatformIndex: left X/Y, right
		/// X/Y, d-pad X/Y, L2, R2.
		/// </summary>
		private string[] axisName = new string[8];

		/// <summary>各ボタンのキーコードPC側 </summary>
		private static readonly int[] KeyMapPlatformIndex = new int[]
		{
			0,// Button0,
			1,// Button1,
			2,// Button2,
			3,// Button3,
			4,// Button4,
			5,// Button5,
			6,// Button6,
			7,// Button7,
			8,// Button8,
			9,// Button9,
			10,// Button10,
			11,// Button11,
			12// Button12,
        };

		/// <summary>各スティックのキーコードPC側 </summary>
		private static readonly int[] AxisPlatformIndex = new int[]
		{
			0,// Left Axis X,
			1,// Left Axis Y,
			3,// Right Axis X,
			4,// Right Axis Y,
			5,// View Axis X,
			6,// View Axis Y,
			2,// L2,
			2,// R2,
        };

		/// <summary> 入力デバイスがキーボードか </summary>
		public override bool IsKeybord
		{
			get { return true; }
		}

		/// <summary>入力デバイスのタイプ </summary>
		public override InputStatus.PadType PadType
		{
			get { return InputStatus.PadType.XInput; }
		}

		/// <summary>入力デバイスのアイコンタイプ </summary>
		public override InputStatus.IconType IconType
		{
			get { return this.iconType; }
		}

		/// <summary>コントローラーの接続しているか </summary>
		public override bool IsConnectPad
		{
			get
			{
				// Unity lists one name per detected joystick; with two names, ID 0 and ID 1 report
				// connected and ID 2 does not.
				return (Input.GetJoystickNames().Length > this.ID);
			}
		}

		public override void Vibration(float time)
		{
		}

		public override void Refresh()
		{
			// Joystick key codes start at 1, so ID 0 reads Joystick1Button0 to Joystick1Button12
			// and axes Joy1P Axis0 and so on; Enum.Parse throws if a composed name is not a
			// KeyCode member.
			int id = this.ID + 1;
			string axisKeyName = "Joy" + id + "P" + " Axis";
			this.keyCodeList.Clear();
			for (int i = 0; i < InputPadPC.KeyMapPlatformIndex.Length; ++i)
			{
				this.keyCodeList.Add((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button" + InputPadPC.KeyMapPlatformIndex[i], true));
			}

			for (int i = 0; i < this.axisName.Length; ++i)
			{
				// Input.GetAxis throws when Tick reads a name missing from the project's input
				// axis settings; L2 and R2 both resolve to axis 2.
				this.axisName[i] = axisKeyName + InputPadPC.AxisPlatformIndex[i];
			}
		}

		private void Start()
		{
			this.Refresh();
			// Enabled is set only after Refresh, so Tick never samples with empty tables.
			this.Enabled = true;
		}

		public override void Tick()
		{
			if (this.Enabled)
			{
				this.UpdateXInputController();
			}
		}

		/// <summary> キー情報更新 </summary>
		private void UpdateXInputController()
		{
			uint keyInput = 0;
			uint keyboardInput = 0;
			float trigger2L = 0f;
			float trigger2R = 0f;
			float crossx = 0f;
			float crossy = 0f;
			float rightx = 0;
			float righty = 0f;
			float leftx = 0f;
			float lefty = 0f;

			/// <summary>押されているボタンの取得 </summary>
			for (int i = 0; i < this.keyCodeList.Count; ++i)
			{
				if (Input.GetKey(this.keyCodeList[i]))
				{
					// List position i sets bit i, so the order of KeyMapPlatformIndex decides
					// which KeyMap bit each button drives.
					keyInput |= (uint)(1 << i);
				}
			}

			// キーボードとXInputは同時に入力できないので。
			if (this.ID == 0)
			{
				// Only pad 0 fetches the keyboard mask, which is OR-ed below into the same bit
				// positions.
				keyboardInput = InputController.Instance.GetKeyboardInput();
			}

			/// <summary>Lスティックが右or下に倒れている </summary>
			leftx = Input.GetAxis(this.axisName[0]);
			lefty = Input.GetAxis(this.axisName[1]);
			// A stick past ±0.4 also sets a digital direction bit: leftx -0.5 sets StickLeftLeft,
			// and lefty 0.3 sets nothing. The raw values are still pushed unchanged.
			if (leftx < -0.4f)
			{
				keyInput |= 1u << (int)InputStatus.KeyMap.StickLeftLeft;
			}
			else if (leftx > 0.4f)
			{
				keyInput |= 1u << (int)InputStatus.KeyMap.StickLeftRight;
			}
			if (lefty < -0.4f)
			{
				keyInput |= 1u << (int)InputStatus.KeyMap.StickLeftUp;
			}
			else if (lefty > 0.4f)
			{
				keyInput |= 1u << (int)InputStatus.KeyMap.StickLeftDown;
			}

			/// <summary>Rスティックが右or下に倒れている </summary>
			rightx = Input.GetAxis(this.axisName[2]);
			righty = Input.GetAxis(this.axisName[3]);
			if (rightx < -0.4f)
			{
				keyInput |= 1u << (int)InputStatus.KeyMap.StickRightLeft;
			}
			else if (rightx > 0.4f)
			{
				keyInput |= 1u << (int)InputStatus.KeyMap.StickRightRight;
			}
			if (righty < -0.4f)
			{
				keyInput |= 1u << (int)InputStatus.KeyMap.StickRightUp;
			}
			else if (righty > 0.4f)
			{
				keyInput |= 1u << (int)InputStatus.KeyMap.StickRightDown;
			}

			/// <summary>十字キーが右or下に倒れている </summary>
			crossx = Input.GetAxis(this.axisName[4]);
			crossy = Input.GetAxis(this.axisName[5]);
			// The d-pad sets the same left-stick direction bits at any nonzero value, so the mask
			// cannot tell the d-pad from the left stick.
			if (crossx < 0)
			{
				keyInput |= 1u << (int)InputStatus.KeyMap.StickLeftLeft;
			}
			else if (crossx > 0)
			{
				keyInput |= 1u << (int)InputStatus.KeyMap.StickLeftRight;
			}
			if (crossy < 0)
			{
				keyInput |= 1u << (int)InputStatus.KeyMap.StickLeftUp;
			}
			else if (crossy > 0)
			{
				keyInput |= 1u << (int)InputStatus.KeyMap.StickLeftDown;
			}

			/// <summary>アナログトリガーボタン左右が押されている </summary>
			trigger2L = Input.GetAxis(this.axisName[6]);
			trigger2R = Input.GetAxis(this.axisName[7]);
			// L2 and R2 share one axis: L2 keeps the raw signed value, and R2 is the negative side
			// made positive. A reading of -0.8 gives R2 0.8 and sets the R2 bit; 0.7 gives L2 0.7
			// and R2 0.
			trigger2R = (trigger2R < 0) ? Mathf.Abs(trigger2R) : 0.0f;
			if (trigger2L > 0.5f)
			{
				keyInput |= 1u << (int)InputStatus.KeyMap.L2;
			}
			if (trigger2R > 0.5f)
			{
				keyInput |= 1u << (int)InputStatus.KeyMap.R2;
			}

			keyInput |= keyboardInput;

			/// <summary>スティック、キー情報を保存 </summary>
			this.PushL2Trigger(trigger2L);
			this.PushR2Trigger(trigger2R);
			this.PushStickLeft(leftx, lefty);
			this.PushStickRight(rightx, righty);
			this.PushButton(keyInput);
		}
	}
}
