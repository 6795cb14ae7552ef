/*
 * Input pad for Switch that always reports the Switch icon and Switch pad type and builds the same
 * one-bit-per-key table on Start. Vibration, IsConnectPad and Tick do no device work here:
 * connected is never assigned in this class, and Tick only checks Enabled.
 */
using System.Collections;
using UnityEngine;

namespace MyGame
{
    /// <summary>
    /// 入力.
    /// </summary>
    public class InputPadSwitch : InputPadBase
    {
        ////////////////////////////////////////

        //振動.
        private IEnumerator ieVibration = null;

        ////////////////////////////////////////

        //アイコン.
        InputStatus.IconType iconType = InputStatus.IconType.Switch;
        InputStatus.PadType padType = InputStatus.PadType.Switch;

        // 一度振動を停止させる必要がある.
        bool isVibrationInit = false;

        //Switch.
        uint[] keysFlag = new uint[(int)InputStatus.Key.End];

        /// <summary>
        /// Not read or written by any shown method; padMode is returned by the PadMode property
        /// unchanged.
        /// </summary>
        int npadIdsIndex = -1;
        InputStatus.PadMode padMode;
        bool connected = false;

        ////////////////////////////////////////

        public override bool IsKeybord { get { return false; } }
        public override InputStatus.PadType PadType { get { return padType; } }
        public override InputStatus.IconType IconType { get { return iconType; } }
        public override InputStatus.PadMode PadMode { get { return padMode; } }

        public override bool IsConnectPad
        {
            get
            {
                return connected;
            }
        }

        public override void Vibration(VibrationData data)
        {
        }
        public override void StopVibration()
        {
        }
        IEnumerator IVibration(VibrationData data)
        {
            yield return null;
        }

        public override void Vibration(float time)
        {
        }
        IEnumerator IVibration(float time)
        {
            yield return null;
        }

        /// <summary>
        /// リフレッシュ.
        /// </summary>
        public override void Refresh()
        {
            if (isVibrationInit)
            {
                StopVibration();
            }
            isVibrationInit = false;
        }

        /// <summary>
        /// 開始.
        /// </summary>
        void Start()
        {
            for (int i = 0; i < (int)InputStatus.Key.End; i++)
            {
                // Key index i maps to bit i, for example key 2 gives 4.
                keysFlag[i] = (uint)(1 << i);
            }

            //初期化.
            Refresh();

            //使用できる.
            Enabled = true;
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
        }
    }
}
