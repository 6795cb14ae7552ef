/*
 * Converts Rewired pad input and keyboard input into the button bitmask, stick, trigger and
 * select/cancel values that are pushed to InputPadBase on each Tick. UpdateController is the main
 * path. It reads keyboard bits for slot 0 and looks up the Rewired player "Player"+ID the first
 * time one is needed. It then builds the button mask from named Rewired actions and axes, merges
 * in the keyboard, and tracks whether the keyboard or the pad was used last, which drives the
 * icon. Start must run first because every mask test reads keysFlag, which is all zeros until
 * then. Vibration runs as a coroutine that reapplies motor strengths about once per second until
 * its time runs out.
 */
using System.Collections;
using Rewired;
using UnityEngine;

namespace MyGame
{
    /// <summary>
    /// 入力.
    /// </summary>
    public class InputPadRewired : InputPadBase
    {
        ////////////////////////////////////////

        //振動.
        private IEnumerator ieVibration = null;

        ////////////////////////////////////////

        //Rewired.
        uint[] keysFlag = new uint[(int)InputStatus.Key.End];

        //アイコン.
        InputStatus.IconType iconType = InputStatus.IconType.End;

        //接続情報.
        InputStatus.PadType padType;
        /// <summary>
        /// When true, the next UpdateController pass that sees a joystick recomputes iconType and
        /// padType, and stops vibration if the icon is keyboard. It is set by Refresh, on every
        /// frame without a pad, and when pad-only input arrives while the icon still says keyboard.
        /// </summary>
        bool isRefresh = true;
        /// <summary>
        /// Set true on any frame with keyboard bits and false on a frame with pad bits but no
        /// keyboard bits; a frame with no input leaves it unchanged.
        /// </summary>
        bool isKeyboardActive = false;

        /// <summary>
        /// Looked up by name in UpdateController and kept from then on; while the lookup fails it
        /// is retried every frame.
        /// </summary>
        private Rewired.Player player;
        private InputStatus.IconType activeIconType = InputStatus.IconType.Keybord;
        private bool useDualShock = false;
        private bool connectedOld = false;
        /// <summary>
        /// Zeroed at the start of each UpdateController and shared with UpdateKeyboardAxis; Y
        /// values are stored with up as negative and flipped back when pushed.
        /// </summary>
        private float stickRx = 0f;
        private float stickRy = 0f;
        private float stickLx = 0f;
        private float stickLy = 0f;

        ////////////////////////////////////////

        public override bool IsKeybord { get { return true; } }
        public override InputStatus.PadType PadType { get { return padType; } }
        /// <summary>
        /// Priority order: recent keyboard use wins, then a connected joystick (PS4 if any joystick
        /// name contains "DualShock" past its first character, since IndexOf must be above 0,
        /// otherwise PC), then slot 0 falls back to keyboard and other slots to PC.
        /// </summary>
        public override InputStatus.IconType IconType
        {
            get
            {
                if (isKeyboardActive)
                {
                    return InputStatus.IconType.Keybord;
                }
                else if (IsConnectPad)
                {
                    // IsConnectPad is true for slot 0 even without joysticks, so this check
                    // separates a real joystick from the keyboard-only slot.
                    if (player != null && player.controllers.joystickCount > 0)
                    {
                        foreach (var joystick in player.controllers.Joysticks)
                        {
                            if (joystick.name.IndexOf("DualShock") > 0)
                            {
                                return InputStatus.IconType.PS4;
                            }
                        }
                        return InputStatus.IconType.PC;
                    }
                    else if (ID == 0)
                    {
                        return InputStatus.IconType.Keybord;
                    }
                    return InputStatus.IconType.PC;
                }

                if (ID == 0)
                {
                    return InputStatus.IconType.Keybord;
                }
                return InputStatus.IconType.PC;
            }
        }
        private bool IsDualShock
        {
            get
            {
                if (IsConnectPad && player != null)
                {
                    foreach (var joystick in player.controllers.Joysticks)
                    {
                        if (joystick.name.IndexOf("DualShock") > 0)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Slot 0 always counts as connected so that the keyboard player is treated as present;
        /// other slots need Rewired ready and at least one joystick on their player.
        /// </summary>
        public override bool IsConnectPad
        {
            get
            {
                if (ID == 0)
                {
                    return true;
                }
                else if (!ReInput.isReady || player == null)
                {
                    return false;
                }

                return player.controllers.joystickCount > 0;
            }
        }
        /// <summary>
        /// Returns only 1 or 0, not the number of joysticks; unlike IsConnectPad it has no slot 0
        /// exception, so it guards code that touches player.controllers.
        /// </summary>
        public override int ConnectCount
        {
            get
            {
                return (ReInput.isReady && player != null && player.controllers.joystickCount > 0) ? 1 : 0;
            }
        }

        /// <summary>
        /// The coroutine is stopped before the motors are zeroed so that it cannot write strengths
        /// again afterwards; both connection checks are needed because slot 0 can be connected with
        /// no player.
        /// </summary>
        public override void StopVibration()
        {
            if (ieVibration != null)
            {
                base.StopCoroutine(ieVibration);
                ieVibration = null;
            }
            if (IsConnectPad && ConnectCount > 0)
            {
                for (int i = 0; i < player.controllers.joystickCount; ++i)
                {
                    player.controllers.Joysticks[i].vibrationLeftMotor = 0.0f;
                    player.controllers.Joysticks[i].vibrationRightMotor = 0.0f;
                }
            }

            PlayVibration = false;
        }
        /// <summary>
        /// Starts only when the keyboard is not the active source, Rewired is ready, the player has
        /// a joystick and the first joystick supports vibration; a running vibration is stopped and
        /// replaced, and the base IsVibration setting decides whether a new one starts.
        /// </summary>
        public override void Vibration(float time)
        {
            if (!isKeyboardActive)
            {
                if (player != null)
                {
                    if (ReInput.isReady)
                    {
                        if (player.controllers.joystickCount != 0)
                        {
                            if (player.controllers.Joysticks[0].supportsVibration)
                            {
                                if (ieVibration != null)
                                {
                                    StopVibration();
                                }
                                if (IsVibration)
                                {
                                    ieVibration = IVibration(time);
                                    StartCoroutine(ieVibration);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Uses unscaled time, so a time scale of zero does not stretch the duration.
        /// </summary>
        IEnumerator IVibration(float time)
        {
            PlayVibration = true;
            float absTime = Time.unscaledTime;
            // Starting at 0 applies the motors on the first frame; after that they are reapplied
            // each time one second of unscaled time has passed.
            float nextVibTime = 0;
            while (Time.unscaledTime - absTime < time && IsConnectPad && !isKeyboardActive)
            {
                nextVibTime -= Time.unscaledDeltaTime;
                if (nextVibTime <= 0f)
                {
                    // IsConnectPad can stay true for slot 0 after the joystick is gone, so
                    // ConnectCount is checked before player.controllers is indexed; this exit
                    // skips the zeroing below.
                    if (ConnectCount == 0)
                    {
                        PlayVibration = false;
                        yield break;
                    }
                    for (int i = 0; i < player.controllers.joystickCount; ++i)
                    {
                        if (player.controllers.Joysticks[i].enabled)
                        {
                            for (int motorIndex = 0; motorIndex < player.controllers.Joysticks[i].vibrationMotorCount; ++motorIndex)
                            {
                                // Motor strengths are on a 0 to 255 scale and are mapped to 0..1,
                                // for example 128 gives about 0.502; the S value drives the left
                                // motor and the L value drives the right.
                                player.controllers.Joysticks[i].vibrationLeftMotor = motorStrengthS / 255f;
                                player.controllers.Joysticks[i].vibrationRightMotor = motorStrengthL / 255f;
                            }
                        }
                    }
                    nextVibTime = 1;
                }
                yield return null;
            }

            // Reached when the time runs out, the pad disconnects or the keyboard becomes active,
            // so the motors are zeroed here.
            if (ConnectCount > 0)
            {
                for (int i = 0; i < player.controllers.joystickCount; ++i)
                {
                    player.controllers.Joysticks[i].vibrationLeftMotor = 0.0f;
                    player.controllers.Joysticks[i].vibrationRightMotor = 0.0f;
                }
            }

            PlayVibration = false;
            yield return null;
        }

        /// <summary>
        /// リフレッシュ.
        /// </summary>
        public override void Refresh()
        {
            // Only sets a flag; the icon and pad type are recomputed on the next connected
            // UpdateController pass.
            isRefresh = true;
        }

        /// <summary>
        /// 開始.
        /// </summary>
        void Start()
        {
            // Key index i maps to bit i, for example key 3 gives 8; the uint mask holds 32 bits,
            // and C# masks the shift count, so this relies on Key.End being at most 32.
            for (int i = 0; i < (int)InputStatus.Key.End; i++)
            {
                keysFlag[i] = (uint)(1 << i);
            }

            //初期化.
            Refresh();

            //使用できる.
            Enabled = true;
        }
        /// <summary>
        /// Caches useDualShock from IsDualShock when the pad is connected and the connection state
        /// differs from connectedOld.
        /// </summary>
        void Update()
        {
            bool connected = IsConnectPad;
            if (connected && connected != connectedOld)
            {
                useDualShock = IsDualShock;
            }
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public override void Tick()
        {
            //使用できないなら抜ける.
            if (!Enabled)
            {
                return;
            }

            //コントローラー情報更新.
            UpdateController();

            //3Dセンサー.
            PushSensorAngleLeft(0.0f, 0.0f, 0.0f);
            // Every sensor channel is pushed as zero each tick, so consumers see neutral motion
            // values from this pad.
            PushSensorAngularVelocityLeft(0.0f, 0.0f, 0.0f);
            PushSensorAccelerationLeft(0.0f, 0.0f, 0.0f);
            PushSensorAngleRight(0.0f, 0.0f, 0.0f);
            PushSensorAngularVelocityRight(0.0f, 0.0f, 0.0f);
            PushSensorAccelerationRight(0.0f, 0.0f, 0.0f);
        }

        /// <summary>
        /// キーボードの十字キーをアナログスティックに再変換.
        /// </summary>
        /// <param name="keybord"></param>
        /// <returns></returns>
        private uint UpdateKeyboardAxis(uint keybord)
        {
            // Rebuilds stick values and direction bits from keyboard bits alone, because the stick
            // fields were zeroed just before this call. Left beats right and up beats down when
            // both are held. For example, holding STICK_LEFT_UP sets stickLy to -1, which is below
            // -0.4, so STICK_LEFT_UP and DPAD_UP are both set.
            uint buttons = 0;
            if ((keybord & keysFlag[(int)InputStatus.Key.STICK_LEFT_LEFT]) != 0)
            {
                stickLx = -1.0f;
            }
            else if ((keybord & keysFlag[(int)InputStatus.Key.STICK_LEFT_RIGHT]) != 0)
            {
                stickLx = 1.0f;
            }
            if ((keybord & keysFlag[(int)InputStatus.Key.STICK_LEFT_UP]) != 0)
            {
                stickLy = -1.0f;
            }
            else if ((keybord & keysFlag[(int)InputStatus.Key.STICK_LEFT_DOWN]) != 0)
            {
                stickLy = 1.0f;
            }

            // A deadzone of 0.4 decides direction; the left stick also raises DPAD bits, while the
            // right stick raises only stick bits.
            if (stickLx < -0.4f)
            {
                buttons |= keysFlag[(int)InputStatus.Key.STICK_LEFT_LEFT];
                buttons |= keysFlag[(int)InputStatus.Key.DPAD_LEFT];
            }
            else if (stickLx > 0.4f)
            {
                buttons |= keysFlag[(int)InputStatus.Key.STICK_LEFT_RIGHT];
                buttons |= keysFlag[(int)InputStatus.Key.DPAD_RIGHT];
            }
            if (stickLy < -0.4f)
            {
                buttons |= keysFlag[(int)InputStatus.Key.STICK_LEFT_UP];
                buttons |= keysFlag[(int)InputStatus.Key.DPAD_UP];
            }
            else if (stickLy > 0.4f)
            {
                buttons |= keysFlag[(int)InputStatus.Key.STICK_LEFT_DOWN];
                buttons |= keysFlag[(int)InputStatus.Key.DPAD_DOWN];
            }

            if ((keybord & keysFlag[(int)InputStatus.Key.STICK_RIGHT_LEFT]) != 0)
            {
                stickRx = -1.0f;
            }
            else if ((keybord & keysFlag[(int)InputStatus.Key.STICK_RIGHT_RIGHT]) != 0)
            {
                stickRx = 1.0f;
            }

            if ((keybord & keysFlag[(int)InputStatus.Key.STICK_RIGHT_UP]) != 0)
            {
                stickRy = -1.0f;
            }
            else if ((keybord & keysFlag[(int)InputStatus.Key.STICK_RIGHT_DOWN]) != 0)
            {
                stickRy = 1.0f;
            }

            if (stickRx < -0.4f)
            {
                buttons |= keysFlag[(int)InputStatus.Key.STICK_RIGHT_LEFT];
            }
            else if (stickRx > 0.4f)
            {
                buttons |= keysFlag[(int)InputStatus.Key.STICK_RIGHT_RIGHT];
            }
            if (stickRy < -0.4f)
            {
                buttons |= keysFlag[(int)InputStatus.Key.STICK_RIGHT_UP];
            }
            else if (stickRy > 0.4f)
            {
                buttons |= keysFlag[(int)InputStatus.Key.STICK_RIGHT_DOWN];
            }
            return buttons;
        }

        /// <summary>
        /// コントローラー更新.
        /// </summary>
        private void UpdateController()
        {
            // All per-frame values start at zero, so nothing from the previous frame carries over.
            uint button = 0;
            uint keybord = 0;
            float analogTriggerL = 0.0f;
            float analogTriggerR = 0.0f;
            stickRx = 0f;
            stickRy = 0f;
            stickLx = 0f;
            stickLy = 0f;
            bool isSelect = false;
            bool isCancel = false;

            // Only slot 0 reads the keyboard; every other slot sees keybord as 0.
            if (ID == 0)
            {
                keybord = InputController.Instance.GetKeyboardInput();
            }

            // Treats the slot as having no pad when ID is at least allPlayerCount - 1; for
            // example, with a count of 5, IDs 0 to 3 use Rewired.
            if (!ReInput.isReady || ReInput.players.allPlayerCount - 1 <= ID)
            {
                //未接続.
                button = UpdateKeyboardAxis(keybord);
                // Keeps isRefresh set while there is no pad, so the icon and pad type are
                // recomputed as soon as one appears.
                isRefresh = true;
            }
            else
            {
                if (player == null)
                {
                    // For example, ID 1 looks up "Player1".
                    player = ReInput.players.GetPlayer("Player" + ID);
                }
                if (player == null || player.controllers.joystickCount == 0)
                {
                    //未接続.
                    button = UpdateKeyboardAxis(keybord);
                    isRefresh = true;
                    // With no joystick, padType defaults to XInput and the icon is recomputed
                    // every frame from the IconType property.
                    padType = InputStatus.PadType.XInput;
                    iconType = IconType;
                }
                else
                {
                    //接続.
                    if (isRefresh)
                    {
                        // Done once per connect or Refresh rather than every frame; padType
                        // becomes PS4 only when IsDualShock finds a matching joystick name.
                        iconType = IconType;
                        if (IsDualShock)
                        {
                            padType = InputStatus.PadType.PS4;
                        }
                        else
                        {
                            padType = InputStatus.PadType.XInput;
                        }

                        if (iconType == InputStatus.IconType.Keybord)
                        {
                            StopVibration();
                        }
                        isRefresh = false;
                    }

                    // The action name strings must match the Rewired input configuration, or
                    // GetButton and GetAxis never report input for them.
                    if (player.GetButton("A"))
                    {
                        button |= keysFlag[(int)InputStatus.Key.BUTTON_A];
                    }
                    if (player.GetButton("B"))
                    {
                        button |= keysFlag[(int)InputStatus.Key.BUTTON_B];
                    }
                    if (player.GetButton("X"))
                    {
                        button |= keysFlag[(int)InputStatus.Key.BUTTON_X];
                    }
                    if (player.GetButton("Y"))
                    {
                        button |= keysFlag[(int)InputStatus.Key.BUTTON_Y];
                    }
                    if (player.GetButton("LB"))
                    {
                        button |= keysFlag[(int)InputStatus.Key.TRIGGER_L1];
                    }
                    if (player.GetButton("RB"))
                    {
                        button |= keysFlag[(int)InputStatus.Key.TRIGGER_R1];
                    }
                    if (player.GetButton("Back"))
                    {
                        button |= keysFlag[(int)InputStatus.Key.BUTTON_BACK];
                    }
                    if (player.GetButton("Start"))
                    {
                        button |= keysFlag[(int)InputStatus.Key.BUTTON_START];
                    }
                    if (player.GetButton("L3"))
                    {
                        button |= keysFlag[(int)InputStatus.Key.STICK_LEFT_BUTTON];
                    }
                    if (player.GetButton("R3"))
                    {
                        button |= keysFlag[(int)InputStatus.Key.STICK_RIGHT_BUTTON];
                    }

                    //左アナログスティック.
                    stickLx = player.GetAxis("StickLeft Horizortal");
                    // Vertical axes are negated so that up is negative, matching the keyboard
                    // values; PushStickLeft and PushStickRight negate them again.
                    stickLy = -player.GetAxis("StickLeft Vertical");
                    // A held keyboard direction overrides the analog value on that axis.
                    if ((keybord & keysFlag[(int)InputStatus.Key.STICK_LEFT_LEFT]) != 0)
                    {
                        stickLx = -1.0f;
                    }
                    else if ((keybord & keysFlag[(int)InputStatus.Key.STICK_LEFT_RIGHT]) != 0)
                    {
                        stickLx = 1.0f;
                    }
                    if ((keybord & keysFlag[(int)InputStatus.Key.STICK_LEFT_UP]) != 0)
                    {
                        stickLy = -1.0f;
                    }
                    else if ((keybord & keysFlag[(int)InputStatus.Key.STICK_LEFT_DOWN]) != 0)
                    {
                        stickLy = 1.0f;
                    }
                    if (stickLx < -0.4f)
                    {
                        button |= keysFlag[(int)InputStatus.Key.STICK_LEFT_LEFT];
                        button |= keysFlag[(int)InputStatus.Key.DPAD_LEFT];
                    }
                    else if (stickLx > 0.4f)
                    {
                        button |= keysFlag[(int)InputStatus.Key.STICK_LEFT_RIGHT];
                        button |= keysFlag[(int)InputStatus.Key.DPAD_RIGHT];
                    }
                    if (stickLy < -0.4f)
                    {
                        button |= keysFlag[(int)InputStatus.Key.STICK_LEFT_UP];
                        button |= keysFlag[(int)InputStatus.Key.DPAD_UP];
                    }
                    else if (stickLy > 0.4f)
                    {
                        button |= keysFlag[(int)InputStatus.Key.STICK_LEFT_DOWN];
                        button |= keysFlag[(int)InputStatus.Key.DPAD_DOWN];
                    }

                    //右アナログスティック.
                    stickRx = player.GetAxis("StickRight Horizortal");
                    stickRy = -player.GetAxis("StickRight Vertical");
                    // Pad thresholds are applied before the keyboard override, so pushing the pad
                    // stick left while holding keyboard right sets both STICK_RIGHT_LEFT and
                    // STICK_RIGHT_RIGHT.
                    if (stickRx < -0.4f)
                    {
                        button |= keysFlag[(int)InputStatus.Key.STICK_RIGHT_LEFT];
                    }
                    else if (stickRx > 0.4f)
                    {
                        button |= keysFlag[(int)InputStatus.Key.STICK_RIGHT_RIGHT];
                    }
                    if (stickRy < -0.4f)
                    {
                        button |= keysFlag[(int)InputStatus.Key.STICK_RIGHT_UP];
                    }
                    else if (stickRy > 0.4f)
                    {
                        button |= keysFlag[(int)InputStatus.Key.STICK_RIGHT_DOWN];
                    }

                    //キーボードからの入力.
                    if ((keybord & keysFlag[(int)InputStatus.Key.STICK_RIGHT_LEFT]) != 0)
                    {
                        stickRx = -1.0f;
                        button |= keysFlag[(int)InputStatus.Key.STICK_RIGHT_LEFT];
                    }
                    else if ((keybord & keysFlag[(int)InputStatus.Key.STICK_RIGHT_RIGHT]) != 0)
                    {
                        stickRx = 1.0f;
                        button |= keysFlag[(int)InputStatus.Key.STICK_RIGHT_RIGHT];
                    }
                    if ((keybord & keysFlag[(int)InputStatus.Key.STICK_RIGHT_UP]) != 0)
                    {
                        stickRy = -1.0f;
                        button |= keysFlag[(int)InputStatus.Key.STICK_RIGHT_UP];
                    }
                    else if ((keybord & keysFlag[(int)InputStatus.Key.STICK_RIGHT_DOWN]) != 0)
                    {
                        stickRy = 1.0f;
                        button |= keysFlag[(int)InputStatus.Key.STICK_RIGHT_DOWN];
                    }

                    //十字キー.
                    if (player.GetButton("Dpad Left"))
                    {
                        button |= keysFlag[(int)InputStatus.Key.DPAD_LEFT];
                    }
                    else if (player.GetButton("Dpad Right"))
                    {
                        button |= keysFlag[(int)InputStatus.Key.DPAD_RIGHT];
                    }
                    if (player.GetButton("Dpad Up"))
                    {
                        button |= keysFlag[(int)InputStatus.Key.DPAD_UP];
                    }
                    else if (player.GetButton("Dpad Down"))
                    {
                        button |= keysFlag[(int)InputStatus.Key.DPAD_DOWN];
                    }

                    //トリガー
                    analogTriggerL = player.GetAxis("LT");
                    analogTriggerR = player.GetAxis("RT");
                    // The trigger counts as a pressed L2 or R2 only above half travel, while the
                    // analog value is still pushed unchanged.
                    if (analogTriggerL > 0.5f)
                    {
                        button |= keysFlag[(int)InputStatus.Key.TRIGGER_L2];
                    }
                    if (analogTriggerR > 0.5f)
                    {
                        button |= keysFlag[(int)InputStatus.Key.TRIGGER_R2];
                    }

                    //抜いた時の何かのシステム対策
                    if (keybord == 0 && button != 0 && iconType == InputStatus.IconType.Keybord)
                    {
                        isRefresh = true;
                    }
                }
            }

            /////////////////////////////////PS4 × Keyboard.

            if (ID == 0 && isKeyboardActive && ((button & keysFlag[(int)InputStatus.Key.BUTTON_A]) != 0 || (button & keysFlag[(int)InputStatus.Key.BUTTON_B]) != 0))
            {
                if (IsDualShock)
                {
                    iconType = InputStatus.IconType.PS4;
                }
                else
                {
                    iconType = InputStatus.IconType.PC;
                }

            }

            //////////////////////////////////
            if (iconType == InputStatus.IconType.PS4 && InputController.Instance.Language == DefineEnum.LANGUAGE.JAPANESE)
            {
                if ((keybord & keysFlag[(int)InputStatus.Key.BUTTON_A]) != 0 ||
                            (button & keysFlag[(int)InputStatus.Key.BUTTON_B]) != 0)
                {
                    isSelect = true;
                }
                if ((keybord & keysFlag[(int)InputStatus.Key.BUTTON_B]) != 0 ||
                            (button & keysFlag[(int)InputStatus.Key.BUTTON_A]) != 0)
                {
                    isCancel = true;
                }
            }
            else
            {
                if ((keybord & keysFlag[(int)InputStatus.Key.BUTTON_A]) != 0 ||
                            (button & keysFlag[(int)InputStatus.Key.BUTTON_A]) != 0)
                {
                    isSelect = true;
                }
                if ((keybord & keysFlag[(int)InputStatus.Key.BUTTON_B]) != 0 ||
                            (button & keysFlag[(int)InputStatus.Key.BUTTON_B]) != 0)
                {
                    isCancel = true;
                }
            }

            //////////////////////////////////

            if (keybord != 0)
            {
                isKeyboardActive = true;
            }
            else if (keybord == 0 && button != 0)
            {
                isKeyboardActive = false;
            }

            // Keyboard bits are merged only after the source checks above, so those checks see pad
            // bits alone.
            button |= keybord;

            PushL2Trigger(analogTriggerL);
            PushR2Trigger(analogTriggerR);
            PushStickLeft(stickLx, -stickLy);
            PushStickRight(stickRx, -stickRy);

            PushButton(button);
            // Raw keyboard bits are pushed separately as well as inside the merged button mask.
            PushKeyboard(keybord);

            PushSelectCancel(isSelect, isCancel);
        }
    }
}
