/*
 * Bridges Unity game code and the native katamari simulation library. Most members are P/Invoke
 * declarations that push input, mode and placement data into the simulation, or read back
 * katamari, prince, camera and prop state. MonoInitUnityPlacements walks the prop scenes for the
 * areas up to the current one, registers each current-area prop with the native side and links
 * parents. It then sizes the GlobalWork lookup arrays from the highest control index and closes
 * native initialisation. Initialise stores the simulation, particle and game managers in static
 * fields and registers static callback methods, through which the native side requests collision
 * queries, sounds, effects, vibration, animation and messages.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PMod;
using PMod.Cursed;
using PMod.Debug;
using PMod.Gameplay;
using PMod.Save;
using PMod.SaveState;
using UnityEngine;
using UnityEngine.SceneManagement;
using EventBus = PMod.EventBus;

public class SimulationNativeMethods : MonoBehaviour
{
    /// <summary>
    /// Sound IDs this class reacts to. An unlisted member takes the previous value plus one, so
    /// PLAYER_BOOST is 27, PLAYER_BRAKE 28 and PLAYER_FLIP 32. CallbackPlaySoundFX casts raw IDs to
    /// this enum, and an ID outside it simply matches no case.
    /// </summary>
    private enum SOUND_ID
    {
        PLAYER_SPIN = 26,
        PLAYER_BOOST,
        PLAYER_BRAKE,
        PLAYER_VAULT = 31,
        PLAYER_FLIP,
        POLICEMAN_GUNSHOT = 49,
    }

    /// <summary>
    /// Static initialisers run once, when the type is first used. These singletons are fetched at
    /// that moment and shared by every instance and by the static callbacks.
    /// </summary>
    private static EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
    private static Randomizer randomizer = SingletonMonoBehaviour<Randomizer>.Instance;
    /// <summary>
    /// Filled from Awake rather than inline; CallbackPlaySoundFX reads it to scale gunshot volume.
    /// </summary>
    private static XmlSaveFile saveFile;

    public void Awake()
    {
        // Only an Awake that finds the shared field null assigns it, so later instances keep the
        // save file already stored.
        if (saveFile == null) saveFile = SingletonMonoBehaviour<XmlSaveFile>.Instance;
    }

    /// <summary>
    /// Every extern binds to the same native library by entry-point name, so parameter order and
    /// types must match its exports exactly. Out and ref parameters are written by the native side.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    public static extern float MonoGetPlacementDataFloat(int placementIndex, int dataType);

    [DllImport("PS2KatamariSimulation")]
    public static extern void ProcMonoCtrl(int ctrlIndex, int nameIndex, int subObjNum, bool isInit);

    /// <summary>
    /// Position and a four-component rotation for a prop name index and object number come back
    /// through the out parameters.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    public static extern void GetMonoDataOffset(
        int u16MonoNameIdx,
        int objNo,
        out float px,
        out float py,
        out float pz,
        out float rx,
        out float ry,
        out float rz,
        out float rw);

    [DllImport("PS2KatamariSimulation")]
    public static extern int GetMonoDataOffsetExist(int u16MonoNameIdx);

    [DllImport("PS2KatamariSimulation")]
    public static extern int GetMonoDataConstScreamSeType(int u16MonoNameIdx);

    [DllImport("PS2KatamariSimulation")]
    public static extern int GetMonoDataConstParent(int u16MonoNameIdx);

    /// <summary>
    /// Pushes movement tuning: four speed and four acceleration multipliers (F, B, S, D), a
    /// rotation multiplier, a height limit and three camera delays. MonoInitUnityPlacements calls
    /// it last, with values taken from GlobalWork.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    public static extern void SetKatamariSpeed(
        float spF,
        float spB,
        float spS,
        float spD,
        float acF,
        float acB,
        float acS,
        float acD,
        float rot,
        float yLimit,
        float delayX,
        float delayY,
        float delayZ);

    /// <summary>
    /// Volume and catch diameter are passed by ref, so the caller's variables receive the native
    /// results.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    public static extern void MonoGetVolume(int pracementindex, ref float volume, ref float catchDiameter);

    [DllImport("PS2KatamariSimulation")]
    public static extern int MonoGetPlacementData(int placementIndex, int dataType);

    [DllImport("PS2KatamariSimulation")]
    public static extern void MonoGetPlacementDataLocation(
        int placementIndex,
        int dataType,
        out float x,
        out float y,
        out float z,
        out float w);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetPropStopFlag(int index, int flag);

    /// <summary>
    /// Starts the native simulation for a player with a size override and a mission number.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    public static extern void Init(int playerIndex, float overRideSize, int mission);

    [DllImport("PS2KatamariSimulation")]
    public static extern void ChangeNextArea();

    [DllImport("PS2KatamariSimulation")]
    public static extern void Tick(float delta);

    [DllImport("PS2KatamariSimulation")]
    public static extern void DoPropPlacementFinalisation();

    [DllImport("PS2KatamariSimulation")]
    public static extern void ApplyBrake();

    [DllImport("PS2KatamariSimulation")]
    public static extern float GetKatamariRadius(int player);

    [DllImport("PS2KatamariSimulation")]
    public static extern uint GetKatamariDiameterInt(int player);

    [DllImport("PS2KatamariSimulation")]
    public static extern float GetKatamariVolume(int player);

    [DllImport("PS2KatamariSimulation")]
    public static extern int GetKatamariCatchCountB();

    [DllImport("PS2KatamariSimulation")]
    public static extern float GetKatamariDisplayRadius(int player);

    /// <summary>
    /// Matrix getters return three basis rows as nine floats, named row then column.
    /// GetCameraTransform maps that order onto Matrix4x4 fields m00 through m22.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    public static extern void GetKatamariMatrix(
        int player,
        out float xx,
        out float xy,
        out float xz,
        out float yx,
        out float yy,
        out float yz,
        out float zx,
        out float zy,
        out float zz);

    [DllImport("PS2KatamariSimulation")]
    public static extern void GetKatamariTranslation(
        int player,
        out float x,
        out float y,
        out float z,
        out float sx,
        out float sy,
        out float sz);

    /// <summary>
    /// Same nine-float row layout as GetKatamariMatrix, but for the whole map, with no player
    /// index.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    public static extern void GetMapRollMatrix(
        out float xx,
        out float xy,
        out float xz,
        out float yx,
        out float yy,
        out float yz,
        out float zx,
        out float zy,
        out float zz);

    /// <summary>
    /// Adds translation and an offset after the basis rows. GetCameraTransform uses offs to pull
    /// the camera along its forward axis.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    public static extern void GetCamera(
        int player,
        out float xx,
        out float xy,
        out float xz,
        out float yx,
        out float yy,
        out float yz,
        out float zx,
        out float zy,
        out float zz,
        out float tx,
        out float ty,
        out float tz,
        out float offs);

    /// <summary>
    /// The IntPtr is a raw buffer that the native side writes into, so the caller must supply
    /// memory large enough for one matrix.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    public static extern void GetPropMatrix(int monoControlIndex, IntPtr matrixData);

    [DllImport("PS2KatamariSimulation")]
    public static extern int GetSubObjectCount(int monoControlIndex);

    [DllImport("PS2KatamariSimulation")]
    public static extern void GetSubObjectPosition(
        int monoControlIndex,
        int subObjectIndex,
        out float posX,
        out float posY,
        out float posZ,
        out float rotX,
        out float rotY,
        out float rotZ);

    [DllImport("PS2KatamariSimulation")]
    public static extern void GetPropSize(int monoControlIndex, out float size);

    [DllImport("PS2KatamariSimulation")]
    public static extern int GetPropMatrices(IntPtr matrixData);

    [DllImport("PS2KatamariSimulation")]
    public static extern bool IsAttached(int monoControlIndex);

    [DllImport("PS2KatamariSimulation")]
    public static extern bool CanBeCollected(int monoControlIndex);

    [DllImport("PS2KatamariSimulation")]
    public static extern int GetPropAttached(IntPtr propData);

    /// <summary>
    /// Returns the prince's basis, translation and several state values in one call;
    /// GetPrinceTransform wraps it for Transform targets.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    public static extern bool GetPrince(
        int player,
        out float xx,
        out float xy,
        out float xz,
        out float yx,
        out float yy,
        out float yz,
        out float zx,
        out float zy,
        out float zz,
        out float tx,
        out float ty,
        out float tz,
        out int viewMode,
        out int faceMode,
        out int alMode,
        out int alType,
        out int hitWater,
        out float mapLoopRate);

    [DllImport("PS2KatamariSimulation")]
    public static extern void GetSpeed(int player, out float x, out float y, out float z);

    [DllImport("PS2KatamariSimulation")]
    public static extern float GetRadiusTargetPercent(int player);

    [DllImport("PS2KatamariSimulation")]
    public static extern float GetPreclearAlpha();

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetShootingMode(int player, bool fg, bool reset);

    [DllImport("PS2KatamariSimulation")]
    public static extern void AddKatamariRadius(int player, float add);

    /// <summary>
    /// Each stick click comes as two separate flags, one ending in Down and one in IsDown, and both
    /// are passed as given.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    public static extern void SetStickState(
        int player,
        float leftStickX,
        float leftStickY,
        float rightStickX,
        float rightStickY,
        bool leftStickClickDown,
        bool rightStickClickDown,
        bool leftStickClickIsDown,
        bool rightStickClickIsDown);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetGameMode(int mode);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetTutorialA(int page, int value);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetTriggerState(
        int playerNo,
        bool triggerLeft1Down,
        bool triggerLeft2Down,
        bool triggerRight1Down,
        bool triggerRight2Down,
        bool triggerLeft1IsDown,
        bool triggerLeft2IsDown,
        bool triggerRight1IsDown,
        bool triggerRight2IsDown,
        bool crossClick);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetCameraSideVector(float x, float y, float z);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetKatamariMatrix(
        float xx,
        float xy,
        float xz,
        float yx,
        float yy,
        float yz,
        float zx,
        float zy,
        float zz);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetKatamariTranslation(int player, float x, float y, float z);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetPropMatrix(int monoControlIndex, IntPtr matrix);

    [DllImport("PS2KatamariSimulation")]
    public static extern void TriggerCrumble(int player);

    [DllImport("PS2KatamariSimulation")]
    public static extern void DumpAllProps(int player);

    [DllImport("PS2KatamariSimulation")]
    public static extern void DropNProps(int player, int count);

    [DllImport("PS2KatamariSimulation")]
    public static extern void StartWheelSpin();

    [DllImport("PS2KatamariSimulation")]
    public static extern void CancelSpinDash();

    [DllImport("PS2KatamariSimulation")]
    public static extern void TriggerDash();

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetGameTime(int gameTime, int remainTime, int freeze, int camEff1P);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetPreclearMode(int mode);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetMapChangeMode(int mode);

    [DllImport("PS2KatamariSimulation")]
    public static extern void AutoPilotStart(float x, float y, float z);

    [DllImport("PS2KatamariSimulation")]
    public static extern void AutoPilotEnd();

    [DllImport("PS2KatamariSimulation")]
    public static extern void AutoPilotUpdate(float x, float y, float z, bool clearMatrix);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetDrawCollisionMesh(bool enabled);

    /// <summary>
    /// PullObjectsToPoint1 takes one target point and PullObjectsToPoint2 takes two; both share the
    /// type, speed and attraction size arguments.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    public static extern void PullObjectsToPoint1(
        int type,
        float speed,
        float attractionPointSize,
        float x1,
        float y1,
        float z1);

    [DllImport("PS2KatamariSimulation")]
    public static extern void PullObjectsToPoint2(
        int type,
        float speed,
        float attractionPointSize,
        float x1,
        float y1,
        float z1,
        float x2,
        float y2,
        float z2);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetGravity(float x, float y, float z);


    /// <summary>
    /// Each TakesCallback export receives a managed delegate for one callback kind along with that
    /// callback's arguments. Initialise calls each of them once, with its matching static Callback
    /// method.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    public static extern void TakesCallbackMonoGenerate(
        myCallbackMonoGenerateDelegate functionPointer,
        int idx,
        int u16MonoNameIdx);

    [DllImport("PS2KatamariSimulation")]
    public static extern int TakesCallbackMotionEnd(myCallbackMotionEndDelegate functionPointer, int playerNo);

    [DllImport("PS2KatamariSimulation")]
    public static extern void TakesCallbackPrint(myCallbackPrintDelegate functionPointer, string text);

    [DllImport("PS2KatamariSimulation")]
    public static extern void TakesCallbackDrawDebugLine(
        myCallbackDrawDebugLineDelegate callback,
        float point0x,
        float point0y,
        float point0z,
        float point1x,
        float point1y,
        float point1z,
        int type);

    [DllImport("PS2KatamariSimulation")]
    public static extern void TakesCallbackDrawDebugSphere(
        myCallbackDrawDebugSphereDelegate callback,
        float x,
        float y,
        float z,
        float radius);

    [DllImport("PS2KatamariSimulation")]
    public static extern void TakesCallbackMessageRequest(myCallbackMessageRequestDelegate callback, int msgNo);

    [DllImport("PS2KatamariSimulation")]
    public static extern int TakesCallbackDoHit(
        myCallbackDoHitDelegate callback,
        float point0x,
        float point0y,
        float point0z,
        float point1x,
        float point1y,
        float point1z,
        int includeObjects,
        int drawHits,
        int callType);

    [DllImport("PS2KatamariSimulation")]
    public static extern int TakesCallbackGetHitCount(myCallbackGetHitCountDelegate callback);

    [DllImport("PS2KatamariSimulation")]
    public static extern void TakesCallbackGetImpactPoint(
        myCallbackGetImpactPointDelegate functionPointer,
        int hitIndex,
        ref float x,
        ref float y,
        ref float z);

    [DllImport("PS2KatamariSimulation")]
    public static extern void TakesCallbackGetImpactNormal(
        myCallbackGetImpactNormalDelegate functionPointer,
        int hitIndex,
        ref float x,
        ref float y,
        ref float z);

    [DllImport("PS2KatamariSimulation")]
    public static extern void TakesCallbackGetHitAttribute(
        myCallbackGetHitAttributeDelegate functionPointer,
        int hitIndex,
        ref int hitAttribute);

    [DllImport("PS2KatamariSimulation")]
    public static extern void TakesCallbackPlaySoundFX(
        myCallbackGetCallbackPlaySoundFX functionPointer,
        int soundID,
        float volumne,
        int pan);

    [DllImport("PS2KatamariSimulation")]
    public static extern void TakesCallbackPlayVisualFX(
        myCallbackGetCallbackPlayVisualFX functionPointer,
        int vfxID,
        float posX,
        float posY,
        float posZ,
        float dirX,
        float dirY,
        float dirZ,
        float scale,
        int attachID,
        int playerID);

    [DllImport("PS2KatamariSimulation")]
    public static extern void TakesCallbackVibration(
        myCallbackGetCallbackVibration functionPointer,
        int playerNo,
        float ratio,
        float time,
        int no);

    [DllImport("PS2KatamariSimulation")]
    public static extern void TakesCallbackPlayAnimation(
        myCallbackGetCallbackPlayAnimation functionPointer,
        int playerNo,
        int animationID,
        float speed,
        int repeat);

    /// <summary>
    /// The return value is marshalled as a one-byte bool instead of the default four-byte BOOL.
    /// State comes back as a raw pointer and a byte length.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    [return: MarshalAs(UnmanagedType.I1)]
    public static extern bool TakesCallbackOujiState(int playerID, out IntPtr stateData, out int dataSize);

    [DllImport("PS2KatamariSimulation")]
    public static extern void TakesCallbackLogPropCollected(
        myCallbackGetCallbackLogPropCollected functionPointer,
        int monoControlIndex);

    [DllImport("PS2KatamariSimulation")]
    public static extern void TakesCallbackSetCamera(
        myCallbackGetCallbackSetCamera functionPointer,
        float xx,
        float xy,
        float xz,
        float yx,
        float yy,
        float yz,
        float zx,
        float zy,
        float zz,
        float tx,
        float ty,
        float tz);

    [DllImport("PS2KatamariSimulation")]
    public static extern void TakesCallbackVsVolumeDiff(
        myCallbackVsVolumeDiff functionPointer,
        int f1,
        int f2,
        int f3,
        float ratio,
        float time,
        int recover);


    /// <summary>
    /// Private, so callers open native prop initialisation through MonoInitWithUnityPlacements.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    private static extern void MonoInitStart(
        IntPtr monoData,
        int mission,
        int area,
        int stage,
        int kadaiFlag,
        int clearFlag,
        int endFlag);

    /// <summary>
    /// Registers one prop with the native side and returns its control index.
    /// MonoInitUnityPlacements stores that index in AttachableProp.monoControlIndex and uses it to
    /// size and fill the GlobalWork arrays.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    private static extern int MonoInitAddProp(
        float posX,
        float posY,
        float posZ,
        float rotX,
        float rotY,
        float rotZ,
        float rotW,
        float sclX,
        float sclY,
        float sclZ,
        ushort u16MonoNameIdx,
        ushort u8LocPosType,
        short s8RandomLocGroupNo,
        short s16MonoMoveTypeNo,
        short s8MonoHitOnAreaNo,
        ushort u8MonoLinkActNo,
        ushort u8MonoExActTypeNo,
        ushort u8MonoIdNameNo,
        short s8MonoDispOffAreaNo,
        ushort u8VsMonoDropFlag,
        short s8MonoCommentNo,
        short s8MonoCommentGroupNo,
        short s8MonoTwinsNo,
        ushort u8MonoShakeOffFlag);

    /// <summary>
    /// Links a registered prop to its parent by control index; MonoInitUnityPlacements passes -1
    /// when a prop has no parentProp.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    public static extern void MonoInitAddPropSetParent(int placementIndex, int parentPlacementIndex);

    /// <summary>
    /// Closes the native prop list; MonoInitUnityPlacements calls it after all adds and parent
    /// links.
    /// </summary>
    [DllImport("PS2KatamariSimulation")]
    private static extern void MonoInitEnd();

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetCameraCheckScaleUp(int player, int flag);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetGameStart(int player, int area);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetAreaChange(int player);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetCameraMode(int player, int mode);

    [DllImport("PS2KatamariSimulation")]
    public static extern void SetStoreFlag(int flag);

    [DllImport("PS2KatamariSimulation")]
    public static extern int KataVsGet_AttackCount(int _pl);

    [DllImport("PS2KatamariSimulation")]
    public static extern int KataVsGet_CatchCount(int _pl);

    /// <summary>
    /// Thin public wrapper that passes every argument unchanged to the private MonoInitStart.
    /// </summary>
    public static void MonoInitWithUnityPlacements(IntPtr monoData, int mission, int area, int stage, int kadaiFlag, int clearFlag, int endFlag)
    {
        MonoInitStart(monoData, mission, area, stage, kadaiFlag, clearFlag, endFlag);
    }

    /// <summary>
    /// Registers the current area's non-reserve props with the native simulation in sibling order
    /// and sends their parent links. It also fills the GlobalWork index arrays, then calls
    /// MonoInitEnd and sets katamari speed. Areas before nowArea are only scanned for their
    /// existing control indices and reserve counts. Areas after it are deactivated.
    /// </summary>
    public static void MonoInitUnityPlacements(int nowArea)
    {
        var gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        var pModGameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
        // nowCtrlIdx holds the highest control index seen so far and activePropCount the number of
        // reserve props; together they size the arrays allocated after the scan.
        var nowCtrlIdx = 0;
        var activePropCount = 0;
        var areaIndex = 0;
        // One slot per area; a slot stays null when no props root is found for that area.
        gWork.objSceneTop = new GameObject[gWork.areaNum];
        // An empty COMBINE_NAME means each area's props live in their own scene; otherwise one
        // combined scene holds every area's root.
        if (gWork.mission.COMBINE_NAME.Equals(string.Empty))
        {
            areaIndex = 0;
            while (areaIndex < gWork.areaNum)
            {
                gWork.objSceneTop[areaIndex] = null;
                // Skips an area whose scene name is empty, and, outside VS mode, any area beyond
                // nowArea. In VS mode later areas are still looked up so their props root is
                // stored, but their scene's first root is switched off below.
                if (!((gWork.u8GameInfoMode != DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS && areaIndex > nowArea) ||
                      gWork.missionPropSceneName[areaIndex].Equals(string.Empty)))
                {
                    var scene = SceneManager.GetSceneByName(gWork.missionPropSceneName[areaIndex]);
                    var rootGameObjects = scene.GetRootGameObjects();
                    foreach (var gameObject in rootGameObjects)
                    {
                        // Only a root object named "props" becomes the area's scene top; if none
                        // matches, the slot stays null.
                        if (gameObject.name.Equals("props"))
                        {
                            gWork.objSceneTop[areaIndex] = gameObject;
                            break;
                        }
                    }

                    // The scene's first root is deactivated, whichever object that happens to be.
                    if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS && areaIndex > nowArea)
                        rootGameObjects[0].SetActive(false);
                }

                areaIndex++;
            }
        }
        else
        {
            // The first areaNum root objects are checked, and each one carrying a
            // PropMaterialController is stored under its areaNo. Root order therefore need not
            // match area order.
            var scene = SceneManager.GetSceneByName(gWork.mission.COMBINE_NAME);
            var rootGameObjects = scene.GetRootGameObjects();
            areaIndex = 0;
            while (areaIndex < gWork.areaNum)
            {
                var propMaterialController = rootGameObjects[areaIndex].GetComponent<PropMaterialController>();
                if (propMaterialController != null)
                    gWork.objSceneTop[propMaterialController.areaNo] = rootGameObjects[areaIndex];
                areaIndex++;
            }
        }

        areaIndex = 0;
        var objSceneTop = gWork.objSceneTop;
        
        // Runs before the placement pass below reads any prop transforms.
        if(randomizer.SHOULD_RANDOMIZE) randomizer.Randomize();
        foreach (var sceneTop in objSceneTop)
        {
            if (sceneTop != null)
            {
                // Areas past nowArea are hidden; the current area and earlier ones are made
                // active.
                if (areaIndex > nowArea)
                {
                    sceneTop.SetActive(false);
                }
                else
                {
                    if (!sceneTop.activeSelf)
                    {
                        sceneTop.SetActive(true);
                    }

                    // Passing true includes inactive children, so props disabled in the hierarchy
                    // are still collected.
                    var componentsInChildren = sceneTop.GetComponentsInChildren<AttachableProp>(true);
                    if (areaIndex == nowArea)
                    {
                        // Props are ordered by sibling index within their own parent. The
                        // dictionary pairs each prop with that index and Sort orders ascending, so
                        // siblings at 2, 0, 1 register in the order 0, 1, 2. Props under different
                        // parents can share an index, and List.Sort is not stable, so their
                        // relative order is not fixed.
                        List<KeyValuePair<AttachableProp, int>> sortProps;
                        {
                            var rawKeyValues = new Dictionary<AttachableProp, int>();
                            foreach (AttachableProp prop in componentsInChildren)
                            {
                                rawKeyValues.Add(prop,prop.gameObject.transform.GetSiblingIndex());
                            }
                            sortProps = new List<KeyValuePair<AttachableProp, int>>(rawKeyValues);

                            sortProps.Sort(delegate (KeyValuePair<AttachableProp, int> a, KeyValuePair<AttachableProp, int> b)
                            {
                                return a.Value - b.Value;
                            });
                        }
                        foreach (var prop in sortProps)
                        {
                            var attachableProp = prop.Key;
                            var transform = attachableProp.gameObject.transform;
                            // Reserve props are not registered here. They are queued in
                            // listReserveMono and counted, so the arrays get one extra slot per
                            // reserve prop.
                            if (attachableProp.isReserve)
                            {
                                activePropCount++;
                                gWork.listReserveMono.Add(attachableProp);
                            }
                            else
                            {
                                // Stores the inverse of the parent's world rotation as it stands
                                // at placement time.
                                if (attachableProp.parentProp != null)
                                {
                                    attachableProp.parentInverse =
                                        Quaternion.Inverse(attachableProp.parentProp.gameObject.transform.rotation);
                                }

                                // In mission VS_02, a prop with name index 156 is repositioned
                                // according to nowCtrlIdx. At this point nowCtrlIdx is the highest
                                // control index registered before this prop, not the prop's own
                                // index.
                                if (gWork.playMission == DefineEnum.GAMEINFO_MIS.GAMEINFO_VS_02 &&
                                    attachableProp.u16MonoNameIdx == 156)
                                    switch (nowCtrlIdx)
                                    {
                                        case 121:
                                            transform.position = new Vector3(transform.position.x, -0.38f,
                                                transform.position.z);
                                            break;
                                        case 122:
                                            transform.position = new Vector3(-4.2f, -0.2f, transform.position.z);
                                            break;
                                        case 123:
                                            transform.position = new Vector3(transform.position.x, -0.37f,
                                                transform.position.z);
                                            break;
                                        case 124:
                                            transform.position = new Vector3(-2.12f, -0.16f, -3.68f);
                                            break;
                                        case 125:
                                            transform.position = new Vector3(transform.position.x, -0.37f,
                                                transform.position.z);
                                            break;
                                        case 126:
                                            transform.position = new Vector3(2.12f, -0.16f, -3.68f);
                                            break;
                                    }

                                // For name index 499, an Euler pitch in [90, 180) combined with a
                                // yaw in (0, 90] is rewritten to yaw 180 and roll 0, keeping the
                                // pitch. For example, (120, 45, 10) becomes (120, 180, 0).
                                if (attachableProp.u16MonoNameIdx == 499)
                                    if (transform.eulerAngles.x >= 90f && transform.eulerAngles.x < 180f &&
                                        transform.eulerAngles.y <= 90f && transform.eulerAngles.y > 0f)
                                        transform.rotation =
                                            Quaternion.Euler(transform.eulerAngles.x, 180f, 0f);

                                // In endless categories, the prop's saved initial pose overrides
                                // the scene transform. It is looked up by monoControlIndex as it
                                // stands before MonoInitAddProp reassigns it below.
                                if (pModGameplay.IsEndlessCategoryActive())
                                {
                                    attachableProp.RequestMonoRotation();
                                    var propSaveState =
                                        SingletonMonoBehaviour<SaveStateManager>.Instance
                                            .GetInitialPropData(attachableProp.monoControlIndex);
                                    if (propSaveState != null)
                                    {
                                        attachableProp.transform.position = propSaveState.Value.position;
                                        attachableProp.transform.rotation = propSaveState.Value.rotation;
                                    }
                                }

                                // Unity returns the angle in degrees, and dividing by 57.29578
                                // converts it to radians. A 90 degree turn about +Y is therefore
                                // sent as axis (0, -1, 0) with w of about 1.5708. The axis is
                                // negated, and w carries the angle rather than a quaternion
                                // component.
                                transform.rotation.ToAngleAxis(out var angle, out var axis);
                                var yOffset = 0f;
                                // Name index 1702 is registered lower by a fixed offset; the scene
                                // transform itself is left unchanged.
                                if (attachableProp.u16MonoNameIdx == 1702) yOffset = -0.124336f;
                                var position = transform.position;
                                float posX = position.x;
                                var posY = position.y + yOffset;
                                float posZ = position.z;
                                var rotX = 0f - axis.x;
                                var rotY = 0f - axis.y;
                                var rotZ = 0f - axis.z;
                                var rotW = angle / 57.29578f;
                                var localScale = transform.localScale;
                                var scaleX = localScale.x;
                                var scaleY = localScale.y;
                                var scaleZ = localScale.y;
                                // The returned index overwrites monoControlIndex, and the second
                                // pass keys every GlobalWork array by it.
                                attachableProp.monoControlIndex = MonoInitAddProp(posX, posY, posZ, rotX, rotY, rotZ, rotW, scaleX,
                                    scaleY, scaleZ, attachableProp.u16MonoNameIdx, attachableProp.u8LocPosType,
                                    attachableProp.s8RandomLocGroupNo, attachableProp.s16MonoMoveTypeNo,
                                    attachableProp.s8MonoHitOnAreaNo, attachableProp.u8MonoLinkActNo,
                                    attachableProp.u8MonoExActTypeNo, attachableProp.u8MonoIdNameNo,
                                    attachableProp.s8MonoDispOffAreaNo, attachableProp.u8VsMonoDropFlag,
                                    attachableProp.s8MonoCommentNo, attachableProp.s8MonoCommentGroupNo,
                                    attachableProp.s8MonoTwinsNo, attachableProp.u8MonoShakeOffFlag);
                                // The pose is recorded after registration, so the record is keyed
                                // by the newly assigned control index.
                                if (pModGameplay.IsEndlessCategoryActive())
                                {
                                    var saveStateManager = SingletonMonoBehaviour<SaveStateManager>.Instance;
                                    saveStateManager.RecordInitialPropData(attachableProp.monoControlIndex,
                                        attachableProp.transform);
                                }

                                // Keeps a running maximum, because the arrays are sized from the
                                // largest index rather than from the prop count.
                                if (nowCtrlIdx < attachableProp.monoControlIndex)
                                    nowCtrlIdx = attachableProp.monoControlIndex;
                            }
                        }
                    }
                    else
                    {
                        // Earlier areas register nothing. Whatever control indices their props
                        // already hold still count toward the maximum, and their reserve props
                        // still add to the reserve count.
                        foreach (var otherProp in componentsInChildren)
                        {
                            if (otherProp != null)
                            {
                                if (nowCtrlIdx < otherProp.monoControlIndex)
                                    nowCtrlIdx = otherProp.monoControlIndex;
                                if (otherProp.isReserve)
                                    activePropCount++;
                            }
                        }
                    }
                }
            }

            areaIndex++;
        }

        // Each array holds nowCtrlIdx + 1 + activePropCount slots. For example, a highest index of
        // 200 with 5 reserve props gives 206 slots. With no indices and no reserves, the length is
        // 1.
        gWork.monoCtrlIndex = new AttachableProp[nowCtrlIdx + 1 + activePropCount];
        gWork.listProp = new AttachableProp[nowCtrlIdx + 1 + activePropCount];
        gWork.activeProp = new bool[nowCtrlIdx + 1 + activePropCount];
        // Every slot starts empty; the second pass fills only the indices it finds.
        for (var j = 0; j < gWork.listProp.Length; j++)
        {
            gWork.monoCtrlIndex[j] = null;
            gWork.listProp[j] = null;
            gWork.activeProp[j] = false;
        }

        areaIndex = 0;
        // Second pass over every stored root, once all control indices are final.
        foreach (var propObj in gWork.objSceneTop)
        {
            if (propObj != null)
            {
                var attachableProps = propObj.GetComponentsInChildren<AttachableProp>(true);
                foreach (var areaProp in attachableProps)
                {
                    // A prop whose index is -1 is left out of both the parent links and the
                    // arrays.
                    if (areaProp.monoControlIndex == -1)
                    {
                        continue;
                    }

                    // Parent links go only to current-area props in the same scene as the root,
                    // matching the first pass. Every current-area prop has been registered by now,
                    // so the parent's index sent here and kept in parentPropID is the one just
                    // returned by the native side.
                    if (areaIndex == nowArea && propObj.scene == areaProp.gameObject.scene)
                    {
                        if (areaProp.parentProp != null)
                        {
                            MonoInitAddPropSetParent(areaProp.monoControlIndex,
                                areaProp.parentProp.monoControlIndex);
                            areaProp.parentPropID = areaProp.parentProp.monoControlIndex;
                        }
                        else
                        {
                            MonoInitAddPropSetParent(areaProp.monoControlIndex, -1);
                        }
                    }

                    // Only props with s8RandomLocGroupNo of -1 and an index inside the arrays are
                    // entered, from every stored root. All three arrays share that index.
                    if (areaProp.s8RandomLocGroupNo == -1 && areaProp.monoControlIndex < gWork.listProp.Length)
                    {
                        gWork.listProp[areaProp.monoControlIndex] = areaProp;
                        gWork.activeProp[areaProp.monoControlIndex] = true;
                        gWork.monoCtrlIndex[areaProp.monoControlIndex] = areaProp;
                    }
                }
            }

            areaIndex++;
        }

        // Closes the native prop list, then pushes speed settings. yLimit comes from WARP_POS
        // indexed by startAreaNo + nowArea, so start area 1 with nowArea 2 reads WARP_POS[3].
        MonoInitEnd();
        SetKatamariSpeed(gWork.fSpeedMulRatioF, gWork.fSpeedMulRatioB, gWork.fSpeedMulRatioS,
            gWork.fSpeedMulRatioD, gWork.fAccelMulRatioF, gWork.fAccelMulRatioB, gWork.fAccelMulRatioS,
            gWork.fAccelMulRatioD, gWork.fRotMul, gWork.mission.WARP_POS[gWork.startAreaNo + nowArea],
            gWork.cameraDelayX, gWork.cameraDelayY, gWork.cameraDelayZ);
    }

    /// <summary>
    /// Stores the objects the static callbacks read, then registers each callback with the native
    /// side. The fields are assigned before any TakesCallback call, so a callback invoked during
    /// registration already sees them. mParticleManager and mGameManager come from a scene search
    /// and are null when no such object exists.
    /// </summary>
    public void Initialise(PS2KatamariSimulation simulation)
    {
        mSimulation = simulation;
        SingletonMonoBehaviour<PMod.Gameplay.PModGameplay>.Instance.SetSimulationRngBeforeAttempt();
        mParticleManager = FindObjectOfType(typeof(ParticleManager)) as ParticleManager;
        mGameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
        var x = 0f;
        var y = 0f;
        var z = 0f;
        var hitAttribute = 0;
        // CallbackMonoGenerate, CallbackMotionEnd and CallbackMessageRequest treat -1 as no
        // request, and these calls pass -1.
        TakesCallbackMonoGenerate(CallbackMonoGenerate, -1, -1);
        TakesCallbackMotionEnd(CallbackMotionEnd, -1);
        TakesCallbackPrint(CallbackPrint, "CallbackPrint Load");
        TakesCallbackMessageRequest(CallbackMessageRequest, -1);
        TakesCallbackDoHit(CallbackDoHit, 0f, 0f, 0f, 0f, 0f, 0f, 0, 0, 0);
        TakesCallbackGetHitCount(CallbackGetHitCount);
        TakesCallbackGetImpactPoint(CallbackGetImpactPoint, 0, ref x, ref y, ref z);
        TakesCallbackGetImpactNormal(CallbackGetImpactNormal, 0, ref x, ref y, ref z);
        TakesCallbackGetHitAttribute(CallbackGetHitAttribute, 0, ref hitAttribute);
        TakesCallbackPlaySoundFX(CallbackPlaySoundFX, 0, 0f, 0);
        TakesCallbackPlayVisualFX(CallbackPlayVisualFX, 0, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0, 0);
        TakesCallbackVibration(CallbackVibration, 0, 0f, 0f, 0);
        TakesCallbackPlayAnimation(CallbackPlayAnimation, 0, 0, 0f, 0);
        TakesCallbackSetCamera(CallbackSetCamera, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f);
        // CallbackVsVolumeDiff reads -1 in recover, f1 and ratio as unset, and those are the
        // values passed here.
        TakesCallbackVsVolumeDiff(CallbackVsVolumeDiff, -1, 0, 0, -1f, 0f, -1);
        TakesCallbackLogPropCollected(CallbackLogPropCollected, -1);
        TakesCallbackDrawDebugLine(CallbackDrawDebugLine, 0f, 0f, 0f, 0f, 0f, 0f, 0);
        TakesCallbackDrawDebugSphere(CallbackDrawDebugSphere, 0f, 0f, 0f, 0f);
    }

    /// <summary>
    /// Native code can only call static methods marked with MonoPInvokeCallback in AOT builds, so
    /// every handler reads shared static fields. An idx of -1 generates nothing.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(myCallbackMonoGenerateDelegate))]
    private static void CallbackMonoGenerate(int idx, int u16MonoNameIdx)
    {
        if (idx != -1) mGameManager.GenerateMono(idx, u16MonoNameIdx);
    }

    [AOT.MonoPInvokeCallback(typeof(myCallbackMotionEndDelegate))]
    private static int CallbackMotionEnd(int playerNo)
    {
        // Returns 0 for -1 without touching mGameManager; any other player number is answered by
        // the game manager.
        return playerNo == -1 ? 0 : mGameManager.GetMotionEnd(playerNo);
    }

    [AOT.MonoPInvokeCallback(typeof(myCallbackPrintDelegate))]
    private static void CallbackPrint(string text)
    {
    }

    [AOT.MonoPInvokeCallback(typeof(myCallbackDrawDebugLineDelegate))]
    private static void CallbackDrawDebugLine(
        float point0x,
        float point0y,
        float point0z,
        float point1x,
        float point1y,
        float point1z,
        int type)
    {
    }

    [AOT.MonoPInvokeCallback(typeof(myCallbackDrawDebugSphereDelegate))]
    private static void CallbackDrawDebugSphere(float x, float y, float z, float radius)
    {
    }

    /// <summary>
    /// The only callback that checks mSimulation for null before using it.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(myCallbackGetCallbackPlayAnimation))]
    private static void CallbackPlayAnimation(int playerNo, int animationID, float speed, int repeat)
    {
        if (mSimulation != null) mSimulation.PlayAnimation(playerNo, animationID, speed, repeat);
    }

    [AOT.MonoPInvokeCallback(typeof(myCallbackMessageRequestDelegate))]
    private static void CallbackMessageRequest(int u16MonoCtrlIdx)
    {
        // The value is used as an index into monoCtrlIndex; -1 is ignored.
        if (u16MonoCtrlIdx != -1)
        {
            var gWork = mGameManager.gWork;
            // The prop is flagged only while at least one of the two first-move flags is still
            // zero and a prop exists at that index.
            if ((gWork.u8Sw1stMvMonoSuccess == 0 || gWork.u8Sw1stMvMonoFailure == 0) &&
                gWork.monoCtrlIndex[u16MonoCtrlIdx] != null)
            {
                var attachableProp = gWork.monoCtrlIndex[u16MonoCtrlIdx];
                attachableProp.isCheck1StMessage = true;
            }
        }
    }

    [AOT.MonoPInvokeCallback(typeof(myCallbackDoHitDelegate))]
    private static int CallbackDoHit(
        float point0x,
        float point0y,
        float point0z,
        float point1x,
        float point1y,
        float point1z,
        int includeObjects,
        int drawHits,
        int callType)
    {
        // Builds the segment from the native floats. Only an integer flag of exactly 1 counts as
        // true, so 2 is read as false.
        var point0 = new Vector3(point0x, point0y, point0z);
        var point1 = new Vector3(point1x, point1y, point1z);
        var includeObjectsFlag = false;
        var drawHitsFlag = false;
        if (includeObjects == 1) includeObjectsFlag = true;
        if (drawHits == 1) drawHitsFlag = true;
        // Logging needs both the debug setting and a callType above 0; the query itself runs in
        // every case.
        if (DebugConfig.settings.logSimulationHitEvents && callType > 0)
            DebugUtil.DebugLog(
                $"p0:{point0.ToString("F6")}, p1:{point1.ToString("F6")}, includeObjs={includeObjects}, callType={callType}");
        // The hit count from CollisionHelper goes straight back to the native side as the return
        // value.
        return CollisionHelper.DoHit(point0, point1, includeObjectsFlag, drawHitsFlag, callType);
    }

    /// <summary>
    /// This and the three callbacks after it serve per-hit queries from CollisionHelper, by hit
    /// index. Results are written through the ref parameters the native side passed.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(myCallbackDoHitDelegate))]
    private static int CallbackGetHitCount()
    {
        return CollisionHelper.GetHitCount();
    }

    [AOT.MonoPInvokeCallback(typeof(myCallbackGetImpactPointDelegate))]
    private static void CallbackGetImpactPoint(int hitIndex, ref float x, ref float y, ref float z)
    {
        CollisionHelper.GetImpactPoint(hitIndex, ref x, ref y, ref z);
    }

    [AOT.MonoPInvokeCallback(typeof(myCallbackGetImpactNormalDelegate))]
    private static void CallbackGetImpactNormal(int hitIndex, ref float x, ref float y, ref float z)
    {
        CollisionHelper.GetImpactNormal(hitIndex, ref x, ref y, ref z);
    }

    [AOT.MonoPInvokeCallback(typeof(myCallbackGetHitAttributeDelegate))]
    private static void CallbackGetHitAttribute(int hitIndex, ref int hitAttribute)
    {
        CollisionHelper.GetHitAttribute(hitIndex, ref hitAttribute);
    }

    [AOT.MonoPInvokeCallback(typeof(myCallbackGetCallbackPlaySoundFX))]
    private static void CallbackPlaySoundFX(int soundID, float volume, int pan)
    {
        // Every sound is dropped once the state is GAMECLEAR, including the events emitted below.
        if (mGameManager.gWork.u8State == DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_GAMECLEAR) return;

        var pitch = 1f;
        // IDs 16 to 20 also raise GAMEMSG_1ST_KUZURE. IDs of 120 and above are pitched by stage:
        // ID 130 plays at 1.0666 on stage 2 and 1.1333 on stage 3, and stays at 1 on any other
        // stage.
        if (soundID >= 16 && soundID <= 20)
        {
            mGameManager.sMsgSys.gYm_GameMsg_1st(DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_KUZURE);
        }
        else if (soundID >= 120)
        {
            switch (mGameManager.gWork.stageNo)
            {
                case 3:
                    pitch = 1.1333f;
                    break;
                case 2:
                    pitch = 1.0666f;
                    break;
            }
        }

        // Gunshot volume is multiplied by the saved gun volume option, so an option of 0.5 halves
        // it, before logging and playback.
        if (soundID == (int) SOUND_ID.POLICEMAN_GUNSHOT)
            volume *= saveFile.saveData.gameOptions.gunVolume;

        // Only spin, flip and brake emit events. BOOST and VAULT have enum entries but no case,
        // and the sound still plays for every ID.
        switch ((SOUND_ID) soundID)
        {
            case SOUND_ID.PLAYER_SPIN:
                eventBus.Emit(PMod.VOID_EVENT.GAME_PLAYER_SPIN);
                break;
            case SOUND_ID.PLAYER_FLIP:
                eventBus.Emit(PMod.VOID_EVENT.GAME_PLAYER_FLIP);
                break;
            case SOUND_ID.PLAYER_BRAKE:
                eventBus.Emit(PMod.VOID_EVENT.GAME_PLAYER_BRAKE);
                break;
        }

        if (DebugConfig.settings.logSimulationSfxEvents)
        {
            DebugUtil.DebugLog(
                $"Simulation SFX event: ID={soundID}, volume={volume}, pan={pan}, pitch={pitch}");
        }

        // Plays on the SE channel from the game bank with the computed pitch and volume; pan is
        // only written to the log.
        SingletonMonoBehaviour<SoundController>.Instance.Play(
            SoundController.eChannel.SE,
            SoundData.eClipGroup.GameBank,
            soundID,
            false,
            pitch,
            0f,
            volume);
    }

    [AOT.MonoPInvokeCallback(typeof(myCallbackGetCallbackPlayVisualFX))]
    private static void CallbackPlayVisualFX(
        int vfxID,
        float posX,
        float posY,
        float posZ,
        float dirX,
        float dirY,
        float dirZ,
        float scale,
        int attachID,
        int playerID)
    {
        if (DebugConfig.settings.logSimulationVfxEvents)
        {
            DebugUtil.DebugLog(
                $"Simulation VFX event: ID={vfxID}, scale={scale}, attachID={attachID}, position=({posX},{posY},{posZ}), direction=({dirX},{dirY},{dirZ})");
        }

        // mParticleManager is a UnityEngine.Object, so this implicit bool check is false for a
        // destroyed manager as well as for null.
        if (mParticleManager)
            mParticleManager.PlayVisualFX(vfxID, posX, posY, posZ, dirX, dirY, dirZ, scale, attachID, playerID);
    }

    /// <summary>
    /// Lets managed code trigger an effect through the same path the native side uses, including
    /// the debug log and the particle manager check.
    /// </summary>
    public static void DebugPlayVisualFX(
        int vfxID,
        float posX,
        float posY,
        float posZ,
        float dirX,
        float dirY,
        float dirZ,
        float scale,
        int attachID,
        int playerID)
    {
        CallbackPlayVisualFX(vfxID, posX, posY, posZ, dirX, dirY, dirZ, scale, attachID, playerID);
    }

    [AOT.MonoPInvokeCallback(typeof(myCallbackGetCallbackPlayVisualFX))]
    private static void CallbackVibration(int playerNo, float ratio, float time, int no)
    {
        // Ignored after game clear or when time is not positive.
        if (mGameManager.gWork.u8State != DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_GAMECLEAR && time > 0f)
        {
            var pad = MyGame.InputController.Instance.Pad(playerNo);
            // The ratio is clamped to 0..1 and scaled to 0..255 for both motors, so 0.5 gives
            // (int)127.5 = 127.
            pad.MotorStrengthL = (int) (Mathf.Clamp(ratio, 0f, 1f) * 255f);
            pad.MotorStrengthS = (int) (Mathf.Clamp(ratio, 0f, 1f) * 255f);
            // Time is divided by 30 before it reaches the pad, so 15 becomes 0.5.
            pad.Vibration(time / 30f);
        }
    }

    [AOT.MonoPInvokeCallback(typeof(myCallbackGetCallbackLogPropCollected))]
    private static void CallbackLogPropCollected(int monoControlIndex)
    {
        mSimulation.LogPropCollected(monoControlIndex);
    }

    [AOT.MonoPInvokeCallback(typeof(myCallbackGetCallbackSetCamera))]
    private static void CallbackSetCamera(
        float xx,
        float xy,
        float xz,
        float yx,
        float yy,
        float yz,
        float zx,
        float zy,
        float zz,
        float tx,
        float ty,
        float tz)
    {
    }

    [AOT.MonoPInvokeCallback(typeof(myCallbackVsVolumeDiff))]
    private static void CallbackVsVolumeDiff(int f1, int f2, int f3, float ratio, float time, int recover)
    {
        // Performs one action per call, chosen in this order: recover, then the volume diff
        // display when f1 is set, then gYm_SepaRequest when ratio is set. -1 marks an unset value,
        // and time is truncated, so 2.9 becomes 2.
        if (recover != -1)
            mGameManager.SetRecover();
        else if (f1 != -1)
            mGameManager.gYm_VsDispRequestVolumeDiff(f1, f2, f3);
        else if (ratio != -1f) mGameManager.gYm_SepaRequest(ratio, (int) time);
    }

    /// <summary>
    /// The basis rows land in m00 through m22 and the translation in m30 through m32, the bottom
    /// row, before MatrixHelper extracts rotation and position.
    /// </summary>
    public static void GetCameraTransform(int pl, ref GameObject camera)
    {
        var offset = 0f;
        var transform = camera.transform;
        var m = default(Matrix4x4);
        GetCamera(pl, out m.m00, out m.m01, out m.m02, out m.m10, out m.m11, out m.m12, out m.m20, out m.m21,
            out m.m22, out m.m30, out m.m31, out m.m32, out offset);
        // Rotation is applied only when the second basis row is not all zero, and position only
        // when no translation component is NaN. Otherwise the transform keeps its previous
        // rotation or position.
        if (m.m10 != 0f || m.m11 != 0f || m.m12 != 0f) transform.rotation = MatrixHelper.ExtractRotationFromMatrix(m);
        if (!float.IsNaN(m.m30) && !float.IsNaN(m.m31) && !float.IsNaN(m.m32))
            transform.position = MatrixHelper.ExtractTranslationFromMatrix(m);
        // A non-zero offset moves the camera along its own forward axis by -offset / 100, so an
        // offset of 150 moves it 1.5 units backward.
        if (offset != 0f) transform.position += transform.forward * (0f - offset) * 0.01f;
    }

    public static void GetPrinceTransform(
        int playerNo,
        ref Transform characterTransform,
        ref int viewMode,
        ref int faceMode,
        ref int alMode,
        ref int alType,
        ref int hitWater,
        ref float mapLoopRate)
    {
        var m = default(Matrix4x4);
        // The out arguments of GetPrince write straight into the caller's ref variables, so the
        // state values need no copying afterwards.
        GetPrince(playerNo, out m.m00, out m.m01, out m.m02, out m.m10, out m.m11, out m.m12, out m.m20, out m.m21,
            out m.m22, out m.m30, out m.m31, out m.m32, out viewMode, out faceMode, out alMode, out alType, out hitWater,
            out mapLoopRate);
        MatrixHelper.SetTransformFromMatrix(ref characterTransform, ref m);
    }

    /// <summary>
    /// Set by Initialise and read by the static callbacks; each stays null until Initialise runs.
    /// </summary>
    private static PS2KatamariSimulation mSimulation = null;
    private static ParticleManager mParticleManager = null;
    private static GameManager mGameManager = null;

    /// <summary>
    /// These delegate types mirror the native callback signatures. Their ref parameters are
    /// marshalled as pointers, so a handler's writes reach the native caller's storage.
    /// </summary>
    public delegate int myCallbackDoHitDelegate(
        float point0x,
        float point0y,
        float point0z,
        float point1x,
        float point1y,
        float point1z,
        int includeObjects,
        int drawHits,
        int callType);

    public delegate void myCallbackDrawDebugLineDelegate(
        float point0x,
        float point0y,
        float point0z,
        float point1x,
        float point1y,
        float point1z,
        int type);

    public delegate void myCallbackDrawDebugSphereDelegate(float x, float y, float z, float radius);

    public delegate void myCallbackGetCallbackLogPropCollected(int monoControlIndex);

    public delegate void myCallbackGetCallbackPlayAnimation(int playerNo, int animationID, float speed, int repeat);

    public delegate void myCallbackGetCallbackPlaySoundFX(int soundID, float volumne, int pan);

    public delegate void myCallbackGetCallbackPlayVisualFX(
        int vfxID,
        float posX,
        float posY,
        float posZ,
        float dirX,
        float dirY,
        float dirZ,
        float scale,
        int attachID,
        int playerID);

    public delegate void myCallbackGetCallbackSetCamera(
        float xx,
        float xy,
        float xz,
        float yx,
        float yy,
        float yz,
        float zx,
        float zy,
        float zz,
        float tx,
        float ty,
        float tz);

    public delegate void myCallbackGetCallbackVibration(int playerNo, float ratio, float time, int no);

    public delegate void myCallbackGetHitAttributeDelegate(int hitIndex, ref int hitAttribute);

    public delegate int myCallbackGetHitCountDelegate();

    public delegate void myCallbackGetImpactNormalDelegate(int hitIndex, ref float x, ref float y, ref float z);

    public delegate void myCallbackGetImpactPointDelegate(int hitIndex, ref float x, ref float y, ref float z);

    /// <summary>
    /// Named msgNo here, but CallbackMessageRequest treats the value as a control index.
    /// </summary>
    public delegate void myCallbackMessageRequestDelegate(int msgNo);

    public delegate void myCallbackMonoGenerateDelegate(int idx, int u16MonoNameIdx);

    public delegate int myCallbackMotionEndDelegate(int playerNo);

    public delegate void myCallbackPrintDelegate(string text);

    public delegate void myCallbackVsVolumeDiff(int f1, int f2, int f3, float ratio, float time, int recover);
}
