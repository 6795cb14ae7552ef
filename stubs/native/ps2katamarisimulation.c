/*
 * Stand-in for the game's native physics library (PS2KatamariSimulation; not here). It exports every
 * function that src/SimulationNativeMethods.cs and src/RandomPlacement.cs import, and simulates
 * nothing: MonoInitAddProp hands out prop indices 0..3999 and keeps each prop's pose as given;
 * the katamari grows only by AddKatamariRadius (cm), and its diameter is read back in mm;
 * GetPropMatrices and GetPropAttached echo those poses with status "shown" (flag 0x10, alpha 0xFF);
 * the placement name is a real string; callbacks are stored, never called; other outputs are zeros.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#if defined(_WIN32)
#define EXPORT __declspec(dllexport)
#else
#define EXPORT __attribute__((visibility("default")))
#endif

#define MAX_PROPS 4000

typedef struct { float pos[3], rot[4], scl[3]; uint16_t nameIdx; } Prop;

static Prop props[MAX_PROPS];
static int propCount;
static float katamariRadius[2];
static char nameBuffer[64];

EXPORT void Init(int32_t playerIndex, float overRideSize, int32_t mission)
{
    propCount = 0;
    katamariRadius[0] = katamariRadius[1] = 0;
}

EXPORT void MonoInitStart(void* monoData, int32_t mission, int32_t area, int32_t stage, int32_t kadaiFlag, int32_t clearFlag, int32_t endFlag)
{
    propCount = 0;
}

EXPORT int32_t MonoInitAddProp(float posX, float posY, float posZ, float rotX, float rotY, float rotZ, float rotW, float sclX, float sclY, float sclZ,
    uint16_t u16MonoNameIdx, uint16_t u8LocPosType, int16_t s8RandomLocGroupNo, int16_t s16MonoMoveTypeNo, int16_t s8MonoHitOnAreaNo,
    uint16_t u8MonoLinkActNo, uint16_t u8MonoExActTypeNo, uint16_t u8MonoIdNameNo, int16_t s8MonoDispOffAreaNo, uint16_t u8VsMonoDropFlag,
    int16_t s8MonoCommentNo, int16_t s8MonoCommentGroupNo, int16_t s8MonoTwinsNo, uint16_t u8MonoShakeOffFlag)
{
    if (propCount >= MAX_PROPS) return -1;
    Prop* p = &props[propCount];
    p->pos[0] = posX; p->pos[1] = posY; p->pos[2] = posZ;
    p->rot[0] = rotX; p->rot[1] = rotY; p->rot[2] = rotZ; p->rot[3] = rotW;
    p->scl[0] = sclX; p->scl[1] = sclY; p->scl[2] = sclZ;
    p->nameIdx = u16MonoNameIdx;
    return propCount++;
}

/* 16 floats a prop: three rows of the scaled rotation (each padded to 4), then the position. */
EXPORT int32_t GetPropMatrices(void* matrixData)
{
    float* out = (float*)matrixData;
    for (int i = 0; i < propCount; i++)
    {
        const Prop* p = &props[i];
        float x = p->rot[0], y = p->rot[1], z = p->rot[2], w = p->rot[3];
        float r[3][3] = {
            { 1 - 2 * (y * y + z * z), 2 * (x * y + z * w), 2 * (x * z - y * w) },
            { 2 * (x * y - z * w), 1 - 2 * (x * x + z * z), 2 * (y * z + x * w) },
            { 2 * (x * z + y * w), 2 * (y * z - x * w), 1 - 2 * (x * x + y * y) },
        };
        float* m = out + i * 16;
        for (int row = 0; row < 3; row++)
        {
            for (int col = 0; col < 3; col++) m[row * 4 + col] = r[row][col] * p->scl[row];
            m[row * 4 + 3] = 0;
        }
        m[12] = p->pos[0]; m[13] = p->pos[1]; m[14] = p->pos[2]; m[15] = 1;
    }
    return propCount;
}

/* 3 bytes a prop: flags (0x10 shown), unused, alpha. */
EXPORT int32_t GetPropAttached(void* propData)
{
    uint8_t* out = (uint8_t*)propData;
    for (int i = 0; i < propCount; i++)
    {
        out[i * 3] = 0x10;
        out[i * 3 + 1] = 0;
        out[i * 3 + 2] = 0xFF;
    }
    return propCount;
}

EXPORT const char* MonoGetPlacementMonoDataName(int32_t placementIndex)
{
    snprintf(nameBuffer, sizeof nameBuffer, "placement_%d", placementIndex);
    return nameBuffer;
}

enum {
    CB_TakesCallbackDoHit,
    CB_TakesCallbackDrawDebugLine,
    CB_TakesCallbackDrawDebugSphere,
    CB_TakesCallbackGetHitAttribute,
    CB_TakesCallbackGetHitCount,
    CB_TakesCallbackGetImpactNormal,
    CB_TakesCallbackGetImpactPoint,
    CB_TakesCallbackLogPropCollected,
    CB_TakesCallbackMessageRequest,
    CB_TakesCallbackMonoGenerate,
    CB_TakesCallbackMotionEnd,
    CB_TakesCallbackOujiState,
    CB_TakesCallbackPlayAnimation,
    CB_TakesCallbackPlaySoundFX,
    CB_TakesCallbackPlayVisualFX,
    CB_TakesCallbackPrint,
    CB_TakesCallbackSetCamera,
    CB_TakesCallbackVibration,
    CB_TakesCallbackVsVolumeDiff,
    CB_COUNT
};
static void* callbacks[CB_COUNT];

EXPORT void AddKatamariRadius(int32_t player, float add)
{
    katamariRadius[player & 1] += add;
}

EXPORT void ApplyBrake(void) { }

EXPORT void AutoPilotEnd(void) { }

EXPORT void AutoPilotStart(float x, float y, float z) { }

EXPORT void AutoPilotUpdate(float x, float y, float z, int32_t clearMatrix) { }

EXPORT int32_t CanBeCollected(int32_t monoControlIndex) { return 0; }

EXPORT void CancelSpinDash(void) { }

EXPORT void ChangeNextArea(void) { }

EXPORT void DoPropPlacementFinalisation(void) { }

EXPORT void DropNProps(int32_t player, int32_t count) { }

EXPORT void DumpAllProps(int32_t player) { }

EXPORT void GetCamera(int32_t player, float* xx, float* xy, float* xz, float* yx, float* yy, float* yz, float* zx, float* zy, float* zz, float* tx, float* ty, float* tz, float* offs)
{
    *xx = 0;
    *xy = 0;
    *xz = 0;
    *yx = 0;
    *yy = 0;
    *yz = 0;
    *zx = 0;
    *zy = 0;
    *zz = 0;
    *tx = 0;
    *ty = 0;
    *tz = 0;
    *offs = 0;
}

EXPORT int32_t GetKatamariCatchCountB(void) { return 0; }

EXPORT uint32_t GetKatamariDiameterInt(int32_t player)
{
    return (uint32_t)(katamariRadius[player & 1] * 20);
}

/* The size shown on the HUD, in cm: the katamari's diameter. */
EXPORT float GetKatamariDisplayRadius(int32_t player) { return katamariRadius[player & 1] * 2; }

EXPORT void GetKatamariMatrix(int32_t player, float* xx, float* xy, float* xz, float* yx, float* yy, float* yz, float* zx, float* zy, float* zz)
{
    *xx = 0;
    *xy = 0;
    *xz = 0;
    *yx = 0;
    *yy = 0;
    *yz = 0;
    *zx = 0;
    *zy = 0;
    *zz = 0;
}

EXPORT float GetKatamariRadius(int32_t player) { return katamariRadius[player & 1]; }

EXPORT void GetKatamariTranslation(int32_t player, float* x, float* y, float* z, float* sx, float* sy, float* sz)
{
    *x = 0;
    *y = 0;
    *z = 0;
    *sx = 0;
    *sy = 0;
    *sz = 0;
}

EXPORT float GetKatamariVolume(int32_t player) { return 0; }

EXPORT void GetMapRollMatrix(float* xx, float* xy, float* xz, float* yx, float* yy, float* yz, float* zx, float* zy, float* zz)
{
    *xx = 0;
    *xy = 0;
    *xz = 0;
    *yx = 0;
    *yy = 0;
    *yz = 0;
    *zx = 0;
    *zy = 0;
    *zz = 0;
}

EXPORT int32_t GetMonoDataConstParent(int32_t u16MonoNameIdx) { return 0; }

EXPORT int32_t GetMonoDataConstScreamSeType(int32_t u16MonoNameIdx) { return 0; }

EXPORT void GetMonoDataOffset(int32_t u16MonoNameIdx, int32_t objNo, float* px, float* py, float* pz, float* rx, float* ry, float* rz, float* rw)
{
    *px = 0;
    *py = 0;
    *pz = 0;
    *rx = 0;
    *ry = 0;
    *rz = 0;
    *rw = 0;
}

EXPORT int32_t GetMonoDataOffsetExist(int32_t u16MonoNameIdx) { return 0; }

EXPORT float GetPreclearAlpha(void) { return 0; }

EXPORT int32_t GetPrince(int32_t player, float* xx, float* xy, float* xz, float* yx, float* yy, float* yz, float* zx, float* zy, float* zz, float* tx, float* ty, float* tz, int32_t* viewMode, int32_t* faceMode, int32_t* alMode, int32_t* alType, int32_t* hitWater, float* mapLoopRate)
{
    *xx = 0;
    *xy = 0;
    *xz = 0;
    *yx = 0;
    *yy = 0;
    *yz = 0;
    *zx = 0;
    *zy = 0;
    *zz = 0;
    *tx = 0;
    *ty = 0;
    *tz = 0;
    *viewMode = 0;
    *faceMode = 0;
    *alMode = 0;
    *alType = 0;
    *hitWater = 0;
    *mapLoopRate = 0;
    return 0;
}

/* GetPropAttached: hand-written below */

/* GetPropMatrices: hand-written below */

EXPORT void GetPropMatrix(int32_t monoControlIndex, void* matrixData) { }

EXPORT void GetPropSize(int32_t monoControlIndex, float* size)
{
    *size = 0;
}

EXPORT float GetRadiusTargetPercent(int32_t player) { return 0; }

EXPORT void GetSpeed(int32_t player, float* x, float* y, float* z)
{
    *x = 0;
    *y = 0;
    *z = 0;
}

EXPORT int32_t GetSubObjectCount(int32_t monoControlIndex) { return 0; }

EXPORT void GetSubObjectPosition(int32_t monoControlIndex, int32_t subObjectIndex, float* posX, float* posY, float* posZ, float* rotX, float* rotY, float* rotZ)
{
    *posX = 0;
    *posY = 0;
    *posZ = 0;
    *rotX = 0;
    *rotY = 0;
    *rotZ = 0;
}

/* Init: hand-written below */

EXPORT int32_t IsAttached(int32_t monoControlIndex) { return 0; }

EXPORT int32_t KataVsGet_AttackCount(int32_t _pl) { return 0; }

EXPORT int32_t KataVsGet_CatchCount(int32_t _pl) { return 0; }

EXPORT float MonoGetHitOffsetGround(int32_t placementIndex) { return 0; }

EXPORT int32_t MonoGetPlacementData(int32_t placementIndex, int32_t dataType) { return 0; }

EXPORT float MonoGetPlacementDataFloat(int32_t placementIndex, int32_t dataType) { return 0; }

EXPORT void MonoGetPlacementDataLocation(int32_t placementIndex, int32_t dataType, float* x, float* y, float* z, float* w)
{
    *x = 0;
    *y = 0;
    *z = 0;
    *w = 0;
}

/* MonoGetPlacementMonoDataName: hand-written below */

EXPORT void MonoGetVolume(int32_t pracementindex, float* volume, float* catchDiameter)
{
    *volume = 0;
    *catchDiameter = 0;
}

/* MonoInitAddProp: hand-written below */

EXPORT void MonoInitAddPropSetParent(int32_t placementIndex, int32_t parentPlacementIndex) { }

EXPORT void MonoInitEnd(void) { }

/* MonoInitStart: hand-written below */

EXPORT void ProcMonoCtrl(int32_t ctrlIndex, int32_t nameIndex, int32_t subObjNum, int32_t isInit) { }

EXPORT void PullObjectsToPoint1(int32_t type, float speed, float attractionPointSize, float x1, float y1, float z1) { }

EXPORT void PullObjectsToPoint2(int32_t type, float speed, float attractionPointSize, float x1, float y1, float z1, float x2, float y2, float z2) { }

EXPORT void SetAreaChange(int32_t player) { }

EXPORT void SetCameraCheckScaleUp(int32_t player, int32_t flag) { }

EXPORT void SetCameraMode(int32_t player, int32_t mode) { }

EXPORT void SetCameraSideVector(float x, float y, float z) { }

EXPORT void SetDrawCollisionMesh(int32_t enabled) { }

EXPORT void SetGameMode(int32_t mode) { }

EXPORT void SetGameStart(int32_t player, int32_t area) { }

EXPORT void SetGameTime(int32_t gameTime, int32_t remainTime, int32_t freeze, int32_t camEff1P) { }

EXPORT void SetGravity(float x, float y, float z) { }

EXPORT void SetKatamariMatrix(float xx, float xy, float xz, float yx, float yy, float yz, float zx, float zy, float zz) { }

EXPORT void SetKatamariSpeed(float spF, float spB, float spS, float spD, float acF, float acB, float acS, float acD, float rot, float yLimit, float delayX, float delayY, float delayZ) { }

EXPORT void SetKatamariTranslation(int32_t player, float x, float y, float z) { }

EXPORT void SetMapChangeMode(int32_t mode) { }

EXPORT void SetPreclearMode(int32_t mode) { }

EXPORT void SetPropMatrix(int32_t monoControlIndex, void* matrix) { }

EXPORT void SetPropStopFlag(int32_t index, int32_t flag) { }

EXPORT void SetShootingMode(int32_t player, int32_t fg, int32_t reset) { }

EXPORT void SetStickState(int32_t player, float leftStickX, float leftStickY, float rightStickX, float rightStickY, int32_t leftStickClickDown, int32_t rightStickClickDown, int32_t leftStickClickIsDown, int32_t rightStickClickIsDown) { }

EXPORT void SetStoreFlag(int32_t flag) { }

EXPORT void SetTriggerState(int32_t playerNo, int32_t triggerLeft1Down, int32_t triggerLeft2Down, int32_t triggerRight1Down, int32_t triggerRight2Down, int32_t triggerLeft1IsDown, int32_t triggerLeft2IsDown, int32_t triggerRight1IsDown, int32_t triggerRight2IsDown, int32_t crossClick) { }

EXPORT void SetTutorialA(int32_t page, int32_t value) { }

EXPORT void StartWheelSpin(void) { }

EXPORT int32_t TakesCallbackDoHit(void* callback, float point0x, float point0y, float point0z, float point1x, float point1y, float point1z, int32_t includeObjects, int32_t drawHits, int32_t callType)
{
    callbacks[CB_TakesCallbackDoHit] = (void*)callback;
    return 0;
}

EXPORT void TakesCallbackDrawDebugLine(void* callback, float point0x, float point0y, float point0z, float point1x, float point1y, float point1z, int32_t type)
{
    callbacks[CB_TakesCallbackDrawDebugLine] = (void*)callback;
}

EXPORT void TakesCallbackDrawDebugSphere(void* callback, float x, float y, float z, float radius)
{
    callbacks[CB_TakesCallbackDrawDebugSphere] = (void*)callback;
}

EXPORT void TakesCallbackGetHitAttribute(void* functionPointer, int32_t hitIndex, int32_t* hitAttribute)
{
    callbacks[CB_TakesCallbackGetHitAttribute] = (void*)functionPointer;
    *hitAttribute = 0;
}

EXPORT int32_t TakesCallbackGetHitCount(void* callback)
{
    callbacks[CB_TakesCallbackGetHitCount] = (void*)callback;
    return 0;
}

EXPORT void TakesCallbackGetImpactNormal(void* functionPointer, int32_t hitIndex, float* x, float* y, float* z)
{
    callbacks[CB_TakesCallbackGetImpactNormal] = (void*)functionPointer;
    *x = 0;
    *y = 0;
    *z = 0;
}

EXPORT void TakesCallbackGetImpactPoint(void* functionPointer, int32_t hitIndex, float* x, float* y, float* z)
{
    callbacks[CB_TakesCallbackGetImpactPoint] = (void*)functionPointer;
    *x = 0;
    *y = 0;
    *z = 0;
}

EXPORT void TakesCallbackLogPropCollected(void* functionPointer, int32_t monoControlIndex)
{
    callbacks[CB_TakesCallbackLogPropCollected] = (void*)functionPointer;
}

EXPORT void TakesCallbackMessageRequest(void* callback, int32_t msgNo)
{
    callbacks[CB_TakesCallbackMessageRequest] = (void*)callback;
}

EXPORT void TakesCallbackMonoGenerate(void* functionPointer, int32_t idx, int32_t u16MonoNameIdx)
{
    callbacks[CB_TakesCallbackMonoGenerate] = (void*)functionPointer;
}

EXPORT int32_t TakesCallbackMotionEnd(void* functionPointer, int32_t playerNo)
{
    callbacks[CB_TakesCallbackMotionEnd] = (void*)functionPointer;
    return 0;
}

EXPORT int32_t TakesCallbackOujiState(int32_t playerID, void** stateData, int32_t* dataSize)
{
    *stateData = 0;
    *dataSize = 0;
    return 0;
}

EXPORT void TakesCallbackPlayAnimation(void* functionPointer, int32_t playerNo, int32_t animationID, float speed, int32_t repeat)
{
    callbacks[CB_TakesCallbackPlayAnimation] = (void*)functionPointer;
}

EXPORT void TakesCallbackPlaySoundFX(void* functionPointer, int32_t soundID, float volumne, int32_t pan)
{
    callbacks[CB_TakesCallbackPlaySoundFX] = (void*)functionPointer;
}

EXPORT void TakesCallbackPlayVisualFX(void* functionPointer, int32_t vfxID, float posX, float posY, float posZ, float dirX, float dirY, float dirZ, float scale, int32_t attachID, int32_t playerID)
{
    callbacks[CB_TakesCallbackPlayVisualFX] = (void*)functionPointer;
}

EXPORT void TakesCallbackPrint(void* functionPointer, const char* text)
{
    callbacks[CB_TakesCallbackPrint] = (void*)functionPointer;
}

EXPORT void TakesCallbackSetCamera(void* functionPointer, float xx, float xy, float xz, float yx, float yy, float yz, float zx, float zy, float zz, float tx, float ty, float tz)
{
    callbacks[CB_TakesCallbackSetCamera] = (void*)functionPointer;
}

EXPORT void TakesCallbackVibration(void* functionPointer, int32_t playerNo, float ratio, float time, int32_t no)
{
    callbacks[CB_TakesCallbackVibration] = (void*)functionPointer;
}

EXPORT void TakesCallbackVsVolumeDiff(void* functionPointer, int32_t f1, int32_t f2, int32_t f3, float ratio, float time, int32_t recover)
{
    callbacks[CB_TakesCallbackVsVolumeDiff] = (void*)functionPointer;
}

EXPORT void Tick(float delta) { }

EXPORT void TriggerCrumble(int32_t player) { }

EXPORT void TriggerDash(void) { }
