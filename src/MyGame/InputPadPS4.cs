/*
 * Reads a PS4 pad through Unity's legacy Input API and fills InputPadBase's per-frame buffers
 * using its own button and axis tables. Start calls Refresh to build key codes and axis names from
 * ID, then enables input. Each Tick samples buttons, turns stick, d-pad and trigger positions into
 * direction and trigger bits, and pushes the values into the current buffer slot. Vibration runs a
 * coroutine that waits out the given duration in unscaled time and replaces any timer still
 * running.
 */
using System;
using UnityEngine;

namespace MyGame
{
    /// <summary>
    /// PS4用コントローラー入力クラス
    /// </summary>
    public class InputPadPS4 : InputPadBase
    {
        /// <summary>各ボタンのキーコードPS4側 </summary>
        private static readonly int[] KeyMapPlatformIndex = new int[]
        {
            0,// Button02,
            1,// Button03,
            2,// Button01,
            3,// Button04,
            4,// Button05,
            5,// Button07,
            13,// Button13,
            6,// Button09,
            8,// Button11,
            9,// Button10,
            22,// Button14,
            21,// Button15,
            23,// search,
        };

        /// <summary>各スティックのキーコードPS4側 </summary>
        private static readonly int[] AxisPlatformIndex = new int[]
        {
            0,// Left Axis X,
            1,// Left Axis Y,
            3,// Right Axis X,
            4,// Right Axis Y,
            5,// View Axis X,
            6,// View Axis Y,
            7,// L2,
            2,// R2,
        };

        /// <summary>
        /// Eight names filled by Refresh in AxisPlatformIndex order; unlike the PC pad, L2 and R2
        /// read separate axes, 7 and 2.
        /// </summary>
        private string[] axisName = new string[8];

        /// <summary>入力デバイスのタイプ </summary>
        public override InputStatus.PadType PadType
        {
            get { return InputStatus.PadType.PS4; }
        }

        /// <summary>アイコンの種類 </summary>
        public override InputStatus.IconType IconType
        {
            get { return InputStatus.IconType.PS4; }
        }

        /// <summary>コントローラーの接続しているか </summary>
        public override bool IsConnectPad
        {
            get
            {
                // Reports not connected whatever joysticks Unity lists.
                return false;
            }
        }

        // バイブレーションコルーチン
        System.Collections.IEnumerator ieVibration = null;

        /// <summary>バイブレーションの設定 </summary>
        public override void Vibration(float time)
        {
            // The previous timer is stopped first so repeated calls never leave two running; when
            // IsVibration is false the old timer is stopped and no new one starts.
            if (this.ieVibration != null)
            {
                StopCoroutine(this.ieVibration);
            }
            if (this.IsVibration)
            {
                this.ieVibration = IVibration(time);
                StartCoroutine(this.ieVibration);
            }
        }

        /// <summary>バイブレーションのループ管理 </summary>
        System.Collections.IEnumerator IVibration(float time)
        {
            // Unscaled time keeps the wait independent of Time.timeScale, so it still ends while
            // timeScale is 0.
            float stime = Time.unscaledTime;

            while (Time.unscaledTime - stime < time)
            {
                yield return null;
            }

            // One more frame is yielded after the duration has elapsed, then the coroutine ends.
            yield return null;
        }

        public override void Refresh()
        {
            // ID 0 gives Joystick1 key codes and Joy1P axis names, as on the PC pad.
            int id = this.ID + 1;
            string axisKeyName = "Joy" + id + "P" + " Axis";
            this.keyCodeList.Clear();
            for (int i = 0; i < InputPadPS4.KeyMapPlatformIndex.Length; ++i)
            {
                // The table maps each KeyMap bit position to a raw joystick button number. For
                // example, bit 6 reads button 13. Button numbers with no joystick key code (such as
                // 23 for bit 12) map to KeyCode.None and are never read as pressed.
                string keyName = "Joystick" + id + "Button" + InputPadPS4.KeyMapPlatformIndex[i];
                this.keyCodeList.Add(System.Enum.IsDefined(typeof(KeyCode), keyName) ? (KeyCode)System.Enum.Parse(typeof(KeyCode), keyName, true) : KeyCode.None);
            }

            for (int i = 0; i < this.axisName.Length; ++i)
            {
                this.axisName[i] = axisKeyName + InputPadPS4.AxisPlatformIndex[i];
            }
        }

        private void Start()
        {
            this.Refresh();
            // Enabled is set only after Refresh, so Tick never samples with empty tables.
            this.Enabled = true;
        }

        /// <summary> キー情報更新 </summary>
        public override void Tick()
        {
            // 無効ならコントローラー入力はしない
            if (this.Enabled == false)
            {
                // While disabled, no Push runs this frame.
                return;
            }

            uint keyInput = 0;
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
                    // As on the PC pad, list position i sets bit i.
                    keyInput |= (uint)(1 << i);
                }
            }

            /// <summary>Lスティックが右or下に倒れている </summary>
            leftx = Input.GetAxis(this.axisName[0]);
            lefty = Input.GetAxis(this.axisName[1]);
            // Same ±0.4 thresholds as the PC pad; the raw stick values are pushed unchanged.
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
            // Unlike on the PC pad, d-pad Y is negated before the checks, so a raw +1 becomes -1
            // and sets StickLeftUp; any nonzero value sets a left-stick direction bit.
            crossy = -crossy;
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
            // R2 is negated, so a raw -0.9 becomes 0.9 and sets the R2 bit; L2 is used as read
            // from its own axis.
            trigger2R = -trigger2R;
            if (trigger2L > 0.5f)
            {
                keyInput |= 1u << (int)InputStatus.KeyMap.L2;
            }
            if (trigger2R > 0.5f)
            {
                keyInput |= 1u << (int)InputStatus.KeyMap.R2;
            }

            /// <summary>スティック、キー情報を保存 </summary>
            this.PushL2Trigger(trigger2L);
            this.PushR2Trigger(trigger2R);
            this.PushStickLeft(leftx, lefty);
            this.PushStickRight(rightx, righty);
            this.PushButton(keyInput);
        }
    }
}
