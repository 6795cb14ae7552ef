/*
 * Drives a native physics simulation from Unity and mirrors its results into managed arrays for
 * the props in GlobalWork. Awake adds the native-method component, initialises the native side and
 * allocates two unmanaged buffers. Start sets gravity, records the start time and registers this
 * instance with AttachableProp. Each DoTick advances the native world, then copies per-prop
 * matrices and three-byte status records out of those buffers. UpdateMono and the accessor methods
 * read those copies by prop index, and OnDestroy frees the buffers and unregisters the instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PMod.Gameplay;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base Simulation 物理演算
/// </summary>
public class PS2KatamariSimulation : MonoBehaviour
{
    /// <summary>
    /// Reference to the HUDManager.
    /// </summary>
    [SerializeField]
    public HUDManager[] HUDManager;

    /// <summary>
    /// If true, collision mesh will be drawn
    /// </summary>
    [SerializeField]
    private bool DrawCollisionMesh = false;

    /// <summary>
    /// State variable to track change in DrawCollisionMesh variable
    /// </summary>
    private bool mLastDrawCollisionMesh = false;

    /// <summary>
    /// Our global Katamari Scale.
    /// </summary>
    private float mKatamariScale = 1.75f;

    /// <summary>
    /// List of gameObjects in the collected objects array
    /// Needed as we need to know when to remove gameobjects
    /// from array
    /// </summary>
    public List<int> mCollectedProps = new List<int>();
    /// <summary>
    /// Component added to this GameObject in Awake and given this instance through Initialise; the
    /// Init, Tick and getter calls below are made on the type, not through this field.
    /// </summary>
    private SimulationNativeMethods mNativeMethods;

    /// <summary>
    /// Fallback which is the target velocity of a character.
    /// </summary>
    private Vector3 mTargetVelocity;
    /// <summary>
    /// Capacity of both unmanaged buffers and of their managed copies; a prop index must be below
    /// it to have a slot.
    /// </summary>
    private const int maxPropCount = 4000;
    private Matrix4x4[] mPropMatricies = new Matrix4x4[maxPropCount];
    /// <summary>
    /// Each prop's record is byte 0 with flag bits, byte 1 with the animation number and byte 2
    /// with an alpha from 0 to 255, so prop 5 uses bytes 15, 16 and 17.
    /// </summary>
    private byte[] mPropStatus = new byte[maxPropCount*3]; //3 slots per object
    private float mInitialKatamariSize = 2.5f; //Not used.
    private Vector3 Gravity = new Vector3(0, -1, 0);
    /// <summary>
    /// Unmanaged buffer that the native side fills with prop matrices; allocated in Awake and freed
    /// in OnDestroy.
    /// </summary>
    IntPtr mPropMatriciesRaw;
    /// <summary>
    /// Unmanaged buffer that the native side fills with status records; same lifetime as the matrix
    /// buffer.
    /// </summary>
    IntPtr mPropStatusRaw;
    /// <summary>
    /// Read once in Awake and passed to the native Init, so changing it afterwards has no effect on
    /// the running simulation.
    /// </summary>
    [SerializeField] private float OverrideSize = -1;
    /// <summary>
    /// Static, so GetInitTime and the DoTick clock share one start time; it is reset whenever Start
    /// runs.
    /// </summary>
    private static DateTime initTime;
    /// <summary>
    /// Fetched once, when the class is first initialised, rather than per instance.
    /// </summary>
    private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

    public DateTime GetInitTime()
    {
        return initTime;
    }

    void Start()
    {
        // DoTick measures elapsed milliseconds from this value, so game time restarts at 0 each
        // time a simulation starts.
        initTime = DateTime.UtcNow;
        SimulationNativeMethods.SetGravity(Gravity.x, Gravity.y, Gravity.z);
        // Gives props access to this simulation; OnDestroy clears it again.
        AttachableProp.mSimulation = this;
        mLastDrawCollisionMesh = false;
        gameplay.StartPhysics();
    }

    /// <summary>
    /// Stays -1 until the first DoTick stores the elapsed milliseconds.
    /// </summary>
    private int lastGameTime = -1;

    public int GetLastGameTime()
    {
        return lastGameTime;
    }

    private int autoPilotStartUpFrames;
    /// <summary>
    /// Our Katamari Size in our branch.
    /// </summary>
    public float KatamariScale { get { return mKatamariScale; } }
    private GlobalWork gWork;
    private GlobalManager gMan;

    /// <summary>
    /// Actual Physics Engine Interface Methods
    /// </summary>
    public SimulationNativeMethods NativeMethod { get { return mNativeMethods; } }

    /// <summary>
    /// Managed copy of the matrix buffer, 16 floats per prop; allocated by the first
    /// UpdatePropMatricies and reused after that.
    /// </summary>
    private float[] destination;
    private const int floatCount = 16;

    /// <summary>
    /// Wake Up Method. Initialises all members.
    /// </summary>
    void Awake()
    {
        float myOverrideSize = OverrideSize;

        gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
        mNativeMethods = gameObject.AddComponent<SimulationNativeMethods>() as SimulationNativeMethods;
        mNativeMethods.Initialise(this);
        // The native side receives the override size and the current mission number here; Awake
        // runs before Start, so this precedes the gravity call.
        SimulationNativeMethods.Init(0, myOverrideSize, (int)gWork.playMission);
        SimulationNativeMethods.SetDrawCollisionMesh(DrawCollisionMesh);

        // Marshal.SizeOf(Matrix4x4) is 64 bytes, so this buffer takes 4000 * 64 = 256000 bytes;
        // the status buffer below takes 4000 * 3 = 12000 bytes.
        int matSze = Marshal.SizeOf(typeof(Matrix4x4)) * maxPropCount;
        mPropMatriciesRaw = Marshal.AllocHGlobal(matSze);
        int matSze2 = Marshal.SizeOf(typeof(byte)) * maxPropCount*3;
        mPropStatusRaw = Marshal.AllocHGlobal(matSze2);
    }

    private void OnDisable()
    {
    }

    private void OnDestroy()
    {
        // Memory from AllocHGlobal is not reclaimed by the garbage collector, so both buffers are
        // released here.
        Marshal.FreeHGlobal(mPropStatusRaw);
        Marshal.FreeHGlobal(mPropMatriciesRaw);
        AttachableProp.mSimulation = null;
        gameplay.StopPhysics();
    }

    /// <summary>
    /// Walks every active prop and derives, from its copied status record, whether it collides,
    /// whether it is attached and what alpha it uses, then passes these to the prop.
    /// </summary>
    public void UpdateMono()
    {
        bool noclip = gameplay.IsNoclipActive();
        // Nothing is updated until GlobalWork has a prop list.
        if (gWork.listProp == null) return;
        int prpAmount = gWork.listProp.Length;
        // While the map-change switch is nonzero, every prop whose 0x08 bit is clear is made to
        // collide and is forced visible below.
        bool isMapChange = gWork.u8SwMapChange != 0;

        gWork.farFadeNum = 0;
        for (int id = 0; id < prpAmount; ++id)
        {
            if (!gWork.activeProp[id])
            {
                continue;
            }
            AttachableProp prop = gWork.listProp[id];
            int stat = mPropStatus[id * 3];

            bool attach = ((stat & 1) != 0);

            // With noclip on, unattached props skip the remaining checks and are updated as
            // colliding and fully opaque.
            if (noclip && !attach)
            {
                prop.UpdateMono(true, attach, 1f, stat);
                continue;
            }

            bool coll = false;
            // Bit 0x10, the bit IsPropDispOff reads, is the starting value of the collision flag.
            coll = (stat & 0x10) != 0;

            if (isMapChange && (stat & 8) == 0) //すぐ消す必要あり
            {
                prop.isForceDisp = true;
                coll = true;
            }
            // Props that neither collide nor are displayed are skipped entirely.
            if (!coll && !prop.isDisp) //コレクト物でなく非表示 (前後の処理を円滑にするため)
            {
                continue;
            }
            float alpha = 1;
            // Only unattached props fade: 255 keeps alpha at 1, 128 gives about 0.50, and 2 gives
            // about 0.008, which is at or below 0.01 and turns off collision and far fade-in.
            if (!attach)
            {
                float alph = mPropStatus[id * 3 + 2];
                if (alph != 0xff)
                {
                    alpha = alph / 255f;
                    if (alpha <= 0.01f)
                    {
                        coll = false;
                        prop.isFarFadeIn = false;
                    }
                }
            }
            prop.UpdateMono(coll, attach, alpha, stat);
        }
    }
    /// <summary>
    /// One simulation step: it clears cached hit points, sends the game time, advances the native
    /// world, then pulls the results. The copies come after Tick so that accessors and UpdateMono
    /// see this step's data, and AfterPhysicsTick runs last.
    /// </summary>
    public void DoTick(float delta)
    {
        if (CollisionHelper.cacheHitPoints)
        {
            CollisionHelper.ClearHitPointCache();
        }

        // Milliseconds since Start, truncated to int; 1.5 seconds in gives 1500.
        int time = (int)(DateTime.UtcNow - initTime).TotalMilliseconds;
        lastGameTime = time;

        // Game time is not sent to the native side during the ending mode.
        bool showTimer = gWork.u8GameMode != DefineEnum.GI_GMODE.GI_GMODE_ENDING;
        if (showTimer)
        {
            // The freeze switch is reduced to 0 or 1 before sending.
            SimulationNativeMethods.SetGameTime(
                time,
                gWork.s32RemainTime,
                gWork.u8SwFreeze == 0 ? 0 : 1,
                gWork.player[Define.PLAYER_1].u8SwChangeEffect
            );
        }
        SimulationNativeMethods.Tick(delta);

        // Once the count holds 999, it is no longer overwritten from the simulation.
        if (gWork.u16CatchCountB != 999) gWork.u16CatchCountB =
            SimulationNativeMethods.GetKatamariCatchCountB();


        // Each getter returns how many props it wrote, and that count limits the copy that
        // follows.
        int propCount = SimulationNativeMethods.GetPropMatrices(mPropMatriciesRaw);
        UpdatePropMatricies(propCount);
        propCount = SimulationNativeMethods.GetPropAttached(mPropStatusRaw);
        UpdatePropAttachedData(propCount);

        gameplay.AfterPhysicsTick();
    }

    /// <summary>
    /// Updated every frame.
    /// </summary>
    public void LateUpdate()
    {
        // Outside VS mode, the first HUD is handed the most recently logged prop on every frame;
        // the list keeps growing and only its last entry is shown.
        if (gWork.u8GameInfoMode != DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS && mCollectedProps.Count > 0)
        {
            this.HUDManager[0].ShowCollectedProp(mCollectedProps[mCollectedProps.Count - 1]);
        }
    }

    /// <summary>
    /// Copies 16 floats per prop into destination; the array is allocated at full capacity, 64000
    /// floats, and reused while it is at least that large.
    /// </summary>
    public void UpdatePropMatricies(int propCount)
    {
        bool clean = true;
        if (destination != null && destination.Length >= maxPropCount*floatCount)
        {
            clean = false;
        }
        if (clean)
        {
            destination = new float[maxPropCount * floatCount];
        }
        IntPtr ptr = new IntPtr(mPropMatriciesRaw.ToInt64());
        Marshal.Copy(ptr, destination, 0, floatCount * propCount);
    }
    /// <summary>
    /// Overwrites the records for indices below propCount and leaves any later records as they
    /// were.
    /// </summary>
    public void UpdatePropAttachedData(int propCount)
    {
        IntPtr ptr = new IntPtr(mPropStatusRaw.ToInt64());
        Marshal.Copy(ptr, mPropStatus, 0, propCount * 3);
    }

    /// <summary>
    /// Gets a prop's matrix from simulation
    /// </summary>
    /// <param name="monoControlIndex"></param>
    /// <param name="propMatricies"></param>
    public void GetPropMatrixFromSimulation(int monoControlIndex, out Matrix4x4 propMatricies)
    {
        // Prop 2 starts at float 32; an index whose start lies past the array yields
        // Matrix4x4.zero.
        int i = monoControlIndex * floatCount;
        if (i >= destination.Length)
        {
            propMatricies = Matrix4x4.zero;
            return;
        }

        //row1
        propMatricies.m00 = destination[i++];
        propMatricies.m01 = destination[i++];
        propMatricies.m02 = destination[i++];
        i++;

        propMatricies.m03 = 0;

        //row2
        propMatricies.m10 = destination[i++];
        propMatricies.m11 = destination[i++];
        propMatricies.m12 = destination[i++];
        i++;

        propMatricies.m13 = 0;

        //row3
        propMatricies.m20 = destination[i++];
        propMatricies.m21 = destination[i++];
        propMatricies.m22 = destination[i++];
        i++;

        propMatricies.m23 = 0;

        //row4
        propMatricies.m30 = destination[i++];
        propMatricies.m31 = destination[i++];
        propMatricies.m32 = destination[i++];
        propMatricies.m33 = 0;
    }

    /// <summary>
    /// This and the five accessors below each test one bit of the prop's first status byte, 0x01
    /// through 0x20 in order; callers must pass an index below 4000.
    /// </summary>
    public bool IsAttachedToKatamari(int monoControlIndex)
    {
        bool ret = ((mPropStatus[monoControlIndex * 3]) & 0x01) != 0;
        return ret;
    }

    public bool IsPropCollectable(int monoControlIndex)
    {
        bool ret = ((mPropStatus[monoControlIndex * 3]) & 0x02) != 0;
        return ret;
    }

    public bool PropHasSubObjects(int monoControlIndex)
    {
        bool ret = (mPropStatus[monoControlIndex * 3] & 0x04) != 0;
        return ret;
    }

    public bool IsPropStop(int monoControlIndex)
    {
        bool ret = (mPropStatus[monoControlIndex * 3] & 0x08) != 0;
        return ret;
    }

    public bool IsPropDispOff(int monoControlIndex)
    {
        bool ret = (mPropStatus[monoControlIndex * 3] & 0x10) != 0;
        return ret;
    }

    public bool IsPropChangeName(int monoControlIndex)
    {
        bool ret = (mPropStatus[monoControlIndex * 3] & 0x20) != 0;
        return ret;
    }

    public int GetPropAnimationNo(int monoControlIndex)
    {
        // Byte 1 of the record, from 0 to 255.
        int ret = mPropStatus[monoControlIndex * 3 + 1];
        return ret;
    }

    public float GetPropAlphaRatio(int monoControlIndex)
    {
        // Byte 2 scaled to the range 0 to 1, whether or not the prop is attached.
        float ret = mPropStatus[monoControlIndex * 3 + 2] / 255f;
        return ret;
    }

    public void LogPropCollected(int monoControlIndex)
    {
        // An index of -1 is ignored; any other index, repeats included, is appended and passed to
        // GlobalManager's sMessage.
        if (monoControlIndex != -1)
        {
            mCollectedProps.Add(monoControlIndex);
            gMan.sMessage(monoControlIndex);
        }
    }

    /// <summary>
    /// Animation test.
    /// </summary>
    /// <param name="playerNo"></param>
    /// <param name="animationID"></param>
    /// <param name="speed"></param>
    /// <param name="repeat"></param>
    public void PlayAnimation(int playerNo, int animationID, float speed, int repeat)
    {
        Player player = gWork.player[playerNo];
        // Does nothing when the player slot or its animation controller is missing; the id is cast
        // to OUJI_MOT as given.
        if(player != null && player.CharacterAnimController != null) {
            player.CharacterAnimController.PlayAnimation((DefineEnum.OUJI_MOT)animationID, speed, repeat, false);
        }
    }
}
