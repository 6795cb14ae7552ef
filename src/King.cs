/*
 * Drives an animated king character on a Unity UI canvas, built from a face (mask, eyes, mouth
 * sprites and face-trim patterns) and a background behind it. Callers start each part with
 * gYm_KingRequest or gYm_KingBackRequest, steer it with the move, face, mouth and alpha setters,
 * and end it with the erase or kill calls; 65535 in u16Id or u16IdBack marks that part as not
 * running. Update runs fixed 1/60-second ticks that first advance state (sKingBackCtrl, sKingCtrl)
 * and then push it into transforms and colours (sKingBackDisp, sKingDisp). The face waits for the
 * background's opening frames before it shows, and both parts freeze while sCheckPause reports a
 * pause.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;

public class King : MonoBehaviour {

    #region 定数/列挙型

    /// <summary>
    /// Face opening progress runs from 0 to one less than this, so 0..19, one step per tick.
    /// </summary>
    private const int _FACE_MAX_PTN = 20;
    private const int _EYE_CLOSE_TIME = 5;
    private const float _UPDOWN_RANGE = 8.0f;
    private const int _UPDOWN_TIME = 120;
    /// <summary>
    /// Per-tick step for clocks: most counters gain 0.5 per 1/60-second tick, which is 30 units per
    /// second. Move durations are divided by it, so a time of 10 becomes 20 ticks.
    /// </summary>
    private const float fpsMul = 0.5f;
    private const int _BACK_MAX_PTN = 32;
    private const int _BACK_TIME_SCALE = 10;
    private const float _BACK_SCALE = 1.0f;
    private const float _BACK_STEP_SCALE = 0.1f;
    private const int _BACK_TIME_START = 0;
    /// <summary>
    /// The background grows or shrinks by 0.05 per tick while s32BackTime is at most this value;
    /// from 0.5 to 10.0 that is 20 ticks, taking scale from 0 to 1 or from 1 to 0.
    /// </summary>
    private const float _BACK_TIME_END = 10.0f;
    private const float _BACK_ROT_DELTA = 45.0f;
    /// <summary>
    /// s32BackFrame must reach this before a fresh face may animate or show; at 0.5 per tick that
    /// is 26 ticks after the background request.
    /// </summary>
    private const int _APPEAR_TIME = 13;
    /// <summary>
    /// Used twice: the limit of the spin-only phase of a background erase (s32BackFrame below 15),
    /// and the face pattern at which the face mask reaches full size.
    /// </summary>
    private const int _BACK_ERASE_TIME = 15;

    private enum _EYE_MODE {
        _EYE_MODE_OPEN,
        _EYE_MODE_CLOSE
    }

    #endregion

    #region 宣言部

    [SerializeField]
    private GameObject objFace;
    [SerializeField]
    public GameObject objMask;
    [SerializeField]
    private GameObject objBack;
    [SerializeField]
    private GameObject[] objMouth;
    [SerializeField]
    private GameObject[] objEye;
    [SerializeField]
    private GameObject[] objFacePattern;
    [SerializeField]
    private GameObject objKing;
    public GameObject objBigMouth;
    public GameObject objBigEye;
    public GameObject objBigFace;
    public GameObject objBigBody;
    public GameObject[] objBigFacePattern;


    /// <summary>
    /// Face clock, +0.5 per king tick; the eye, mouth and face steps run only on ticks where it is
    /// nonzero.
    /// </summary>
    private float s32Time;
    /// <summary>
    /// Background clock, +0.5 per tick, compared with _BACK_TIME_END to switch from scaling to
    /// steady or killed; it stays still during the spin-only phase of an erase.
    /// </summary>
    private float s32BackTime;
    private int su8CrtKingFaceType;
    /// <summary>
    /// One step of a mouth animation: a sprite index, where -1 draws no mouth, and a hold time
    /// counted in pairs of ticks; a negative hold ends the row.
    /// </summary>
    private class _MOUTH_PTN {
        public int s16SprIdx;
        public int s16Wait;
        public _MOUTH_PTN(int spr, int wait){
            s16SprIdx = spr;
            s16Wait = wait;
        }
    }
    private int su8KingSqPlayBlock;
    /// <summary>
    /// Rows indexed by mouth type; ssMouthPtnSmile stands in for rows 0 to 3 when the face type is
    /// 3.
    /// </summary>
    private _MOUTH_PTN[][] ssMouthPtn;
    private _MOUTH_PTN[][] ssMouthPtnSmile;

    private MsgSys sMsgSys;
    private GlobalWork gWork;

    /// <summary>
    /// 65535 means the body is not running; gYm_KingRequest sets it to 0.
    /// </summary>
    private int u16Id;
    private int u16IdBack;
    public int u8SwAppear;
    public int u8SwAppearBack;
    private int u8SwUpDown;
    public int u8Mode;
    public int u8Face;
    private int u8SwMove;
    private int s16MoveTime;
    private Vector2 sPosi;
    private Vector2 sTarget;
    private Vector2 sMoveDelta;
    private int s16BackMoveTime;
    private Vector2 sBackPosi;
    private Vector2 sBackTarget;
    private Vector2 sBackMoveDelta;
    /// <summary>
    /// Shared by both parts: counts background frames for the spin on erase, and gates the face's
    /// first appearance against _APPEAR_TIME.
    /// </summary>
    private float s32BackFrame;
    private int u8SwEraseKing;
    private int u8SwEraseBack;
    private int u8SwErasingKing;
    private int u8SwErasingBack;
    private float f32BackIntensity;
    private float f32FaceAlpha;
    private float f32BackAlpha;
    private float f32BackScale;
    private float f32Scale;
    /// <summary>
    /// Bob phase from 0 to 119, advanced only by sKingDisp_Normal and read by sKingBackDisp, so
    /// both parts bob together.
    /// </summary>
    private int s32UpDownTime;
    /// <summary>
    /// Cursor into time_tbl, kept in 0..15 by sGetKingEyeTime.
    /// </summary>
    private int count;
    /// <summary>
    /// Real time not yet used up by ticks, carried from frame to frame.
    /// </summary>
    private float deltaFrame;

    private KingFace kingFace = new KingFace();

    private KingBack kingBack = new KingBack();

    #region クラス
    private class KingFace {
        /// <summary>
        /// Face opening progress, 0..19; held at -1 while the face waits for the background, which
        /// keeps the face mask hidden.
        /// </summary>
        public int s16FacePtn;
        public int u8EyeMode;
        public int s16EyeTime;
        public int u8Reverse;
        public int u8MouthAct;
        public int u8MouthType;
        public int u8MouthOpen;
        public int s16MouthTimer;
        public float f32MouthAlpha;
        public _MOUTH_PTN[] psMouthPtn;
        /// <summary>
        /// Index of the current step in psMouthPtn.
        /// </summary>
        public int _psMouthPtn;
        public KingFace() {
            psMouthPtn = null;
            _psMouthPtn = 0;
        }
    }
    private class KingBack {
        public float f32Scale;
        public float f32Zangle;
        /// <summary>
        /// Float frame counter: +0.5 per tick, wrapping to 0 at 32.
        /// </summary>
        public float s16Ptn;
        public int u8Reverse;
    }
    #endregion

    #endregion

    /// <summary>
    /// Open-eye durations in ticks, read in a cycle by sGetKingEyeTime.
    /// </summary>
    private int[] time_tbl = new int[]{
        30, 15, 60, 70,
        65, 45, 80, 15,
        35, 55, 20, 75,
        15, 40, 60, 25
    };


    void Awake() {
        // Each row ends with a step whose hold is -1. The trailing nulls are never reached,
        // because sActMouth wraps to step 0 on meeting that step.
        ssMouthPtn = new _MOUTH_PTN[][]{
            // C0_テストETC.txt から
            new _MOUTH_PTN[]{ new _MOUTH_PTN(-1, 4), new _MOUTH_PTN(18, 4), new _MOUTH_PTN(-1, -1), null, null, null, null, null,},
            new _MOUTH_PTN[]{ new _MOUTH_PTN(-1, 4), new _MOUTH_PTN(18, 4), new _MOUTH_PTN(-1, 4), new _MOUTH_PTN(19, 4), new _MOUTH_PTN(-1, -1), null, null, null},
            new _MOUTH_PTN[]{ new _MOUTH_PTN(-1, 4), new _MOUTH_PTN(20, 4), new _MOUTH_PTN(-1, -1), null, null, null, null, null ,},
            new _MOUTH_PTN[]{ new _MOUTH_PTN(-1, 4), new _MOUTH_PTN(18, 4), new _MOUTH_PTN(19, 4), new _MOUTH_PTN(20, 4), new _MOUTH_PTN(19, 4), new _MOUTH_PTN(18, 4), new _MOUTH_PTN(-1, -1), null},
            new _MOUTH_PTN[]{ new _MOUTH_PTN(28, 4), new _MOUTH_PTN(-1, -1), null, null, null, null, null, null ,}
        };
        ssMouthPtnSmile = new _MOUTH_PTN[][]{
            // C0_テストETC.txt から
            new _MOUTH_PTN[]{ new _MOUTH_PTN(-1, 4), new _MOUTH_PTN(25, 4), new _MOUTH_PTN(-1, -1), null, null, null, null, null,},
            new _MOUTH_PTN[]{ new _MOUTH_PTN(-1, 4), new _MOUTH_PTN(25, 4), new _MOUTH_PTN(-1, 4), new _MOUTH_PTN(26, 4), new _MOUTH_PTN(-1, -1), null, null, null},
            new _MOUTH_PTN[]{ new _MOUTH_PTN(-1, 4), new _MOUTH_PTN(27, 4), new _MOUTH_PTN(-1, -1), null, null, null, null, null ,},
            new _MOUTH_PTN[]{ new _MOUTH_PTN(-1, 4), new _MOUTH_PTN(25, 4), new _MOUTH_PTN(26, 4), new _MOUTH_PTN(27, 4), new _MOUTH_PTN(26, 4), new _MOUTH_PTN(25, 4), new _MOUTH_PTN(-1, -1), null},
        };

        // sMsgSys must be fetched before gYm_KingInit, which reaches sMsgSys.canvasGroup through
        // gYm_KingSetAlpha.
        gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        sMsgSys = GetComponent<MsgSys>();

        gYm_KingInit();
        // Cleared after init so the alpha pulse in Update stays off until gYm_KingSetAlpha is
        // called with a value other than 0 or 1.
        maxAlpha = 0;
        alphaSpeed = 0;
        alphaBase = 0;
        // Starting at one full tick makes the first Update run a tick at once.
        deltaFrame = (1F / 60F);
        // The face mask starts at zero size and the background fully transparent, so nothing shows
        // before a request.
        objMask.transform.localScale = new Vector3(0, 0, 0);
        objBack.GetComponent<Image>().color = new Color(0, 0, 0, 0);
    }


    //////////////////////////////////////////////////////////////////////////////////////////
    //	毎フレームの処理
    //////////////////////////////////////////////////////////////////////////////////////////
    void Update() {
        deltaFrame += Time.deltaTime;

        // Each 1/60 s of elapsed time runs one tick: a 30 ms frame runs one tick and carries about
        // 13.3 ms, and a long frame runs several ticks to catch up. Control runs before display,
        // so each display shows that tick's state.
        while (deltaFrame >= 1F / 60F) {
            deltaFrame -= 1F / 60F;

            if (u16IdBack != 65535) {
                sKingBackCtrl();                        // キング背景部分処理
            }

            if (u16Id != 65535) {
                sKingCtrl();                    // キング本体処理
            }
            if (u16IdBack != 65535) {
                sKingBackDisp();            // キング背景描画
            }
            sKingDisp();                    // キング本体描画
        }

        // キングポーズ時
        if (sCheckPause() != 0) {
            // キング裏処理
            objBack.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        }

        if (u16Id != 65535) {
            // The message canvas alpha pulses only for a partial alpha. alphaSpeed gains 180
            // degrees per second, so with base 0.4 and maxAlpha 0.2 the alpha swings between 0.2
            // and 0.6 over two seconds.
            if (alphaBase != 1 && alphaBase != 0) {
                alphaSpeed += (360 * 0.5F) * Time.deltaTime;
                float alp = (alphaBase + Mathf.Sin((alphaSpeed * 0.017453293f)) * maxAlpha);
                sMsgSys.canvasGroup.alpha = alp;
            }
        }
    }
    //----------
    //	キング
    //----------
    public void gYm_KingInit() {
        // Returns both parts to not running, with full scale, alpha and intensity, mode 0 and
        // bobbing off; it sets values only and does not touch GameObjects.
        gYm_KingSetScale(1);
        gYm_KingSetAlpha(1);
        gYm_KingBackSetAlpha(1);
        gYm_KingSetMode(0);
        gYm_KingSetUpDown(Define.OFF);
        u8SwEraseKing = Define.OFF;
        u8SwEraseBack = Define.OFF;
        u8SwErasingKing = Define.OFF;
        u8SwErasingBack = Define.OFF;
        u8SwAppear = Define.OFF;
        u8SwAppearBack = Define.OFF;
        u16Id = 65535;								// キング本体タスクID
        u16IdBack = 65535;							// キング背景タスクID
        s16MoveTime = 0;							// キング本体移動処理時間
        s16BackMoveTime = 0;						// キング背景移動処理時間
        gYm_KingSetFaceType(0);
        gYm_KingSetPosi(0, 0);
        gYm_KingBackSetPosi(0, 0);
        sTarget.x = 0;						// キング本体目的地
        sTarget.y = 0;						// キング本体目的地
        sMoveDelta.x = 0;					// キング本体１フレーム毎の移動量
        sMoveDelta.y = 0;					// キング本体１フレーム毎の移動量
        kingBack.f32Scale = 0;
        f32BackScale = 1.0f;												// キング背景加算スケール
        f32BackIntensity = 1.0f;												// キング背景強度
        sBackTarget.x = 0;					// キング背景目的地
        sBackTarget.y = 0;					// キング背景目的地
        sBackMoveDelta.x = 0;				// キング背景１フレーム毎の移動量
        sBackMoveDelta.y = 0;				// キング背景１フレーム毎の移動量

        su8CrtKingFaceType = 255;										// 現在のキングの顔タイプ
    }

    public void gYm_KingSetPriority(int prio) {
    }

    public void gYm_KingBackSetPriority(int prio) {
    }


    public void gYm_KingResetPriority() {
    }

    public void gYm_KingSetMode(int mode) {
        u8Mode = mode;
    }

    public void gYm_KingSetScale(float scale) {
        f32Scale = scale;
    }

    public void gYm_KingSetAngle(float angle) {
    }
    float maxAlpha;
    float alphaSpeed;
    float alphaBase;
    /// <summary>
    /// Applies the alpha to the message canvas group, not to the king images, so f32FaceAlpha stays
    /// 1. It also restarts the pulse in Update with an amplitude of half the alpha.
    /// </summary>
    public void gYm_KingSetAlpha(float alpha) {
        f32FaceAlpha = 1.0f;
        sMsgSys.canvasGroup.alpha = alpha;
        alphaBase = alpha;
        maxAlpha = alpha * 0.5F;
        alphaSpeed = 0;
    }

    public void gYm_KingBackSetAlpha(float alpha) {
        f32BackAlpha = alpha;
    }

    public int gYm_KingCheckErase() {
        return u8SwEraseKing;
    }

    public int gYm_KingBackCheckErase() {
        return u8SwEraseBack;
    }

    public int gYm_KingCheckErasing() {
        return u8SwErasingKing;
    }

    public int gYm_KingBackCheckErasing() {
        return u8SwErasingBack;
    }

    public int gYm_KingCheckTask() {
        return u16Id == 65535 ? Define.FALSE : Define.TRUE;
    }

    public int gYm_KingBackCheckTask() {
        return u16IdBack == 65535 ? Define.FALSE : Define.TRUE;
    }


    /*!-----------------------------------
    //
    //  外部指示(キング消去)
    //
    //  swLevel	0=キル
    //			1=演出
    //
    //-------------------------------------*/
    public void gYm_KingErase(int sw) {
        // sw 0 kills a running body at once. Any other case starts reverse play with the mouth
        // hidden: sActFace counts s16FacePtn down to 0 and then kills the body.
        if (u16Id != 65535 && sw == 0) {
            gYm_KingKill();
        } else {
            s32BackFrame = 0;
            u8SwEraseKing = Define.ON;
            u8SwErasingKing = Define.OFF;
            kingFace.u8MouthAct = Define.OFF;
            kingFace.u8Reverse = Define.ON;
        }
    }

    /*!-----------------------------------
    //
    //  外部指示(キング背景消去)
    //
    //  swLevel	0=キル
    //			1=演出
    //
    //-------------------------------------*/
    public void gYm_KingBackErase(int sw) {
        if (u16IdBack != 65535) {
            if (sw == 0) {
                gYm_KingBackKill();
            } else {
                // Erase with effect resets s32BackTime and s32BackFrame to 0. sKingBackCtrl then
                // spins for about 30 ticks, counting the first idle one, before it shrinks the
                // scale over 20 ticks and kills the background.
                u8SwErasingBack = Define.ON;
                u8SwEraseBack = Define.OFF;
                s32BackFrame = 0;
                kingBack.u8Reverse = Define.ON;
                s32BackTime = _BACK_TIME_START;
            }

        }

    }

    // キング背景明るさ設定
    public void gYm_KingBackSetIntensity(float intensity) {
        // Clamped to 0..1; sKingBackDisp maps 1 to a grey of 128/255.
        if (intensity > 1.0f) {
            intensity = 1.0f;
        }

        if (intensity < 0.0f) {
            intensity = 0.0f;
        }
        f32BackIntensity = intensity;
    }


    // キング背景加算スケール設定
    public void gYm_KingBackSetScale(float scale) {
        if (f32BackScale < 0.0f) {
            f32BackScale = 0.0f;
        }
        f32BackScale = scale;
    }
    // キング背景の位置設定
    public void gYm_KingBackSetPosi(float x, float y) {
        sBackPosi.x = x;
        sBackPosi.y = y;

        // Redraws at once, so the new position shows without waiting for the next tick.
        sKingBackDisp();
    }

    // キング背景の位置指定
    public void gYm_KingBackSetPosiMouth(int mouth) {
        float mouthx = 0;
        float mouthy = 0;
        // The position is the message system's mouth coordinates for the given index.
        sMsgSys.gYm_MessageGetMouthPosi3(ref mouthx, ref mouthy , mouth);

        gYm_KingBackSetPosi(mouthx, mouthy);
    }

    //----------
    //	キング本体	
    //----------
    public void gYm_KingSetMouthType(int type) {
        // Only a changed type restarts the mouth animation, so repeated calls with the same type
        // leave it running.
        if (u16Id != 65535 && kingFace.u8MouthType != type) {
            sInitMouth(type);
        }

    }
    //	キング背景リクエスト
    public void gYm_KingBackRequest(int swLevel) {

        // キング背景が未起動だったら
        if (u16IdBack == 65535) {
            kingBack.f32Scale = 0;							// キング背景スケール
            kingBack.s16Ptn = 0;							// キング背景PTN
            kingBack.f32Zangle = 0;						// キング背景角度
            kingBack.u8Reverse = Define.OFF;							// キング背景逆再生フラグ

            // Skips the grow-in. s32BackTime 13 is past _BACK_TIME_END, so the first tick sets
            // scale 1 and u8SwAppearBack ON; the ON set here is cleared again below. s32BackFrame
            // 13 lets the face start without waiting.
            if (swLevel == 0) {
                // キング出現演出なし
                u8SwAppearBack = Define.ON;
                s32BackTime = _APPEAR_TIME;
                kingBack.f32Scale = 1.0f;
                s32BackFrame = _APPEAR_TIME;
            } else {
                // キング出現演出あり→演出用タイマーを設定
                s32BackFrame = 0;
                s32BackTime = _BACK_TIME_START;
                // The mask is hidden so the face cannot show before sKingDisp starts scaling it.
                objMask.transform.localScale = new Vector3(0, 0, 0);
            }

            s16BackMoveTime = 0;                            // キング背景移動処理時間
            u16IdBack = 0;
            u8SwAppearBack = Define.OFF;
            u8SwEraseBack = Define.OFF;                           // キング背景消去指示フラグ
            u8SwErasingBack = Define.OFF;                          // キング背景消去中フラグ
            // Zeroing the accumulator makes the first tick wait a full 1/60 s.
            deltaFrame = 0;                             // キング本体タイマー

            sKingBackDisp();
        }
    }

    //	キング本体リクエスト
    public void gYm_KingRequest(int swLevel) {

        if (u16Id == 65535) {
            {
                kingFace.s16FacePtn = 0;

                // Skips the opening. Face pattern 19 is the last step, so the next sActFace sets
                // u8SwAppear ON, and s32BackFrame 13 clears the wait for the background.
                if (swLevel == 0) {
                    // キング出現演出なし
                    u8SwAppearBack = Define.ON;
                    s32Time = _APPEAR_TIME;
                    kingFace.s16FacePtn = 19;
                    s32BackFrame = _APPEAR_TIME;
                } else {
                    // キング出現演出あり→演出用タイマーを設定
                    s32BackFrame = 0;
                    // The effect path makes the king and message canvases visible; gYm_KingAllKill
                    // hides them again.
                    gameObject.SetActive(true);
                    sMsgSys.objCanvas.SetActive(true);
                    sMsgSys.objCanvas2.SetActive(true);
                    sMsgSys.objCanvas3.SetActive(true);
                }
                kingFace.u8EyeMode = 0;              // キング本体のキドウ時には目をあけた状態で表示する
                // The eye then stays open for a duration taken from time_tbl.
                kingFace.s16EyeTime = sGetKingEyeTime();
                kingFace.u8Reverse = Define.OFF;
                kingFace.u8MouthOpen = Define.OFF;
                kingFace.u8MouthAct = Define.ON;

                s32UpDownTime = 0;
                gYm_KingSetUpDown(Define.OFF);
                s16MoveTime = 0;							// キング本体移動処理時間
                u16Id = 0;								// キング本体タスクID
                u8SwAppear = Define.OFF;							// キング本体出現状態
                u8SwEraseKing = Define.OFF;							// キング本体消去指示フラグ
                u8SwErasingKing = Define.OFF;							// キング本体消去中フラグ

                // Selects mouth row 0, or its smile form for face 3, and restarts it. sActMouth
                // and the display code index psMouthPtn, so it must be set before any tick runs.
                sInitMouth(0);

                deltaFrame = 0;									// キング本体タイマー
                sKingDisp();
            }
        }
    }

    // 口パクOPEN
    public void gYm_KingOpenMouth() {
        if (u16Id != 65535) {
            kingFace.u8MouthOpen = Define.ON;
            // Row 4 exists only in ssMouthPtn, so sInitMouth takes it from there even with face 3.
            sInitMouth(4);
        }
    }

    // 口パクclose
    public void gYm_KingCloseMouth() {
        if (u16Id != 65535) {
            kingFace.u8MouthOpen = Define.OFF;
            // In rows 0 to 3 of both tables, step 0 has sprite -1, so the mouth draws closed until
            // speech advances it.
            kingFace._psMouthPtn = 0;//表示位置を閉じてるところに移動
        }
    }
    // 顔切り替え
    public void gYm_KingSetFaceType(int type) {
        // Ignored while the body is not running. A new face selects the mouth row again, because
        // face 3 reads ssMouthPtnSmile and the other faces read ssMouthPtn.
        if (u16Id != 65535)  {
            if (u8Face != type) {
                u8Face = type;
                sInitMouth(kingFace.u8MouthType);//　顔変更の場合は口表示位置変更
            } else {
                u8Face = type;
            }
        }
    }

    // 顔切り替え
    public int gYm_KingGetFaceType() {
        return u8Face;
    }

    public int gYm_KingCheckMove() {
        // Remaining move ticks; 0 means no move is in progress.
        return s16MoveTime;
    }

    public void gYm_KingSetUpDown(int sw) {
        u8SwUpDown = sw;
    }

    public void gYm_KingRequestMove(float x, float y, float time) {
        // time is in units of fpsMul, so time 10 gives 20 ticks, and a move from x 0 to x 100 adds
        // 5 per tick. The tick count is truncated while the delta uses the untruncated value, and
        // sActMove snaps to the target on the last tick.
        time /= fpsMul;
        s16MoveTime = (int)time;
        sTarget.x = x;						// キング本体目的地
        sTarget.y = y;						// キング本体目的地
        sMoveDelta.x = (x - sPosi.x) / time;					// キング本体１フレーム毎の移動量
        sMoveDelta.y = (y - sPosi.y) / time;					// キング本体１フレーム毎の移動量

    }

    // キング背景移動リクエスト
    public void gYm_KingBackRequestMove(float x, float y, float time)
    {
        // Same timing as gYm_KingRequestMove, applied to the background position by sKingBackCtrl.
        time /= fpsMul;
        s16BackMoveTime = (int)time;
        sBackTarget.x = x;						// キング背景目的地
        sBackTarget.y = y;						// キング背景目的地
        sBackMoveDelta.x = (x - sBackPosi.x) / time;					// キング背景１フレーム毎の移動量
        sBackMoveDelta.y = (y - sBackPosi.y) / time;					// キング背景１フレーム毎の移動量

    }

    public void gYm_KingSetPosiMouth(int mouth) {
        float mouthx = 0;
        float mouthy = 0;
        sMsgSys.gYm_MessageGetMouthPosi3(ref mouthx, ref mouthy, mouth);

        gYm_KingSetPosi(mouthx, mouthy);
    }

    public void gYm_KingSetPosi(float x, float y) {

        sPosi.x = x;
        sPosi.y = y;

        sKingDisp();
    }

    public void gYm_KingKill() {
        if (u16Id != 65535) {
            // The king speech sound stops before the body is marked not running.
            sMsgSys.gYm_SeStop_KingSpeech();
            gYm_EffectTaskKillId(u16Id);
            u16Id = 65535;
        }
        u8SwAppear = Define.OFF;
        // With this flag ON, gYm_KingCheckErase reports the body as gone.
        u8SwEraseKing = Define.ON;
        u8SwErasingKing = Define.OFF;
    }

    public void gYm_KingBackKill() {
        if (u16IdBack != 65535) {
            // Intensity and added scale are reset, so the next background request starts at full
            // values.
            gYm_KingBackSetIntensity(1.0f);
            gYm_KingBackSetScale(1.0f);
            gYm_EffectTaskKillId(u16IdBack);
            u16IdBack = 65535;
            u8SwAppearBack = Define.OFF;
            u8SwEraseBack = Define.ON;
            u8SwErasingBack = Define.OFF;
        }
        // The image is blanked even if no background was running.
        objBack.GetComponent<Image>().color = new Color(0, 0, 0, 0);
    }

    public void gYm_KingAllKill() {
        gYm_KingKill();
        gYm_KingBackKill();
        // The face is reset directly, without sInitMouth, since the body is already killed.
        u8Face = 0;
        for (int i = 0; i < objMouth.Length; i++) {
            objMouth[i].SetActive(false);
        }
        sMsgSys.objRainbow.SetActive(false);
        objKing.SetActive(false);
        sMsgSys.objCanvas.SetActive(false);
        sMsgSys.objCanvas2.SetActive(false);
        sMsgSys.objCanvas3.SetActive(false);
    }

    public int gYm_KingBackCheckAppear() {
        return u8SwAppearBack;
    }

    public int gYm_KingCheckAppear() {
        return u8SwAppear;
    }


    //////////////////////////////////////////////////////////////////////////////////////////
    //	キング背景処理
    //////////////////////////////////////////////////////////////////////////////////////////
    public void sKingBackCtrl() {

        // キングポーズ時
        if (sCheckPause() != 0) {
            // キング背景処理
            return;
        }

        // On a tick where s32BackTime is 0, only the clocks at the end advance, so a fresh request
        // or erase spends one tick before acting.
        if (!(s32BackTime == 0)) {

            // 移動
            if (s16BackMoveTime > 0) {
                s16BackMoveTime--;
                sBackPosi.x += sBackMoveDelta.x;
                sBackPosi.y += sBackMoveDelta.y;

                if (s16BackMoveTime <= 0) {
                    // Snapping on the last tick removes float error left by the repeated adds.
                    sBackPosi.x = sBackTarget.x;
                    sBackPosi.y = sBackTarget.y;
                }
            }


            // 回転方向とフレームで時間を変更
            if (kingBack.u8Reverse != 0 && s32BackFrame < _BACK_ERASE_TIME) {
                kingBack.f32Zangle += _BACK_ROT_DELTA * fpsMul;
                mNp_CheckRad(kingBack.f32Zangle);
                s32BackFrame += 0.5f;
                return;
            } else {
                // 回転情報と画像情報を加算
                kingBack.s16Ptn += 0.5f;

                if (kingBack.s16Ptn >= _BACK_MAX_PTN) {
                    kingBack.s16Ptn = 0;
                }

                if (kingBack.u8Reverse != 0) {
                    // Scale falls by 0.05 per tick, from 1 to 0 over 20 ticks, and the background
                    // kills itself once s32BackTime passes 10.
                    if (s32BackTime <= _BACK_TIME_END) {
                        kingBack.f32Scale -= _BACK_STEP_SCALE * fpsMul;
                    } else {
                        // 消去指示
                        u8SwEraseBack = Define.ON;
                        u8SwAppearBack = Define.OFF;
                        kingBack.f32Scale = 0;
                        gYm_KingBackKill();
                    }

                } else {
                    // かけずおかせず発生フラグ
                    if (s32BackTime <= _BACK_TIME_END) {
                        // Scale rises by 0.05 per tick from 0 to 1; after that it is pinned to
                        // _BACK_SCALE and the appear flag is raised.
                        kingBack.f32Scale += _BACK_STEP_SCALE * fpsMul;
                    } else {
                        u8SwAppearBack = Define.ON;
                        kingBack.f32Scale = _BACK_SCALE;
                    }
                }

                kingBack.f32Zangle += _BACK_ROT_DELTA * fpsMul;
                mNp_CheckRad(kingBack.f32Zangle);
            }
        }

        // These run on every unpaused tick, including ticks where the block above was skipped.
        s32BackTime += 0.5f;
        s32BackFrame += 0.5f;
    }


    //////////////////////////////////////////////////////////////////////////////////////////
    //	キング背景の描画
    //////////////////////////////////////////////////////////////////////////////////////////
    public void sKingBackDisp() {
        float y;
        int color;

        y = sBackPosi.y;

        // 上下動の計算
        if (u8SwUpDown != Define.OFF) {
            // Same bob as sKingDisp_Normal, read from the shared s32UpDownTime without advancing
            // it. For example, phase 30 gives 90 degrees and subtracts 16 from y.
            float _zangle = s32UpDownTime / (float)_UPDOWN_TIME * 360.0f;
            mNp_CheckRad(_zangle);
            float diffy = (_UPDOWN_RANGE + _UPDOWN_RANGE * gNp_Vu0Sin(_zangle));
            y -= diffy;
        }

        // Intensity 1 gives 128, so the image is drawn at about half brightness (0.502); intensity
        // 0.5 gives 64, about 0.251.
        color = (int)(f32BackIntensity * 128.0f);
        float intensity = color / 255f;
        objBack.transform.parent.localPosition = new Vector3(sBackPosi.x ,y , 0);
        // The total scale is the animated kingBack.f32Scale times the caller's f32BackScale. The
        // parent transform is moved and scaled, so its children follow.
        objBack.transform.parent.localScale = new Vector3(kingBack.f32Scale * f32BackScale, kingBack.f32Scale * f32BackScale, 1);
        objBack.GetComponent<Image>().color = new Color(intensity,intensity,intensity, f32BackAlpha);
    }
    //////////////////////////////////////////////////////////////////////////////////////////
    //	キング処理
    //////////////////////////////////////////////////////////////////////////////////////////
    public void sKingCtrl() {
        // キングポーズ時
        if (sCheckPause() != 0) {
            // キング処理
            return;
        }

        // Until the background has run 13 frames, a fresh body neither animates nor moves.
        // s16FacePtn is held at -1 so the mask stays hidden, and once the body is released
        // sActFace counts up from there.
        if (u16IdBack != 65535 && kingFace.u8Reverse == 0 && u8SwAppear == Define.OFF && s32BackFrame < _APPEAR_TIME) {
            // キングの背景が出てくるフレームの間は処理をスキップする
            kingFace.s16FacePtn = -1;   // このフラグは背景もキングも使ったので勝手に書き換えちゃだめよ

            return;
        }

        if (!(s32Time == 0)) {

            // 目処理
            sActEye();

            // 口処理
            sActMouth();

            // 顔処理
            sActFace();
        }

        // Movement runs even on a tick where s32Time is zero.
        s32Time += 0.5f;
        // キング移動処理
        sActMove();
    }


    //////////////////////////////////////////////////////////////////////////////////////////
    //	キング本体の描画
    //////////////////////////////////////////////////////////////////////////////////////////
    public void sKingDisp() {
        // The body is hidden while paused, while it waits for the background (the same test as in
        // sKingCtrl), or when no body runs. Returning leaves the last drawn state in place.
        bool kingShouldBeHidden = (sCheckPause() != 0
                                || u16IdBack != 65535 && kingFace.u8Reverse == 0 && u8SwAppear == Define.OFF && s32BackFrame < _APPEAR_TIME
                                || u16Id == 65535);

        if (kingShouldBeHidden) {
            // ポーズに入ってたら抜ける
            // 背景が出る途中から、玉座のキングを動かしたら表示されたのでスキップ
            // 本体生成されてなかったら消えとく（なんかオクとこで表示してた）
            return;
        }
        else if (u8Mode == 0) {
            if (!this.objKing.activeSelf) {
                this.objKing.SetActive(true);
            }
            sKingDisp_Normal();
        }
        else {
            if (this.objKing.activeSelf) {
                this.objKing.SetActive(false);
            }
            sKingDisp_Big();
        }
    }

    //  巨大化時のやつ
    public void sKingDisp_Big() {
        float mouthAlpha = 0;

        // The mouth is shown through alpha rather than activation: alpha stays 0 until the body
        // has appeared and the current step has a sprite.
        if (kingFace.u8MouthAct != 0 && u8SwAppear != Define.OFF) {
            int mouth = kingFace.psMouthPtn[kingFace._psMouthPtn].s16SprIdx;
            if(0 <= mouth) {
                mouthAlpha = kingFace.f32MouthAlpha * f32FaceAlpha;
            }
        }
        objBigMouth.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, mouthAlpha);
        objBigMouth.transform.localScale = new Vector3(f32Scale, f32Scale, 1f);

        bool showBigEye = false;
        // The big eye is active only during the closed-eye phase after appearance; unlike the
        // normal view, any face type shows it.
        if (u8SwAppear != 0 && kingFace.u8EyeMode == (int)_EYE_MODE._EYE_MODE_CLOSE) {
            showBigEye = true;
        }
        if (objBigEye.activeSelf != showBigEye) {
            objBigEye.SetActive(showBigEye);
        }
        objBigEye.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, f32FaceAlpha);

        int number = -1;
        // Faces 1 to 3 select trims 0 to 2; face 0 or any other value shows none.
        if(kingFace.s16FacePtn >= 0 && u8SwAppear != 0) {
            switch(u8Face) {
                case 1:
                    number = 0;
                    break;
                case 2:
                    number = 1;
                    break;
                case 3:
                    number = 2;
                    break;
            }
        }
        for(int i = 0; i < objBigFacePattern.Length; i++) {
            bool active = false;
            if(i == number) {
                // 顔縁を描画
                objBigFacePattern[i].GetComponent<RawImage>().color = new Color(1f, 1f, 1f, f32FaceAlpha);
                active = true;
            }

            if(objBigFacePattern[i].activeSelf != active) {
                objBigFacePattern[i].SetActive(active);
            }
        }

        // 顔の白部分を描画
        objBigFace.GetComponent<Image>().color = new Color(1f, 1f, 1f, f32FaceAlpha);
        objBigBody.GetComponent<Image>().color = new Color(1f, 1f, 1f, f32FaceAlpha);
    }

    //  最小時のやつ
    public void sKingDisp_Normal() {

        float x = sPosi.x;
        float y = sPosi.y;
        int i;

        // 上下動の計算
        if (u8SwUpDown != Define.OFF) {
            // Advances on every call, including calls from gYm_KingSetPosi, and wraps at 120; at
            // 60 ticks per second one bob takes two seconds.
            s32UpDownTime++;

            if (s32UpDownTime >= _UPDOWN_TIME) {
                s32UpDownTime = 0;
            }

            float _zangle = s32UpDownTime / (float)_UPDOWN_TIME * 360.0f;

            mNp_CheckRad(_zangle);

            // The offset 8 + 8·sin ranges from 0 to 16 and is subtracted from y: at 270 degrees it
            // is 0, and at 90 degrees it is 16.
            float diffy = (_UPDOWN_RANGE + _UPDOWN_RANGE * gNp_Vu0Sin(_zangle));

            y -= diffy;
        }
        {
            // 口
            //----

            // 四角の口の描画
            int curMouthNumber = -1;
            if(kingFace.u8MouthAct != 0 && u8SwAppear != 0) {
                // 口パク
                int mouth = kingFace.psMouthPtn[kingFace._psMouthPtn].s16SprIdx;
                // Sprite indices map onto objMouth slots: 18 to 20 go to slots 0 to 2, 25 to 27 go
                // to slots 3 to 5, and 28 or more goes to slot 6. For example, sprite 26 gives
                // slot 4, and -1 leaves every slot off.
                if(0 <= mouth) {
                    if(mouth >= 28) {
                        // きょどられ
                        curMouthNumber = 6;
                    } else if(mouth >= 25) {
                        // メッセージの口
                        curMouthNumber = (mouth - 25) + 3;
                    } else {
                        // 決め顔用の口
                        // 決め顔の形状と表示したい口を手動でシンクロさせてるので
                        // まっしろしろのときにカクカクなるとおもわれ
                        curMouthNumber = mouth - 18;
                    }
                }
            }
            // Only the chosen slot is active, and SetActive is called only when a slot's state
            // changes.
            for (i = 0; i < objMouth.Length; ++i) {
                bool flag = false;
                if(i == curMouthNumber) {
                    // この口を表示する
                    flag = true;
                    objMouth[i].GetComponent<RawImage>().color = new Color(1f, 1f, 1f, kingFace.f32MouthAlpha * f32FaceAlpha);
                }
                if(objMouth[i].activeSelf != flag) {
                    objMouth[i].SetActive(flag);
                }
            }
        }

        {
            // 目
            //----
            int curEyeNumber = -1;
            // The closed-eye sprite is used only with face 0; the other faces show no eye sprite
            // in this view.
            if(u8SwAppear != 0 && u8Face == 0 && kingFace.u8EyeMode == (int)_EYE_MODE._EYE_MODE_CLOSE) {
                // 閉じ目を表示
                curEyeNumber = 0;
            }
            for(i = 0; i < objEye.Length; i++) {
                bool flag = false;
                if(i == curEyeNumber) {
                    // この目を表示
                    flag = true;
                    // 目玉が出てない時はRawImageのAlphaは0
                    objEye[i].GetComponent<RawImage>().color = new Color(1f, 1f, 1f, f32FaceAlpha);
                }
                if(objEye[i].activeSelf != flag) {
                    objEye[i].SetActive(flag);
                }
            }
        }

        {
            // 顔
            //----

            int number = -1;
            if(kingFace.s16FacePtn >= 0 && u8SwAppear != 0) {
                // 表情別の装飾切り替え
                switch(u8Face) {
                    case 1:
                        number = 0;
                        break;
                    case 2:
                        number = 1;
                        break;
                    case 3:
                        number = 2;
                        break;
                }
            }
            for(i = 0; i < objFacePattern.Length; i++) {
                bool flag = false;
                if(i == number) {
                    // 顔縁を描画
                    objFacePattern[i].GetComponent<RawImage>().color = new Color(1f, 1f, 1f, f32FaceAlpha);
                    flag = true;
                }
                if(objFacePattern[i].activeSelf != flag) {
                    // 表示ないし非表示
                    objFacePattern[i].SetActive(flag);
                }
            }

            // 顔の白部分
            int ctr;
            // Face mask opening: with ctr 6, linear is 0.4 and rate is 0.76, so the mask scales to
            // 0.304 of f32Scale; from 15 on both are 1.
            ctr = kingFace.s16FacePtn;
            if (ctr >= 0)
            {
                float rate;
                float linear = 1.0f;

                if (ctr >= _BACK_ERASE_TIME)
                {
                    rate = 1.0f;
                }
                else
                {
                    rate = ctr / (float)(_BACK_ERASE_TIME);
                    linear = rate;

                    rate = 0.6f + rate * 0.4f;
                }
                float progress = (linear * rate) * f32Scale;
                objMask.transform.localScale = new Vector3(progress, progress, 1);

                // The child gets 1/linear, which cancels the linear part and leaves it at rate
                // times f32Scale (0.76 in that example). At ctr 0 the child is set to 0 instead of
                // dividing by zero.
                progress = 0;
                if(linear != 0)
                    progress = 1 / linear;
                objMask.transform.GetChild(0).localScale = new Vector3(progress, progress, 1);

                // オブジェクトの現在位置に追従する
                objMask.transform.localPosition = new Vector3(x, y, 0);
                objFace.GetComponent<Image>().color = new Color(1f, 1f, 1f, f32FaceAlpha);
            }
        }


    }

    //////////////////////////////////////////////////////////////////////////////////////////
    //	王様の表情処理
    //////////////////////////////////////////////////////////////////////////////////////////
    public void sActMouth() {
        // 口が閉じていたら表情処理せずにα値で消す
        if (kingFace.u8MouthOpen != Define.OFF) {
            // 口を表示
            kingFace.u8MouthAct = Define.ON;

            // While the mouth is held open it fades in by 0.1 per tick, about 10 ticks to full,
            // and the step index does not move.
            if (kingFace.f32MouthAlpha < 1.0f) {
                kingFace.f32MouthAlpha += _BACK_STEP_SCALE;
            } else {
                kingFace.f32MouthAlpha = 1.0f;
            }
        } else {
            kingFace.f32MouthAlpha = 1.0f;
            // With no message job running, the mouth state is left as it is.
            if (sMsgSys.gYm_MessageCheckJob() == 0) {
                return;
            }

            // Waiting for a key, or not speaking, hides the mouth.
            if (sMsgSys.gYm_MessageCheckKeyWait() != 0 || sMsgSys.gYm_MessageCheckSpeech() == 0) {
                // キー待ち中かほとんど口を動かすフレームの場合は
                // この次閉じに設定したままにしておく
                kingFace.u8MouthAct = Define.OFF;
            } else {
                // 口を閉じている状態からだったら開けるときに口をバクパクさせない
                kingFace.u8MouthAct = Define.ON;
                kingFace.s16MouthTimer++;

                // The hold is counted in pairs of ticks, so hold 4 keeps a step for 8 ticks.
                // Reaching the step with a negative hold wraps to step 0, so that end step is
                // never shown.
                if (kingFace.s16MouthTimer >= (kingFace.psMouthPtn[kingFace._psMouthPtn].s16Wait * 2)) {
                    kingFace.s16MouthTimer = 0;
                    kingFace._psMouthPtn++;

                    if (kingFace.psMouthPtn[kingFace._psMouthPtn].s16Wait < 0) {
                        kingFace._psMouthPtn = 0;
                    }
                }
            }
        }
    }

    /*-----------------------------------
    //
    //  王様の顔処理
    //
    //-------------------------------------*/
    public void sActFace() {
        // In reverse, s16FacePtn drops by one per tick with u8SwAppear kept OFF, and the body is
        // killed at 0. Going forward, it rises to 19 and then sets u8SwAppear ON, which enables
        // the mouth, eyes and trims in the display code.
        if (kingFace.u8Reverse != 0) {
            if (kingFace.s16FacePtn > 0) {
                kingFace.s16FacePtn--;
                u8SwAppear = Define.OFF;
            } else {
                u8SwEraseKing = Define.ON;
                gYm_KingKill();
            }
        } else {
            if (kingFace.s16FacePtn < _FACE_MAX_PTN - 1) {
                kingFace.s16FacePtn++;
            } else {
                u8SwAppear = Define.ON;
                kingFace.s16FacePtn = _FACE_MAX_PTN - 1;
            }
        }
    }

    /*-----------------------------------
    //
    //  王様の目処理
    //
    //-------------------------------------*/
    public void sActEye() {
        // The timer is decremented first, so a value of 5 keeps the eye closed for 5 ticks; only
        // an exact hit on 0 toggles the mode.
        kingFace.s16EyeTime--;

        switch ((_EYE_MODE)kingFace.u8EyeMode) {
            case _EYE_MODE._EYE_MODE_OPEN:
                if (kingFace.s16EyeTime == 0) {
                    kingFace.s16EyeTime = _EYE_CLOSE_TIME;
                    kingFace.u8EyeMode = (int)_EYE_MODE._EYE_MODE_CLOSE;
                }
                break;
            case _EYE_MODE._EYE_MODE_CLOSE:
                if (kingFace.s16EyeTime == 0) {
                    kingFace.s16EyeTime = sGetKingEyeTime();
                    kingFace.u8EyeMode = (int)_EYE_MODE._EYE_MODE_OPEN;
                }
                break;
        }
    }

    /*-----------------------------------
    //
    //  王様の移動処理
    //
    //-------------------------------------*/
    public void sActMove() {
        // 移動
        if (s16MoveTime > 0) {
            s16MoveTime--;
            sPosi.x += sMoveDelta.x;
            sPosi.y += sMoveDelta.y;

            if (s16MoveTime <= 0) {
                sPosi.x = sTarget.x;
                sPosi.y = sTarget.y;
            }
        }
    }

    /*-----------------------------------
    //
    //  口の初期化
    //
    //-------------------------------------*/
    public void sInitMouth(int type) {
        kingFace.u8MouthType = type;
        kingFace.s16MouthTimer = 0;
        // The length check keeps any type past the smile table on ssMouthPtn, even for face 3.
        if (u8Face == 3 && type < ssMouthPtnSmile.Length) {
            kingFace.psMouthPtn = ssMouthPtnSmile[type];
        } else {
            kingFace.psMouthPtn = ssMouthPtn[type];
        }
        kingFace._psMouthPtn = 0;
    }

    /*-----------------------------------
    //
    //  王様の目のタイマー取得
    //
    //-------------------------------------*/
    public int sGetKingEyeTime() {
        // Incrementing before use and masking with 15 keep the index in 0..15. The first call
        // returns time_tbl[1] (15), and the sixteenth returns time_tbl[0] (30).
        count++;
        count &= 15;
        return (time_tbl[count]);
    }

    /*!-----------------------------------
    //
    //  ポーズチェック(ポーズ中はTrue)
    //
    //-------------------------------------*/
    public int sCheckPause() {

        // A global pause freezes both parts and hides the body.
        if (gWork.u8Pause != 0) {
            return Define.TRUE;
        }

        // エンドカード表示中はポーズ扱い
        // セリフは表示するけどキングくんは隠れててほしい
        if (sMsgSys.mYm_GameGetCurrentMissionType() == (int)_MISSION_TYPE._MISSION_TYPE_COLLECT_CARD
            && sMsgSys.gYm_GameClearCheckApplyE() != 0) {
            return Define.TRUE;
        }

        return Define.FALSE;
    }

    #region 代替用メソッド群

    private void mNp_CheckRad(float _rad) {
    }

    /// <summary>
    /// Takes degrees; 0.017453293 is π/180.
    /// </summary>
    private float gNp_Vu0Sin(float f) {
        return Mathf.Sin(f * 0.017453293f);
    }

    private void gYm_EffectTaskKillId (int t) {
    }

    #endregion
}
