/*
 * Buffers one controller's input frame by frame so game code can ask for the current state and
 * also for presses and releases between frames. Derived pad classes read the device in Tick and
 * write each channel through the protected Push methods into the slot at bufferIndex. LateUpdate
 * then publishes that slot as the newest frame, shifts older frame slots down bufferIndexNow, and
 * advances bufferIndex around a 15-slot ring. Every public query reads only through bufferIndexNow
 * and returns a neutral value while Enabled is false. Awake must allocate the buffers before any
 * Push runs, and RequestClear wipes the button history so held buttons do not count as new
 * presses.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MyGame
{
    /// <summary>
    /// コントローラー入力の基底クラス
    /// </summary>
    public class InputPadBase : MonoBehaviour
    {
        /// <summary>同時に保存しておけるキー情報の数</summary>
        private static readonly int BUFFER_MAX = 15;

        /// <summary>
        /// キーコード情報、各デバイスに各ボタンがどのように関連づけられているか
        /// </summary>
        protected List<KeyCode> keyCodeList = new List<KeyCode>();

        /// <summary>入力バッファ、キーボタン</summary>
        protected uint[] keylistDown = null;
        /// <summary>
        /// Like keylistDown, this holds one uint bitmask per ring slot and is filled by
        /// PushKeyboard; Clear resets keylistDown but leaves this array as it is.
        /// </summary>
        protected uint[] keyboardDown = null;

        /// <summary>入力バッファ、左スティック</summary>
        protected Vector2[] keylistStickLeft = null;

        /// <summary>入力バッファ、右スティック</summary>
        protected Vector2[] keylistStickRight = null;

        /// <summary>入力バッファ、アナログL2</summary>
        protected float[] keylistAnalogL2 = null;

        /// <summary>入力バッファ、アナログR2</summary>
        protected float[] keylistAnalogR2 = null;

        /// <summary>入力バッファ、選択</summary>
        protected bool[] keySelect = null;

        /// <summary>入力バッファ、キャンセル</summary>
        protected bool[] keyCancel = null;

        /// <summary>入力バッファ、左センサ角度</summary>
        protected Vector3[] sensorlistAngleLeft = null;

        /// <summary>入力バッファ、左センサ角速度</summary>
        protected Vector3[] sensorlistAngularVelocityLeft = null;

        /// <summary>入力バッファ、左センサ加速度</summary>
        protected Vector3[] sensorlistAccelerationLeft = null;

        /// <summary>入力バッファ、右センサ角度</summary>
        protected Vector3[] sensorlistAngleRight = null;

        /// <summary>入力バッファ、右センサ角速度</summary>
        protected Vector3[] sensorlistAngularVelocityRight = null;

        /// <summary>入力バッファ、右センサ加速度</summary>
        protected Vector3[] sensorlistAccelerationRight = null;

        /// <summary>
        /// Left sensor orientation per ring slot, filled by PushSensorlistQuaternionLeft; a slot
        /// that was never written holds default(Quaternion), which is all zeros rather than
        /// identity.
        /// </summary>
        protected Quaternion[]  sensorlistQuaternionLeft = null;

        /// <summary>
        /// Right-side counterpart, filled by PushSensorlistQuaternionRight.
        /// </summary>
        protected Quaternion[] sensorlistQuaternionRight = null;
        
        /// <summary>各レイヤのバッファ位置 </summary>
        private int[] bufferIndexNow = new int[4];

        /// <summary>入力バッファ、使用箇所</summary>
        private int bufferIndex = 0;

        /// <summary>入力バッファクリア予約</summary>
        private bool requestedClearBuffer = false;

        /// <summary>バイブレーションの有効設定</summary>
        public bool IsVibration { get; set; }

        /// <summary>バイブレーションの設定</summary>
        public bool PlayVibration { get; set; }
        
        /// <summary>接続数</summary>
        virtual public int ConnectCount
        {
            get
            {
                // Base value used when a derived pad does not override the count.
                return 0;
            }
        }

        /// <summary>ID</summary>
        public int ID { get; set; }

        /// <summary>ボード名</summary>
        public string Name { get; set; }

        /// <summary>バイブレーションの強さ左</summary>
        public int MotorStrengthL
        {
            protected get
            {
                return this.motorStrengthL;
            }
            set
            {
                // Out-of-range strengths are clamped to 0–255, so 300 is stored as 255 and -5 as
                // 0; only derived classes can read the value back, through the protected getter.
                this.motorStrengthL = Mathf.Clamp(value, 0, 255);
            }
        }

        /// <summary>バイブレーションの強さ右</summary>
        public int MotorStrengthS
        {
            protected get
            {
                return this.motorStrengthS;
            }
            set
            {
                // Same clamp as MotorStrengthL, applied to the second motor value.
                this.motorStrengthS = Mathf.Clamp(value, 0, 255);
            }
        }

        /// <summary>バイブレーションの強さ左</summary>
        protected int motorStrengthL = 128;

        /// <summary>バイブレーションの強さ右</summary>
        protected int motorStrengthS = 128;

        /// <summary>コントローラーの接続しているか</summary>
        virtual public bool IsConnectPad
        {
            get
            {
                // Derived pads override this; the base reports no pad connected.
                return false;
            }
        }

        /// <summary>入力デバイスがキーボードかどうかを返す</summary>
        virtual public bool IsKeybord
        {
            get
            {
                return false;
            }
        }

        /// <summary>入力デバイスのタイプを返す</summary>
        virtual public InputStatus.PadType PadType
        {
            get
            {
                // These getters are the defaults a derived pad keeps when it does not override
                // them.
                return InputStatus.PadType.XInput;
            }
        }

        /// <summary>入力デバイスのアイコンタイプを返す</summary>
        virtual public InputStatus.IconType IconType
        {
            get
            {
                return InputStatus.IconType.PC;
            }
        }

        /// <summary>コントローラーのシングル、ダブルモード</summary>
        virtual public InputStatus.PadMode PadMode
        {
            get
            {
                return InputStatus.PadMode.Single;
            }
        }

        /// <summary>入力の有効/無効が設定/取得できる</summary>
        public bool Enabled { get; set; }

        virtual public void Tick()
        {
            // Derived pads override Tick to read the device and fill the current slot through the
            // Push methods; input pushed after this frame's LateUpdate lands in the next slot and
            // is published one frame later.
            return;
        }

        /// <summary>
        /// ライトカラーのリセット
        /// </summary>
        virtual public void ResetLightColor()
        {
            return;
        }

        /// <summary>
        /// ライトカラーの設定
        /// </summary>
        virtual public void LightColor( int red, int green, int blue)
        {
            return;
        }

        /// <summary>
        /// バイブレーション
        /// </summary>
        virtual public void Vibration(float time)
        {
            return;
        }

        /// <summary>
        /// バイブレーション
        /// </summary>
        virtual public void Vibration(VibrationData data)
        {
            return;
        }

        /// <summary>
        /// バイブレーション停止
        /// </summary>
        virtual public void StopVibration()
        {
            return;
        }

        /// <summary>
        /// 更新
        /// </summary>
        virtual public void Refresh()
        {
            // Derived pads rebuild their key-code and axis-name tables here; the base has nothing
            // to rebuild.
            return;
        }

        /// <summary>
        /// 生成時に呼ばれる
        /// キーバッファの初期化
        /// </summary>
        void Awake()
        {
            // Unity calls Awake before Start, so the buffers exist before a derived Start calls
            // Refresh and enables input; every Push, and every query once Enabled is true, indexes
            // these arrays.
            this.keylistDown = new uint[InputPadBase.BUFFER_MAX];
            this.keyboardDown = new uint[InputPadBase.BUFFER_MAX];
            this.keySelect = new bool[InputPadBase.BUFFER_MAX];
            this.keyCancel = new bool[InputPadBase.BUFFER_MAX];
            this.keylistStickLeft = new Vector2[InputPadBase.BUFFER_MAX];
            this.keylistStickRight = new Vector2[InputPadBase.BUFFER_MAX];
            this.keylistAnalogL2 = new float[InputPadBase.BUFFER_MAX];
            this.keylistAnalogR2 = new float[InputPadBase.BUFFER_MAX];
            this.sensorlistAngleLeft = new Vector3[InputPadBase.BUFFER_MAX];
            this.sensorlistAngularVelocityLeft = new Vector3[InputPadBase.BUFFER_MAX];
            this.sensorlistAccelerationLeft = new Vector3[InputPadBase.BUFFER_MAX];
            this.sensorlistAngleRight = new Vector3[InputPadBase.BUFFER_MAX];
            this.sensorlistAngularVelocityRight = new Vector3[InputPadBase.BUFFER_MAX];
            this.sensorlistAccelerationRight = new Vector3[InputPadBase.BUFFER_MAX];
            this.sensorlistQuaternionLeft = new Quaternion[InputPadBase.BUFFER_MAX];
            this.sensorlistQuaternionRight = new Quaternion[InputPadBase.BUFFER_MAX];
            // New arrays already hold zeros; this loop sets each vector and quaternion slot to its
            // default explicitly, and for Quaternion that default is (0,0,0,0), not identity.
            for (int i = 0; i < InputPadBase.BUFFER_MAX; ++i)
            {
                this.keylistStickLeft[i] = default( Vector2);
                this.keylistStickRight[i] = default(Vector2);
                this.sensorlistAngleLeft[i] = default(Vector3);
                this.sensorlistAngularVelocityLeft[i] = default(Vector3);
                this.sensorlistAccelerationLeft[i] = default(Vector3);
                this.sensorlistAngleRight[i] = default(Vector3);
                this.sensorlistAngularVelocityRight[i] = default(Vector3);
                this.sensorlistAccelerationRight[i] = default(Vector3);
                this.sensorlistQuaternionLeft[i] = default(Quaternion);
                this.sensorlistQuaternionRight[i] = default(Quaternion);
            }
        }

        /// <summary>
        /// 入力バッファクリア予約
        /// </summary>
        public void RequestClear()
        {
            // Clears at once, so until the next PushButton every button query reads an all-zero
            // slot, and because every history index now points to slot 0 no edge can be detected.
            // The flag then makes LateUpdate clear again after its rotation, which drops whatever
            // was pushed for this frame.
            this.Clear();
            this.requestedClearBuffer = true;
        }

        /// <summary>
        /// 入力バッファ内を全てクリアする
        /// </summary>
        private void Clear()
        {
            // Only the button bitmask ring and the indices are reset; sticks, triggers, sensors,
            // select/cancel flags and keyboardDown keep their slot contents.
            for (int i = 0; i < this.keylistDown.Length; ++i)
            {
                this.keylistDown[i] = 0;
            }
            for (int i = 0; i < this.bufferIndexNow.Length; ++i)
            {
                // With every history entry on slot 0, entries [0] and [1] name the same slot, so
                // IsDown, IsDownPF, IsUp, IsAnyDown, IsSelect and IsCancel all return false until
                // two different slots have been published.
                this.bufferIndexNow[i] = 0;
            }
            // Writing restarts at slot 0. The next LateUpdate publishes slot 0 while [1] is still
            // 0, so a button held through the clear reports IsPush but not IsDown. Edge checks
            // resume one frame later, when slot 1 is published.
            this.bufferIndex = 0;
        }

        /// <summary>
        /// 指定したキーが押し続けられている
        /// </summary>
        /// <param name="key">キー情報</param>
        /// <returns>true / false を返す</returns>
        public bool IsPush(InputStatus.KeyMap key)
        {
            if (this.Enabled == false)
            {
                return false;
            }

            // The KeyMap value is a bit position in the newest published mask; for example, key
            // value 3 tests the mask against 8.
            if ((this.keylistDown[this.bufferIndexNow[0]] & (1 << (int)key)) != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 何かのキーが続けられている
        /// </summary>
        /// <returns>true / false を返す</returns>
        public bool IsAnyPush()
        {
            if (this.Enabled == false)
            {
                return false;
            }

            // Any nonzero bit counts, including the direction bits the shown pads derive from
            // stick and d-pad thresholds.
            if (this.keylistDown[this.bufferIndexNow[0]] != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 何かのキーが押された
        /// </summary>
        /// <returns>true / false を返す</returns>
        public bool IsAnyDown()
        {
            if (this.Enabled == false)
            {
                return false;
            }

            // True only when the previous frame had no bits at all and the newest has some. With
            // 0b0001 held and then 0b0011, pressing a second button returns false.
            if (this.keylistDown[this.bufferIndexNow[1]] == 0 && this.keylistDown[this.bufferIndexNow[0]] != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 指定したキーが押された
        /// </summary>
        /// <param name="key">キー情報</param>
        /// <returns>true / false を返す</returns>
        public bool IsDown(InputStatus.KeyMap key)
        {
            if (this.Enabled == false)
            {
                return false;
            }

            // Rising edge: the bit is clear in the previous frame ([1]) and set in the newest
            // ([0]). For key 2, masks 0b001 then 0b101 give true, while 0b101 then 0b101 give
            // false.
            if ((this.keylistDown[this.bufferIndexNow[1]] & (1 << (int)key)) == 0 && (this.keylistDown[this.bufferIndexNow[0]] & (1 << (int)key)) != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 指定したキーが直近2フレームの間に押された
        /// </summary>
        /// <param name="key">キー情報</param>
        /// <returns>true / false を返す</returns>
        public bool IsDownPF(InputStatus.KeyMap key)
        {
            if (this.Enabled == false)
            {
                return false;
            }

            // The first check is the same edge as IsDown. The second accepts an edge one frame
            // earlier, between [2] and [1], so one press is reported on two consecutive frames.
            if ((this.keylistDown[this.bufferIndexNow[1]] & (1 << (int)key)) == 0 && (this.keylistDown[this.bufferIndexNow[0]] & (1 << (int)key)) != 0)
            {
                return true;
            }
            if ((this.keylistDown[this.bufferIndexNow[2]] & (1 << (int)key)) == 0 && (this.keylistDown[this.bufferIndexNow[1]] & (1 << (int)key)) != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 指定したキーが押されなくなった
        /// </summary>
        /// <param name="key">キー情報</param>
        /// <returns>true / false を返す</returns>
        public bool IsUp(InputStatus.KeyMap key)
        {
            if (this.Enabled == false)
            {
                return false;
            }

            // Falling edge: the bit is set in the previous frame and clear in the newest.
            if ((this.keylistDown[this.bufferIndexNow[1]] & (1 << (int)key)) != 0 && (this.keylistDown[this.bufferIndexNow[0]] & (1 << (int)key)) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 指定したスティックの移動量を返す
        /// </summary>
        /// <param name="key">キー情報</param>
        /// <returns>デフォルトは Vector2.zero</returns>
        public Vector2 GetAxis(InputStatus.StickMap key)
        {
            if (this.Enabled == false)
            {
                return Vector2.zero;
            }

            // Any StickMap value other than StickLeft reads the right stick; values come back as
            // pushed, with no dead zone applied here.
            if (key == InputStatus.StickMap.StickLeft)
            {
                return this.keylistStickLeft[this.bufferIndexNow[0]];
            }

            return this.keylistStickRight[this.bufferIndexNow[0]];
        }


        public float GetAxisMagnitude(InputStatus.StickMap key)
        {
            if (this.Enabled == false)
            {
                return 0;
            }

            if (key == InputStatus.StickMap.StickLeft)
            {
                // Returns the squared length, not the length: (0.6, 0.8) gives 1.0 and (0.3, 0.4)
                // gives 0.25, so any threshold compared with it must be squared too.
                return this.keylistStickLeft[this.bufferIndexNow[0]].sqrMagnitude;
            }

            return this.keylistStickRight[this.bufferIndexNow[0]].sqrMagnitude;
        }

        /// <summary>
        /// 指定したスティックが押されているか
        /// </summary>
        /// <param name="key">キー情報</param>
        /// <returns>true / false を返す</returns>
        public bool IsAxis(InputStatus.StickMap key)
        {
            if (this.Enabled == false)
            {
                return false;
            }

            if (key == InputStatus.StickMap.StickLeft)
            {
                // Any nonzero component counts, so (0.01, 0) returns true; the 0.4 threshold that
                // the shown pads use for direction bits does not apply here.
                return (this.keylistStickLeft[this.bufferIndexNow[0]].x != 0 || this.keylistStickLeft[this.bufferIndexNow[0]].y != 0);
            }
            return (this.keylistStickRight[this.bufferIndexNow[0]].x != 0 || this.keylistStickRight[this.bufferIndexNow[0]].y != 0);
        }

        /// <summary>
        /// アナログL2の入力値取得
        /// </summary>
        /// <returns>アナログの押し込み具合（０〜１）</returns>
        public float GetAnalogL2()
        {
            if (this.Enabled == false)
            {
                return 0f;
            }
            // Returns the newest pushed value as is; the PC and PS4 pads push different transforms
            // of their trigger axes.
            return this.keylistAnalogL2[this.bufferIndexNow[0]];
        }
        /// <summary>
        /// アナログR2の入力値取得
        /// </summary>
        /// <returns>アナログの押し込み具合（０〜１）</returns>
        public float GetAnalogR2()
        {
            if (this.Enabled == false)
            {
                return 0f;
            }
            return this.keylistAnalogR2[this.bufferIndexNow[0]];
        }
        /// <summary>
        /// センサー角度取得
        /// </summary>
        /// <returns>センサー角度</returns>
        public Vector3 GetSensorAngle(InputStatus.SensorIndex key)
        {
            if (this.Enabled == false)
            {
                return Vector3.zero;
            }
            // Any SensorIndex other than Left selects the right sensor; the other sensor getters
            // follow the same rule.
            if (key == InputStatus.SensorIndex.Left)
            {
                return this.sensorlistAngleLeft[this.bufferIndexNow[0]];
            }
            return this.sensorlistAngleRight[this.bufferIndexNow[0]];
        }
        /// <summary>
        /// センサー角速度取得
        /// </summary>
        /// <returns>センサー角速度</returns>
        public Vector3 GetSensorAngularVelocity(InputStatus.SensorIndex key)
        {
            if (this.Enabled == false)
            {
                return Vector3.zero;
            }
            if (key == InputStatus.SensorIndex.Left)
            {
                return this.sensorlistAngularVelocityLeft[this.bufferIndexNow[0]];
            }
            return this.sensorlistAngularVelocityRight[this.bufferIndexNow[0]];
        }
        /// <summary>
        /// センサー加速度取得
        /// </summary>
        /// <returns>センサー加速度</returns>
        public Vector3 GetSensorAcceleration(InputStatus.SensorIndex key)
        {
            if (this.Enabled == false)
            {
                return Vector3.zero;
            }
            if (key == InputStatus.SensorIndex.Left)
            {
                return this.sensorlistAccelerationLeft[this.bufferIndexNow[0]];
            }
            return this.sensorlistAccelerationRight[this.bufferIndexNow[0]];
        }

        public Quaternion GetSensorQuaternion(InputStatus.SensorIndex key)
        {
            if (this.Enabled == false)
            {
                // While disabled this returns identity, whereas an unwritten slot holds the
                // all-zero default.
                return Quaternion.identity;
            }
            if (key == InputStatus.SensorIndex.Left)
            {
                return this.sensorlistQuaternionLeft[this.bufferIndexNow[0]];
            }
            return this.sensorlistQuaternionRight[this.bufferIndexNow[0]];
        }

        /// <summary>
        /// Updateより後に呼ばれる
        /// バッファ情報の更新を行う
        /// </summary>
        void LateUpdate()
        {
            // Shifts the history back one frame, working from the oldest entry down so that no
            // value is copied twice; entry 0 is overwritten just below.
            for (int i = bufferIndexNow.Length-1; i > 0 ; --i)
            {
                bufferIndexNow[i] = bufferIndexNow[i - 1];
            }
            // Publishes the slot the Push methods filled this frame and moves writing to the next
            // ring slot. For example, with history [4,3,2,1] and bufferIndex 5, history becomes
            // [5,4,3,2] and writing moves to 6; from 14 it wraps to 0.
            this.bufferIndexNow[0] = this.bufferIndex;
            this.bufferIndex = (this.bufferIndex + 1) % InputPadBase.BUFFER_MAX;

            // 入力バッファクリア
            if (this.requestedClearBuffer)
            {
                // The deferred clear runs after the rotation, so this frame's pushed buttons are
                // discarded and writing restarts at slot 0.
                this.requestedClearBuffer = false;
                this.Clear();
            }
        }

        /// <summary>決定ボタンが押された時に呼ばれる</summary>
        /// <returns>true / false を返す</returns>
        public bool IsSelect()
        {
            if (this.Enabled == false)
            {
                return false;
            }

            // Rising edge of the flag written by PushSelectCancel rather than of a KeyMap bit;
            // IsCancel does the same for the cancel flag.
            return (this.keySelect[this.bufferIndexNow[0]] && !this.keySelect[this.bufferIndexNow[1]]);
        }

        /// <summary>キャンセルボタンが押された時に呼ばれる</summary>
        /// <returns>true / false を返す</returns>
        public bool IsCancel()
        {
            if (this.Enabled == false)
            {
                return false;
            }

            return (this.keyCancel[this.bufferIndexNow[0]] && !this.keyCancel[this.bufferIndexNow[1]]);
        }

        /// <summary>
        ///  L2トリガー情報をバッファに保存
        /// </summary>
        /// <param name="value">L2トリガー情報</param>
        protected void PushL2Trigger(float value)
        {
            // Every Push writes the slot at bufferIndex, which no query reads until LateUpdate
            // publishes it; pushing twice in one frame keeps only the last value.
            this.keylistAnalogL2[this.bufferIndex] = value;
        }

        /// <summary>
        /// R2トリガー情報をバッファに保存
        /// </summary>
        /// <param name="value">R2トリガー情報</param>
        protected void PushR2Trigger(float value)
        {
            this.keylistAnalogR2[this.bufferIndex] = value;
        }

        /// <summary>
        /// 左スティック情報をバッファに保存
        /// </summary>
        /// <param name="x">X軸</param>
        /// <param name="y">Y軸</param>
        protected void PushStickLeft(float x, float y)
        {
            // Elements of a struct array are variables, so assigning .x and .y changes the stored
            // Vector2 in place.
            this.keylistStickLeft[this.bufferIndex].x = x;
            this.keylistStickLeft[this.bufferIndex].y = y;
        }

        /// <summary>
        /// 右スティック情報をバッファに保存
        /// </summary>
        /// <param name="x">X軸</param>
        /// <param name="y">Y軸</param>
        protected void PushStickRight(float x, float y)
        {
            this.keylistStickRight[this.bufferIndex].x = x;
            this.keylistStickRight[this.bufferIndex].y = y;
        }

        /// <summary>
        /// キー情報をバッファに保存
        /// </summary>
        /// <param name="value">キー情報</param>
        protected void PushButton(uint value)
        {
            // Bit n set means KeyMap value n is held; IsPush, IsDown, IsDownPF, IsUp, IsAnyPush
            // and IsAnyDown all test these bits.
            this.keylistDown[this.bufferIndex] = value;
        }

        /// <summary>
        /// キー情報をバッファに保存
        /// </summary>
        /// <param name="value">キー情報</param>
        protected void PushKeyboard(uint value)
        {
            this.keyboardDown[this.bufferIndex] = value;
        }

        /// <summary>
        /// 選択、キャンセルボタンをバッファに保存
        /// </summary>
        /// <param name="select">選択</param>
        /// <param name="cancel">キャンセル</param>
        protected void PushSelectCancel(bool select,bool cancel)
        {
            // Stored apart from the button mask; only IsSelect and IsCancel read these flags.
            this.keySelect[this.bufferIndex] = select;
            this.keyCancel[this.bufferIndex] = cancel;
        }

        /// <summary>
        /// 左センサの角度をバッファに保存
        /// 角度をオイラーで保存します。
        /// </summary>
        /// <param name="x">角度X軸</param>
        /// <param name="y">角度Y軸</param>
        /// <param name="z">角度Z軸</param>
        protected void PushSensorAngleLeft(float x,float y,float z)
        {
            // Angles are stored exactly as given, and each component write changes the stored
            // Vector3 in place, as the stick pushes do.
            this.sensorlistAngleLeft[this.bufferIndex].x = x;
            this.sensorlistAngleLeft[this.bufferIndex].y = y;
            this.sensorlistAngleLeft[this.bufferIndex].z = z;
        }

        /// <summary>
        /// 左センサの角速度をバッファに保存
        /// </summary>
        /// <param name="x">X軸</param>
        /// <param name="y">Y軸</param>
        /// <param name="z">Z軸</param>
        protected void PushSensorAngularVelocityLeft(float x, float y, float z)
        {
            this.sensorlistAngularVelocityLeft[this.bufferIndex].x = x;
            this.sensorlistAngularVelocityLeft[this.bufferIndex].y = y;
            this.sensorlistAngularVelocityLeft[this.bufferIndex].z = z;
        }

        /// <summary>
        /// 左センサの加速度をバッファに保存
        /// </summary>
        /// <param name="x">X軸</param>
        /// <param name="y">Y軸</param>
        /// <param name="z">Z軸</param>
        protected void PushSensorAccelerationLeft(float x, float y, float z)
        {
            this.sensorlistAccelerationLeft[this.bufferIndex].x = x;
            this.sensorlistAccelerationLeft[this.bufferIndex].y = y;
            this.sensorlistAccelerationLeft[this.bufferIndex].z = z;
        }

        /// <summary>
        /// 右センサの角度をバッファに保存
        /// 角度をオイラーで保存します。
        /// </summary>
        /// <param name="x">角度X軸</param>
        /// <param name="y">角度Y軸</param>
        /// <param name="z">角度Z軸</param>
        protected void PushSensorAngleRight(float x, float y, float z)
        {
            this.sensorlistAngleRight[this.bufferIndex].x = x;
            this.sensorlistAngleRight[this.bufferIndex].y = y;
            this.sensorlistAngleRight[this.bufferIndex].z = z;
        }

        /// <summary>
        /// 右センサの角速度をバッファに保存
        /// </summary>
        /// <param name="x">X軸</param>
        /// <param name="y">Y軸</param>
        /// <param name="z">Z軸</param>
        protected void PushSensorAngularVelocityRight(float x, float y, float z)
        {
            this.sensorlistAngularVelocityRight[this.bufferIndex].x = x;
            this.sensorlistAngularVelocityRight[this.bufferIndex].y = y;
            this.sensorlistAngularVelocityRight[this.bufferIndex].z = z;
        }

        /// <summary>
        /// 右センサの加速度をバッファに保存
        /// </summary>
        /// <param name="x">X軸</param>
        /// <param name="y">Y軸</param>
        /// <param name="z">Z軸</param>
        protected void PushSensorAccelerationRight(float x, float y, float z)
        {
            this.sensorlistAccelerationRight[this.bufferIndex].x = x;
            this.sensorlistAccelerationRight[this.bufferIndex].y = y;
            this.sensorlistAccelerationRight[this.bufferIndex].z = z;
        }

        protected void PushSensorlistQuaternionLeft(float x, float y, float z,float w)
        {
            // Set mutates the array element in place and stores x, y, z and w exactly as passed.
            this.sensorlistQuaternionLeft[this.bufferIndex].Set(x, y, z, w);
        }

        protected void PushSensorlistQuaternionRight(float x, float y, float z, float w)
        {
            this.sensorlistQuaternionRight[this.bufferIndex].Set(x, y, z, w);
        }
    }
}
