/*
 * Builds pad input from the keyboard bitmask that InputController supplies and hands it to
 * InputPadBase through its Push methods. Each enabled Tick runs UpdateXInputController. That
 * method turns held direction bits into stick values of -1, 0 or +1, adds matching direction bits
 * and merges in the raw keyboard bits. It then pushes sticks, triggers, buttons and OK/cancel
 * flags, and Tick follows with zeroed sensor data. Start must run first, because it fills
 * keysFlag, the per-button masks every bit test uses, and only then sets Enabled.
 */
namespace MyGame
{
	public class InputPadXInput : InputPadBase
	{
		System.Collections.IEnumerator ieVibration;
		/// <summary>
		/// Bit mask per InputStatus.Button index: entry k holds 1 &lt;&lt; k, so keysFlag[5] is
		/// 0x20. Until Start fills it every entry is 0 and every bit test fails, and a button index
		/// of 30 or more would be out of range.
		/// </summary>
		uint[] keysFlag = new uint[30];

		float stickRx = 0.0f;
		float stickRy = 0.0f;
		float stickLx = 0.0f;
		float stickLy = 0.0f;

		/// <summary>
		/// Becomes true whenever the keyboard mask has any bit. It becomes false only when the
		/// keyboard is silent but other input produced bits, and otherwise keeps its last value.
		/// </summary>
		bool isKeyboardActive = true;
		/// <summary>
		/// Flase の時にキーボード入を有効にする。
		/// </summary>
		public override bool IsKeybord { get { return true; } }

		/// <summary>
		/// パッドの入力方法の取得
		/// </summary>
		public override InputStatus.PadType PadType
		{
			get
			{
				return InputStatus.PadType.XInput;
			}
		}

		public override InputStatus.IconType IconType
		{
			get
			{
				return InputStatus.IconType.Keybord;
			}
		}

		public override bool IsConnectPad { get { return false; } }

		public override int ConnectCount { get { return 0; } }

		public override void StopVibration()
		{
			// Cancelling and dropping the coroutine lets a later Vibration start from a clean
			// state. PlayVibration is cleared even when nothing was running.
			if (ieVibration != null)
			{
				StopCoroutine(ieVibration);
				ieVibration = null;
			}

			if (IsConnectPad)
			{
				XInputDotNetPure.GamePad.SetVibration((XInputDotNetPure.PlayerIndex)ID, 0.0f, 0.0f);
			}
			PlayVibration = false;
		}

		public override void Vibration(float time)
		{
			// Stopping first keeps at most one vibration coroutine alive, so a repeated call
			// restarts rather than stacks.
			StopVibration();

			if (IsVibration)
			{
				ieVibration = IVibration(time);
				StartCoroutine(ieVibration);
			}
		}

		System.Collections.IEnumerator IVibration(float time)
		{
			float NowIvibrationTime = UnityEngine.Time.unscaledTime;

			yield return null;
		}

		void OnDisable()
		{
		}

		/// <summary>
		/// 入力データの更新
		/// </summary>
		public override void Refresh() 
		{
		}

		void Start()
		{
			for (int key = 0; key < keysFlag.Length; key++)
			{
				keysFlag[key] = 1u << key;
			}
			Refresh();

			// Enabled is set only after the masks exist, since Tick skips all work while Enabled
			// is false.
			Enabled = true;

		}


		public override void Tick()
		{
			if(Enabled)
			{
				UpdateXInputController();

				//==================================
				//	ダミー情報
				//==================================
				PushSensorAngleLeft(0, 0, 0);
				PushSensorAngularVelocityLeft(0, 0, 0);
				PushSensorAccelerationLeft(0, 0, 0);

				PushSensorAngleRight(0, 0, 0);
				PushSensorAngularVelocityRight(0, 0, 0);
				PushSensorAccelerationRight(0, 0, 0);
			}
		}

		/// <summary>
		/// Uses the same keyboard-to-stick mapping as the start of UpdateXInputController and
		/// returns the resulting bits. It does not zero the stick fields, so an axis with no key
		/// held keeps its previous value.
		/// </summary>
		uint UpdateKeyboardAxis(uint keybord)
		{
			uint key = 0;

			// Minus is tested first, so holding both minus and plus on one axis gives -1.
			if ((keybord & keysFlag[(int)InputStatus.Button.LeftKeyboardXMinus]) > 0)
				{ stickLx = -1.0f; }
			else if ((keybord & keysFlag[(int)InputStatus.Button.LeftKeyboardXPlus]) > 0)
				{ stickLx = 1.0f; }

			if ((keybord & keysFlag[(int)InputStatus.Button.LeftKeyboardYMinus]) > 0)
				{ stickLy = -1.0f; }
			else if ((keybord & keysFlag[(int)InputStatus.Button.LeftKeyboardYPlus]) > 0)
				{ stickLy = 1.0f; }

			// Values here are exactly -1, 0 or +1, so any held key clears the 0.4 threshold.
			// Left-stick directions set both the keyboard bit and the XI bit, so readers of either
			// bit see the move.
			if (stickLx < -0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.LeftKeyboardXMinus];//P
				key |= keysFlag[(int)InputStatus.Button.XIMinus];//P
			}
			else if (stickLx > 0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.LeftKeyboardXPlus];//P
				key |= keysFlag[(int)InputStatus.Button.XIPlus];//P
			}

			if (stickLy < -0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.LeftKeyboardYMinus];//P
				key |= keysFlag[(int)InputStatus.Button.YIMinus];//P
			}
			else if (stickLy > 0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.LeftKeyboardYPlus];//P
				key |= keysFlag[(int)InputStatus.Button.YIPlus];//P
			}
			if ((keybord & keysFlag[(int)InputStatus.Button.RightKeyboardXMinus]) > 0)
				{ stickRx = -1.0f; }
			else if ((keybord & keysFlag[(int)InputStatus.Button.RightKeyboardXPlus]) > 0)
				{ stickRx = 1.0f; }

			if ((keybord & keysFlag[(int)InputStatus.Button.RightKeyboardYMinus]) > 0)
				{ stickRy = -1.0f; }
			else if ((keybord & keysFlag[(int)InputStatus.Button.RightKeyboardYPlus]) > 0)
				{ stickRy = 1.0f; }

			if (stickRx < -0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.RightKeyboardXMinus];
			}
			else if (stickRx > 0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.RightKeyboardXPlus];
			}

			if (stickRy < -0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.RightKeyboardYMinus];
			}
			else if (stickRy > 0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.RightKeyboardYPlus];
			}
			return key;
		}

		void UpdateXInputController()
		{
			uint key = 0;
			uint keybord = 0;
			float lt = 0, rt = 0;
			float sticklx = 0.0f, stickly = 0.0f;

			stickRx = 0.0f;
			stickRy = 0.0f;
			stickLx = 0.0f;
			stickLy = 0.0f;

			bool modifiedOkey = false;
			bool modifiedCancel = false;

			// Only pad ID 0 reads the keyboard. Other IDs keep an empty mask and push neutral
			// sticks and no buttons.
			if (ID == 0)
			{
				keybord = InputController.Instance.GetKeyboardInput();
			}

			if ((keybord & keysFlag[(int)InputStatus.Button.LeftKeyboardXMinus]) > 0)
				{ stickLx = -1.0f; }
			else if ((keybord & keysFlag[(int)InputStatus.Button.LeftKeyboardXPlus]) > 0)
				{ stickLx = 1.0f; }

			if ((keybord & keysFlag[(int)InputStatus.Button.LeftKeyboardYMinus]) > 0)
				{ stickLy = -1.0f; }
			else if ((keybord & keysFlag[(int)InputStatus.Button.LeftKeyboardYPlus]) > 0)
				{ stickLy = 1.0f; }

			if (stickLx < -0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.LeftKeyboardXMinus];//P
				key |= keysFlag[(int)InputStatus.Button.XIMinus];//P
			}
			else if (stickLx > 0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.LeftKeyboardXPlus];//P
				key |= keysFlag[(int)InputStatus.Button.XIPlus];//P
			}

			if (stickLy < -0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.LeftKeyboardYMinus];//P
				key |= keysFlag[(int)InputStatus.Button.YIMinus];//P
			}
			else if (stickLy > 0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.LeftKeyboardYPlus];//P
				key |= keysFlag[(int)InputStatus.Button.YIPlus];//P
			}
			if ((keybord & keysFlag[(int)InputStatus.Button.RightKeyboardXMinus]) > 0)
				{ stickRx = -1.0f; }
			else if ((keybord & keysFlag[(int)InputStatus.Button.RightKeyboardXPlus]) > 0)
				{ stickRx = 1.0f; }

			if ((keybord & keysFlag[(int)InputStatus.Button.RightKeyboardYMinus]) > 0)
				{ stickRy = -1.0f; }
			else if ((keybord & keysFlag[(int)InputStatus.Button.RightKeyboardYPlus]) > 0)
				{ stickRy = 1.0f; }

			if (stickRx < -0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.RightKeyboardXMinus];
			}
			else if (stickRx > 0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.RightKeyboardXPlus];
			}

			if (stickRy < -0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.RightKeyboardYMinus];
			}
			else if (stickRy > 0.4f)
			{
				key |= keysFlag[(int)InputStatus.Button.RightKeyboardYPlus];
			}
			//==================================
			//	キーボードエミュ
			//==================================
			if (sticklx < 0.0f)
			{
				key |= keysFlag[(int)InputStatus.Button.XIMinus];
			}
			else if (sticklx > 0.0f)
			{
				key |= keysFlag[(int)InputStatus.Button.XIPlus];
			}
			if (stickly < 0.0f)
			{
				key |= keysFlag[(int)InputStatus.Button.YIMinus];
			}
			else if (stickly > 0.0f)
			{
				key |= keysFlag[(int)InputStatus.Button.YIPlus];
			}

			if (lt > 0.5f)
			{
				key |= keysFlag[(int)InputStatus.Button.XL1];
			}
			if (rt > 0.5f)
			{
				key |= keysFlag[(int)InputStatus.Button.XR1];
			}

			// OK and cancel come from the XC and XB bits in either mask, and PushSelectCancel
			// reports them apart from the button mask.
			if ((keybord & keysFlag[(int)InputStatus.Button.XC]) > 0 || (key & keysFlag[(int)InputStatus.Button.XC]) > 0)
			{
				modifiedOkey = true;
			}
			if ((keybord & keysFlag[(int)InputStatus.Button.XB]) > 0 || (key & keysFlag[(int)InputStatus.Button.XB]) > 0)
			{
				modifiedCancel = true;
			}

			if(keybord > 0)
			{
				isKeyboardActive = true;
			}
			else if( keybord == 0 && key > 0 )
			{
				isKeyboardActive = false;
			}
			
			// Raw keyboard bits are merged after the active check, so every keyboard button
			// reaches PushButton unchanged alongside the derived direction bits.
			key |= keybord;

			PushL2Trigger(lt);
			PushR2Trigger(rt);

			// Y is negated on push: holding the YMinus key sets stickLy to -1 and the pushed value
			// is +1.
			PushStickLeft(stickLx, -stickLy);
			PushStickRight(stickRx, -stickRy);

			PushButton(key);
			PushSelectCancel(modifiedOkey, modifiedCancel);
		}
	}
}
