/*
 * Runs the flow of one game session on top of the shared GlobalWork state. LoadSinglePlayerGame
 * pins the mission's mono data for the native simulation, resets the session through gYm_GameInit
 * and loads the stage, prop, UI and main scenes additively. SetCurrentArea and SetNextArea then
 * switch stage objects, cameras, post-processing and prop visibility for each area. During play
 * the class steps a screen fade at a fixed 30 steps per second, reacts to caught props with
 * messages and an event, and picks a reference prop for the size-comparison screen. At mission end
 * gYm_GameClearRating picks a clear level and gYm_GameClearUpdate writes records and unlock flags
 * into the mission save data. Nearly all state lives in GlobalWork, so these methods depend on
 * each other's call order, for example gYm_GameInit before any area or rating code.
 */
using Rewired;
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PMod;
using PMod.Gameplay;

/// <summary>
/// Scene-level singleton. The fields below hold the fade state, the shaders loaded in Awake, and
/// the pinned handle that ties mono data to the native simulation.
/// </summary>
public class GlobalManager : SingletonMonoBehaviour<GlobalManager>
{
    /// <summary>
    /// Both singletons are read once, when the component object is created. eventBus receives a
    /// GAME_COLLECTED_PROP event from sMessage. gameplay supplies mod switches such as noclip and
    /// the ending speedrun.
    /// </summary>
    private EventBus eventBus = EventBus.Instance;
    private PModGameplay gameplay = PModGameplay.Instance;
    //Handle for MonoData
    private GCHandle MonoDataHandle;
    private bool isMonoDataLoaded;

    /// <summary>
    /// Shared game state that almost every method here reads and writes. It is set in Awake, so
    /// nothing that touches it may run before that.
    /// </summary>
    private GlobalWork gWork;

    /// <summary>
    /// Message system taken from gWork.objMessage in Start. It also supplies the fade canvas when
    /// objFade was not assigned.
    /// </summary>
    public MsgSys sMsgSys;
    private SoundController sound;

    #region Shader
    /// <summary>
    /// These are looked up by name in Awake. Shader.Find returns null for a shader that is not
    /// included in the build.
    /// </summary>
    public UnityEngine.Shader shaderCustomBackGroundSimple;
    public UnityEngine.Shader shaderKatamariTransparent;
    public UnityEngine.Shader shaderKatamari;
    public UnityEngine.Shader shaderOujiTransparent;
    public UnityEngine.Shader shaderOujiGet;
    public UnityEngine.Shader shaderOuji;
    public UnityEngine.Shader shaderCustomStandardCutout;
    #endregion

    /// <summary>
    /// Copy of the reference prop shown on the size-comparison screen. gYm_KatamariCompareDisp
    /// creates it lazily and DestroyCollectedProp removes it. Several entry points call
    /// DestroyCollectedProp, so at most one copy exists at a time.
    /// </summary>
    public GameObject mCollectedPropClone;

    /// <summary>
    /// _CAM_Z scales a prop's radius into the preview camera distance in SetCollectedPropParam.
    /// mPropRotationPerSecond is the preview spin rate in degrees per second.
    /// </summary>
    public const float _CAM_Z = 19.0f;
    public const float _CAM_Y = 5.0f;
    public const float mPropRotationPerSecond = 120.0f;

    /// <summary>
    /// Fade state stepped by gYm_FadeSystem. gFadeSysTime counts steps against gFadeSysMaxTime, and
    /// the overlay alpha is their ratio. gFadeSysEnd tells mYm_FadeEnd whether the current fade has
    /// finished.
    /// </summary>
    public DefineEnum.FADE_TYPE gFadeSysType;
    private int gFadeSysMaxTime;
    private int gFadeSysTime;
    private int gFadeSysEnd;
    /// <summary>
    /// Seconds left over that FadeUpdate has not yet spent on its fixed 1/30 s steps.
    /// </summary>
    private float deltaFrame;
    /// <summary>
    /// Current Y rotation of the preview prop in degrees. It is reset to 0 whenever a new preview
    /// is built.
    /// </summary>
    public float collectRot;
    private float gFadeR;
    private float gFadeG;
    private float gFadeB;
    public GameObject objFade;
    public GameObject objHUDFade;
    /// <summary>
    /// Combined stage meshes built by SetActiveStageObject. They are kept so the previous set can
    /// be destroyed before a new set is built.
    /// </summary>
    private GameObject[] objCombineMeshes;
    /// <summary>
    /// Static, so it blocks overlapping LoadSinglePlayerGame runs even across instances.
    /// </summary>
    private static bool isLoadingScene;
    /// <summary>
    /// Ordered scene list for the current load. Index 0 is the stage scene, which becomes the
    /// active scene and the source of gWork.objStage.
    /// </summary>
    private List<string> mScenesToLoad = new List<string>();

    /// <summary>
    /// Returns the handle struct as it is. The handle only has meaning between the Alloc in
    /// LoadSinglePlayerGame and the next Free.
    /// </summary>
    public GCHandle GetMonoDataHandle()
    {
        return MonoDataHandle;
    }
    // Use this for initialization
    private void Awake()
    {
        // Awake only caches singletons and shaders and sets physics options. The message system is
        // linked later, in Start.
        gWork = GlobalWork.Instance;
        isMonoDataLoaded = false;

        sound = SoundController.Instance;

        shaderCustomBackGroundSimple = Shader.Find("CustomBackGroundSimple");
        shaderOujiTransparent = Shader.Find("CustomOujiTransparent");
        shaderOujiGet = Shader.Find("CustomOujiGet");
        shaderOuji = Shader.Find("CustomOuji");
        shaderKatamariTransparent = Shader.Find("KatamariBallTransparent");
        shaderKatamari = Shader.Find("KatamariBall");
        shaderCustomStandardCutout = Shader.Find("CustomStandardCutout");

        objCombineMeshes = null;

        // With automatic sync off, transform changes reach the physics scene only at the next
        // simulation step or at an explicit Physics.SyncTransforms call.
        Physics.autoSyncTransforms = false;
    }
    private void OnDestroy()
    {
        // The pinned handle must be freed exactly once. The flag prevents freeing a handle that
        // was never allocated or was already freed, which would throw.
        if (isMonoDataLoaded)
        {
            MonoDataHandle.Free();
            isMonoDataLoaded = false;
        }
    }
    private void Start()
    {
        // gYm_MessageInit runs only when the message object exists. Otherwise sMsgSys stays null.
        if (gWork.objMessage != null)
        {
            sMsgSys = gWork.objMessage.GetComponent<MsgSys>();
            sMsgSys.gYm_MessageInit();
        }

        // An objFade assigned in the inspector is kept. Otherwise the message system's fade canvas
        // is used, and it stays hidden until a fade starts.
        if (objFade == null)
        {
            objFade = sMsgSys.objFadeCanvas;
            objFade.SetActive(false); 
        }
        // gFadeSysEnd starts as ON, so FadeUpdate applies no steps until gYm_FadeIn or gYm_FadeOut
        // arms a fade.
        gFadeSysEnd = Define.ON;

        deltaFrame = 0.0f;

        mCollectedPropClone = null;
    }
    /// <summary>
    /// Turns variable frame time into fixed steps of 1/30 s, so a fade lasts the same wall time at
    /// any frame rate. For example, a delta of 0.05 runs one step and keeps about 0.0167 s for the
    /// next call. Time keeps accumulating while no fade runs, but gYm_FadeSystem is called only
    /// while gFadeSysEnd is 0.
    /// </summary>
    public void FadeUpdate(float delta)
    {
        deltaFrame += delta;
        while (deltaFrame > 0.03333333f)
        {
            deltaFrame -= 0.03333333f;
            if (gFadeSysEnd == 0)
            {
                gYm_FadeSystem();
            }
        }
    }
    /// <summary>
    /// Rebuilds the localized name tables in gWork for the current language. Mono and person names
    /// go in list order, category names go by the number inside CATEGORY_ID, and twins names go by
    /// TWINS_ID. All four arrays are recreated on each call, so references taken earlier see the
    /// old arrays.
    /// </summary>
    public void SetLocalized()
    {
        int index = 0;

        // Each array has MAX + 1 slots. Mono and person names are written by list position, so
        // their lists must not be longer than MONO_IDX_MAX + 1.
        gWork.strNameMono = new string[Define.MONO_IDX_MAX + 1];
        gWork.strNameCategory = new string[Define.CATEGORY_IDX_MAX + 1];
        gWork.strNameTwins = new string[Define.MONO_IDX_MAX + 1];
        gWork.strNamePerson = new string[Define.MONO_IDX_MAX + 1];

        // Every category starts as an empty string, so the check below can tell which categories
        // already have a name.
        for (index = 0; index < gWork.strNameCategory.Length; index++)
        {
            gWork.strNameCategory[index] = string.Empty;
        }

        index = 0;
        foreach (Entity_mononame.Param param in gWork.monoName.list)
        {
            gWork.strNameMono[index] = gWork.localKingText.GetLocaliseText(param.TEXT_ID1, (int)gWork.language);

            var catStr = param.CATEGORY_ID;
            // The category number is the third field split on '_'. An ID such as A_B_12 puts its
            // name in slot 12. IDs with fewer than three fields give no category name, and a
            // non-numeric third field makes int.Parse throw.
            var split = catStr.Split('_');
            if (split.Length >= 3)
            {
                int idx = (short)int.Parse(split[2]);
                // Only the first mono of each category supplies the category name. Later monos in
                // the same category are skipped.
                if (gWork.strNameCategory[idx].Equals(string.Empty))
                {
                    gWork.strNameCategory[idx] = gWork.localKingText.GetLocaliseText(param.CATEGORY_ID, (int)gWork.language);
                }

            }

            index++;
        }

        index = 0;
        foreach (Entity_person.Param param2 in gWork.personName.list)
        {
            gWork.strNamePerson[index++] = gWork.localKingText.GetLocaliseText(param2.PERSON_ID, (int)gWork.language);
        }

        // Slot 0 is always replaced with a fixed placeholder string, whatever a category 0 entry
        // had set.
        gWork.strNameCategory[0] = "・・・・・・・・";

        index = 0;
        foreach (Entity_twinsname.Param param in gWork.twinsName.list)
        {
            // Twins names are stored by TWINS_ID, so gaps in the IDs leave null slots. index is
            // counted but never read.
            gWork.strNameTwins[param.TWINS_ID] = gWork.localKingText.GetLocaliseText(param.TEXT_ID, (int)gWork.language);
            index++;
        }
    }
    /// <summary>
    /// Cancels any fade at once and hides the overlay. After this, mYm_FadeEnd reports the fade as
    /// finished.
    /// </summary>
    public void gYm_FadeStop()
    {
        gFadeSysEnd = Define.ON;
        gFadeSysType = DefineEnum.FADE_TYPE.FADE_TYPE_NONE;
        if(objFade != null)
            objFade.SetActive(false);
    }
    /// <summary>
    /// Takes channel values from 0 to 255 and stores them as 0 to 1 floats. For example, 255, 128,
    /// 0 becomes 1, about 0.502, 0. A fade that is already running uses the new colour from its
    /// next step.
    /// </summary>
    public void gYm_FadeSetColor(int r, int g, int b)
    {
        gFadeR = (float)r / 255.0f;
        gFadeG = (float)g / 255.0f;
        gFadeB = (float)b / 255.0f;
    }
    /// <summary>
    /// One fixed step of the active fade, called only from FadeUpdate. The overlay is shown with
    /// alpha gFadeSysTime / gFadeSysMaxTime in the colour set by gYm_FadeSetColor.
    /// </summary>
    private void gYm_FadeSystem()
    {
        switch (gFadeSysType)
        {
            case DefineEnum.FADE_TYPE.FADE_TYPE_IN:
                // A fade-in counts down. When the counter drops below 0 it is clamped to 0, the
                // fade is marked ended and the type is cleared, so that last step still draws
                // alpha 0.
                gFadeSysTime -= 1;
                if (gFadeSysTime < 0)
                {
                    gFadeSysEnd = Define.ON;
                    gFadeSysTime = 0;
                    gFadeSysType = DefineEnum.FADE_TYPE.FADE_TYPE_NONE;
                }
                // After a fade-in the overlay stays active at alpha 0. Only gYm_FadeStop hides it
                // again.
                if (!objFade.activeSelf)
                {
                    objFade.SetActive(true);
                }

                objFade.GetComponent<Image>().color = new Color((float)gFadeR, (float)gFadeG, (float)gFadeB, (float)gFadeSysTime / (float)gFadeSysMaxTime);

                break;
            case DefineEnum.FADE_TYPE.FADE_TYPE_OUT:
                // A fade-out counts up to gFadeSysMaxTime and is clamped there. The overlay then
                // stays fully opaque, and the type stays OUT until another call changes it.
                gFadeSysTime += 1;
                if (gFadeSysTime > gFadeSysMaxTime)
                {
                    gFadeSysEnd = Define.ON;
                    gFadeSysTime = gFadeSysMaxTime;
                }
                if (!objFade.activeSelf)
                {
                    objFade.SetActive(true);
                }

                objFade.GetComponent<Image>().color = new Color((float)gFadeR, (float)gFadeG, (float)gFadeB, (float)gFadeSysTime / (float)gFadeSysMaxTime);

                if (gFadeSysTime == 1)
                {
                    objFade.SetActive(false);
                }

                break;
        }
    }
    /// <summary>
    /// Arms a fade-in. The maximum is twice the given time, so alpha starts at 0.5, not 1. With
    /// time 15, alpha goes 15/30, 14/30 and so on, reaches 0 after 15 steps, and the fade ends on
    /// the 16th step.
    /// </summary>
    public void gYm_FadeIn(int time)
    {
        gFadeSysMaxTime = time * 2;
        gFadeSysTime = time;
        gFadeSysType = DefineEnum.FADE_TYPE.FADE_TYPE_IN;
        gFadeSysEnd = Define.OFF;
    }
    /// <summary>
    /// Arms a fade-out that takes twice the given number of steps. With time 15 the counter rises
    /// from 0 to 30, so alpha grows by 1/30 per step, and the fade ends on the 31st step at full
    /// opacity.
    /// </summary>
    public void gYm_FadeOut(int time)
    {
        gFadeSysMaxTime = time * 2;
        gFadeSysTime = 0;
        gFadeSysType = DefineEnum.FADE_TYPE.FADE_TYPE_OUT;
        gFadeSysEnd = Define.OFF;
    }
    /// <summary>
    /// Returns the raw gFadeSysEnd value. Callers poll it after gYm_FadeIn or gYm_FadeOut to wait
    /// until the fade is done.
    /// </summary>
    public int mYm_FadeEnd()
    {
        int val = gFadeSysEnd;
        return val;
    }
    /// <summary>
    /// Rounds toward negative infinity using integer casts. For example, 2.7 gives 2, -2.3 gives
    /// -3, and -2.0 stays -2. Because of the casts, it only works for values that fit in an int.
    /// </summary>
    public float gYm_MathFloor(float x)
    {
        int check;
        float floor;

        if (x < 0.0f)
        {
            float abs;

            abs = Mathf.Abs(x);
            check = (int)abs;
            if (abs != check)
            {
                check += 1;
            }

            floor = 0 - check;
        }
        else
        {
            check = (int)x;
            floor = check;
        }

        return floor;
    }
    /// <summary>
    /// Returns TRUE when the katamari is big enough to move on to the next area. It returns FALSE
    /// while a map change is already flagged, outside the PLAY state, or when the area's changeArea
    /// threshold is 0 or less. Diameters are stored as integers in tenths, so 1234 means 123.4 and
    /// passes a threshold of 120.
    /// </summary>
    public int gYm_AreaChangeCheck()
    {
        float size;

        if (gWork.u8SwMapChange != Define.OFF)
        {
            return Define.FALSE;
        }

        //状態の確認
        if (gWork.u8State != DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_PLAY)
        {
            return Define.FALSE;
        }

        size = gWork.changeArea[gWork.playArea];
        // In two-player modes the larger of the two diameters decides, so one player alone can
        // trigger the area change.
        if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_1P)
        {
            int diameter;
            float katamari_diameter;

            //1人プレイなら1P直径でのみ判定
            diameter = gWork.katamariDiameterInt[Define.PLAYER_1];
            katamari_diameter = (float)diameter / 10.0f;

            //直径での判定
            if ((size > 0) && (katamari_diameter >= size))
            {
                return Define.TRUE;
            }
        }
        else
        {
            int diameter;
            float katamari_diameter;

            //2人プレイなら大きい方での判定
            diameter = ((gWork.katamariDiameterInt[Define.PLAYER_1] < gWork.katamariDiameterInt[Define.PLAYER_2]) ? gWork.katamariDiameterInt[Define.PLAYER_2] : gWork.katamariDiameterInt[Define.PLAYER_1]);
            katamari_diameter = (float)diameter / 10.0f;

            if ((size > 0) && (katamari_diameter >= size))
            {
                return Define.TRUE;
            }
        }

        return Define.FALSE;
    }
    /// <summary>
    /// Returns TRUE only for a clear-size mission in normal mode, outside VS, and only once
    /// u8SwClearSize has been set.
    /// </summary>
    public int gYm_KataCheckArrive(int player)
    {
        if (gWork.u8GameType != DefineEnum.GI_GAMETYPE.CLEAR_SIZE)
        {
            return Define.FALSE;
        }

        if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS)
        {
            return Define.FALSE;
        }

        if (gWork.u8GameMode != DefineEnum.GI_GMODE.GI_GMODE_NORMAL)
        {
            return Define.FALSE;
        }

        if (gWork.u8SwClearSize != Define.OFF)
        {
            return Define.TRUE;
        }

        return Define.FALSE;
    }
    /// <summary>
    /// Picks the reference prop for the size-comparison screen and how many of it match the given
    /// volume. Candidates are registered, displayed, active props with a volume of at least 1e-6,
    /// excluding the sCheckOuji ranges and DummyProps objects. A prop within 98 to 102 percent of
    /// the volume is shown as one item; a smaller prop is shown as volume divided by its own
    /// volume. If no candidate exists, su16CompareIdx and sf32CompareCount keep their earlier
    /// values.
    /// </summary>
    public void sInitGetSize(float volume)
    {
        float areaMax;
        float areaMin;
        float logVolume;
        float compareVolume;
        int countMin;
        int countMax;
        List<int> minIdx;
        List<int> maxIdx;
        bool isRandom;

        // With a volume of 100 the window is 98 to 102. A prop of 99 counts as a match, a prop of
        // 25 as smaller, and a prop of 150 is never chosen.
        areaMax = volume * 1.02f;
        areaMin = volume * 0.98f;
        logVolume = (1.0f / Mathf.Pow(10.0f, 6.0f));
        countMin = 0;
        countMax = 0;
        minIdx = new List<int>();
        maxIdx = new List<int>();
        // Index 0 is skipped. MonoGroupTable holds six values per mono index, and a zero in the
        // fourth value excludes that mono.
        for (int i = 1; i < Define.MONO_IDX_MAX + 1; i++)
        {
            if (!gWork.u8Regist[i] || gWork.objMono[i] == null || MonoGroup.MonoGroupTable[i * 6 + 3] == 0)
            {
                continue;
            }

            AttachableProp prop = gWork.objMono[i].GetComponent<AttachableProp>();
            // The display checks apply only when the object has an AttachableProp. Such a prop is
            // excluded when its monoControlIndex is -1 or out of range, its activeProp slot is
            // off, it is not displayed, or its s8MonoDispOffAreaNo is at or above the current
            // area.
            if (prop && (prop.monoControlIndex == -1 || prop.s8MonoDispOffAreaNo >= gWork.playArea || prop.monoControlIndex >= gWork.activeProp.Length || !gWork.activeProp[prop.monoControlIndex] || !prop.isDisp) || sCheckOuji(i) || gWork.objMono[i].name.IndexOf("DummyProps") >= 0)
            {
                continue;
            }

            compareVolume = gWork.monoVolume[i];

            if (compareVolume == 0.0f || compareVolume < logVolume)
            {
                continue;
            }

            // The counters are named the other way round from the lists. countMax counts the
            // smaller props collected in minIdx, and countMin counts the matching props collected
            // in maxIdx. The choice below reads them that way.
            if (areaMin > compareVolume)
            {
                //区分以下
                minIdx.Add(i);
                countMax++;
            }
            else
            {
                //区分以上
                if (areaMax > compareVolume)
                {
                    maxIdx.Add(i);
                    countMin++;
                }
            }
        }

        isRandom = false;
        // When both kinds exist, a coin flip decides. Range(0, 100) returns 0 to 99, so the
        // even/odd split is exactly 50/50. With only matching props isRandom becomes true; with
        // only smaller props it stays false.
        if ((countMin != 0) && (countMax != 0)) 
        {
            //用例が存在する場合は、どちらを参照値として採用するか、ランダムを行う
            int random = UnityEngine.Random.Range(0, 100) % 2;
            if (random == 0)
            {
                isRandom = true;
            }
        }
        else
        {
            if(countMin != 0)
            {
                //範囲以上を参照値に
                isRandom = true;
            }
        }

        // A matching prop is always shown as a count of one.
        if ((countMin != 0) && isRandom)
        {
            //大きい中からランダムに選択
            gWork.su16CompareIdx = (ushort)(maxIdx[UnityEngine.Random.Range(0, maxIdx.Count)]);
            gWork.sf32CompareCount = 1.0f;
        }
        else
        {
            if ((countMax != 0) && !isRandom)
            {
                //小さい中からランダムに選択
                gWork.su16CompareIdx = (ushort)(minIdx[UnityEngine.Random.Range(0, minIdx.Count)]);
                // The count is the katamari volume divided by the prop volume; for example, 100 /
                // 25 gives 4. The result is capped at 1e12.
                gWork.sf32CompareCount = volume / gWork.monoVolume[gWork.su16CompareIdx];
                if (gWork.sf32CompareCount > 1.0E+12f)
                    gWork.sf32CompareCount = 1.0E+12f;
            }
        }

        // In debug mode the choice is overridden. countPauseMono steps through objMono, wrapping
        // to 0 at the end, and stops at the next registered, displayed prop. Each call moves on to
        // the following one. The loop only exits once such a prop is found.
        if(gWork.isDebugPauseMono)
        { 
            while (true)
            {
                if (gWork.objMono.Length <= gWork.countPauseMono)
                {
                    gWork.countPauseMono = 0;
                    continue;
                }
                int gameObjectIndex = gWork.countPauseMono;
                GameObject gameObject = gWork.objMono[gameObjectIndex];
                gWork.su16CompareIdx = (ushort)gameObjectIndex;
                gWork.countPauseMono++;

                if (gameObject != null && MonoGroup.MonoGroupTable[gameObjectIndex * 6 + 3] != 0 && gWork.u8Regist[gameObjectIndex])
                {
                    AttachableProp prop = gameObject.GetComponent<AttachableProp>();
                    if (prop && prop.monoControlIndex != -1 && prop.s8MonoDispOffAreaNo < gWork.playArea && gWork.activeProp[prop.monoControlIndex] && prop.isDisp)
                    {
                        break;
                    }
                }
            }
        }

        // Any earlier preview copy is destroyed, so gYm_KatamariCompareDisp builds a new one for
        // the new choice.
        DestroyCollectedProp();
    }
    /// <summary>
    /// Returns TRUE for mono indices 1476 to 1499 and 1695 to 1717, inclusive. sInitGetSize never
    /// offers these as reference props.
    /// </summary>
    private bool sCheckOuji(int mono_idx)
    {
        if (mono_idx >= 1476 && mono_idx <= 1499)
        {
            return true;
        }
        else if (mono_idx >= 1695 && mono_idx <= 1717)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Uses the given player's current volume. The choice is stored in gWork, not returned.
    /// </summary>
    public void gYm_KatamariCompareGetSize(int player)
    {
        float volume = gWork.katamariVolume[player];
        sInitGetSize(volume);
    }
    /// <summary>
    /// Returns TRUE only for the ETERNAL game type.
    /// </summary>
    public int gYm_GameBgm_CheckRandom()
    {
        if (gWork.u8GameType == DefineEnum.GI_GAMETYPE.ETERNAL)
        {
            return Define.TRUE;
        }
        else
        {
            return Define.FALSE;
        }
    }
    public void gYm_SoundBgmPause()
    {
    }
    public void gYm_SoundBgmContinue()
    {
    }
    /// <summary>
    /// Stops the BGM channel of SoundController. LoadSinglePlayerGame calls this before loading a
    /// mission.
    /// </summary>
    public void gYm_SoundBgmStop()
    {
        sound.Stop(SoundController.eChannel.BGM);
    }
    public void gYm_SoundBgmStop2()
    {
    }

    /// <summary>
    /// The order matters. The native simulation switches area first, then playArea moves up and the
    /// scene objects, cameras and props are set for the new area.
    /// </summary>
    public void SetNextArea()
    {
        SimulationNativeMethods.ChangeNextArea();

        gWork.playArea++;

        SetCurrentArea();
    }

    /// <summary>
    /// Sets the stage objects, water layer and hit layers for gWork.playArea, activates that area's
    /// scene root, and hides the props that disappear in this area.
    /// </summary>
    public void SetCurrentArea()
    {
        SetActiveStageObject();
        SetWaterStageObject();
        SetStageObjectHitLayer();

        // Only the current area's root is activated. Roots of other areas are left as they are.
        for (int i = 0; i < gWork.objSceneTop.Length; i++)
        {
            if (gWork.objSceneTop[i] != null)
            {
                // シーン割を切り替え
                if (i == gWork.playArea)
                {
                    gWork.objSceneTop[i].SetActive(true);
                }
            }
        }

        int propCount = gWork.listProp.Length;

        // エリアによってプロップの配置を切り替え
        for (int i = 0; i < propCount; i++)
        {
            // Props whose activeProp slot is off are never touched. A prop is hidden when its
            // hide-area number equals the new area, unless it is stuck to the katamari. isDisp is
            // cleared so sInitGetSize stops offering it.
            if (!gWork.activeProp[i])
            {
                continue;
            }
            AttachableProp prop = gWork.listProp[i];
            if (prop.s8MonoDispOffAreaNo == gWork.playArea
                && !prop.mIsAttachedToKatamari)
            {
                if (prop.gameObject.activeSelf)
                {
                    prop.gameObject.SetActive(false);
                }
                prop.isDisp = false;
            }
        }
    }

    /// <summary>
    /// Applies the stage layout for the progress step prog = startAreaNo + playArea. Only root
    /// objects named in the stage parameter list stay active, and each game camera gets the
    /// mission's FOV, clip planes and post-processing for that step. Outside tutorial and ending
    /// modes it also rebuilds combined meshes of the active stage. In ending mode, object
    /// activation and camera setup are skipped and only depth of field on camera 0 is turned off.
    /// </summary>
    public void SetActiveStageObject()
    {
        int stageNo = 0;
        // VS maps to stage 4, and a non-numeric stage ID falls back to 0.
        if (gWork.stageID.Equals("VS"))
        {
            stageNo = 4;
        }
        else if (!int.TryParse(gWork.stageID, out stageNo))
        {
            stageNo = 0;
        }

        int prog = gWork.startAreaNo + gWork.playArea;
        List<string> objNames = gWork.stageData.GetStageParam(stageNo, prog, (int)gWork.playMission);

        // If the stage data has no list for this step, object activity is left unchanged, but
        // camera setup still runs.
        if (objNames != null)
        {
            GameObject[] objs = gWork.objStage;
            foreach (GameObject targetObj in objs)
            {
                if (targetObj != null)
                {
                    bool isActive = false;

                    foreach (string objName in objNames)
                    {
                        if (objName.Equals(targetObj.name))
                        {
                            isActive = true;
                            break;
                        }
                    }

                    // Names must match exactly. A root object that is not in the list is
                    // deactivated.
                    if (gWork.u8GameMode != DefineEnum.GI_GMODE.GI_GMODE_ENDING)
                    {
                        targetObj.SetActive(isActive);
                    }
                }
            }
        }

        if (gWork.u8GameMode != DefineEnum.GI_GMODE.GI_GMODE_ENDING)
        {
            SetMissionShaderFarRange(prog);

            for (int cam = 0; cam < 2; cam++)
            {
                if (gWork.camGame[cam] == null)
                {
                    continue;
                }

                // On the VS stage the FOV is set only at progress 0, so later areas keep the first
                // area's FOV.
                if (stageNo != 4 || prog == 0)
                {
                    gWork.camGame[cam].fieldOfView = gWork.mission.CAMERA_FOV[prog];
                }

                // While noclip is on, the clip planes are left alone, so an area change does not
                // reset a noclip camera's range.
                if (!gameplay.IsNoclipActive())
                {
                    gWork.camGame[cam].nearClipPlane = gWork.mission.CAMERA_NEAR[prog];
                    gWork.camGame[cam].farClipPlane = gWork.mission.CAMERA_FAR[prog];
                }

                var postFx = gWork.camGame[cam].gameObject.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
                // The depth-of-field settings are read as a copy and edited. The edits take effect
                // only when cfg is assigned back below.
                var cfg = postFx.profile.depthOfField.settings;
                cfg.focusDistance = gWork.mission.FOCUS_DISTANCE[prog];
                cfg.aperture = gWork.mission.APERTURE[prog];
                cfg.focalLength = gWork.mission.FOCAL_LENGTH[prog];

                // Disable SSAO if we're on low graphics
                var ao = gWork.mission.AMBIENT_OCCLUSION[prog]; 
                if (!QualitySetting.Instance.IsSsao)
                    ao = false;
                
                postFx.profile.ambientOcclusion.enabled = ao;

                // Set SSAO intensity
                if (postFx.profile.ambientOcclusion.enabled)
                {
                    var ambient = postFx.profile.ambientOcclusion.settings;
                    ambient.intensity = gWork.mission.AMBIENT_INTENSITY[prog];
                    ambient.radius = gWork.mission.AMBIENT_RADIUS[prog];

                    postFx.profile.ambientOcclusion.settings = ambient;
                }

                // Without ambient occlusion, the camera stops rendering a depth texture and depth
                // of field is turned off.
                if (!ao)
                {
                    gWork.camGame[cam].depthTextureMode = DepthTextureMode.None;
                    postFx.profile.depthOfField.enabled = false;
                }
                else
                {
                    if (!QualitySetting.Instance.IsDOF)
                    {
                        // Disable DOF if we're on low graphics (Save performance)
                        postFx.profile.depthOfField.enabled = false;
                    } else
                    {
                        postFx.profile.depthOfField.enabled = true;
                    }
                    postFx.profile.depthOfField.enabled = false;

                    postFx.profile.depthOfField.settings = cfg;

                    // no longer using color grading
                    postFx.profile.colorGrading.enabled = false;
                }

                // Colour grading ends up off on every camera, whichever branch ran.
                postFx.profile.colorGrading.enabled = false;
            }

            // Combine all non-transparent meshes into one
            if (objCombineMeshes != null)
            {
                // Combined meshes from the previous area are destroyed first, so repeated area
                // changes do not pile up copies.
                for (int i = 0; i < objCombineMeshes.Length; i++)
                      Destroy(objCombineMeshes[i]);
            }

            // The combined meshes use the RenderDepthNormals material with shadows off. This code
            // leaves the original stage renderers untouched.
            if (gWork.u8GameMode != DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL)
            {
                var stageMeshes = new List<GameObject>();
                var normals = new Material((Resources.Load("RenderDepthNormals") as Material));

                bool newMesh = true;
                int meshVertexCount = 0;

                List<Component> components = null;
                List<CombineInstance> combine = null;

                for (int i = 0; i < gWork.objStage.Length; i++)
                {
                    var obj = gWork.objStage[i];
                    // Null slots are skipped, except at the last index. That index must still
                    // reach the flush check below so the final batch is written.
                    if (obj == null && i < gWork.objStage.Length - 1)
                        continue;

                    if (obj != null && obj.activeSelf)
                    {
                        // The first active object after a flush starts a new batch with fresh
                        // lists and a vertex count of zero.
                        if (newMesh)
                        {
                            components = new List<Component>();
                            combine = new List<CombineInstance>();

                            newMesh = false;
                            meshVertexCount = 0;
                        }

                        // Inactive children are included. Disabled renderers, shaders with Hole in
                        // their name, and materials whose _Mode is 2 are left out of the combined
                        // mesh.
                        var meshfilter = gWork.objStage[i].GetComponentsInChildren<MeshFilter>(true);

                        foreach (Component component in meshfilter)
                        {
                            components.Add(component);    
                            MeshRenderer rend = component.gameObject.GetComponent<MeshRenderer>();

                            if (!rend.enabled)
                                continue;

                            var mat = rend.sharedMaterial;
                            if (mat.shader.name.IndexOf("Hole") == -1)
                            {
                                int Mode = 0;

                                if (mat.HasProperty("_Mode"))
                                    Mode = (int)mat.GetFloat("_Mode");

                                if (Mode != 2)
                                {
                                    CombineInstance ci = new CombineInstance();
                                    ci.mesh = ((MeshFilter)component).sharedMesh;
                                    // localToWorldMatrix bakes each part's world placement into
                                    // the combined mesh, so the new combine object needs no
                                    // transform of its own.
                                    ci.transform = component.transform.localToWorldMatrix;
                                    combine.Add(ci);

                                    meshVertexCount += ci.mesh.vertexCount;
                                }
                            }
                        }
                    }

                    // Save memory by spliting the meshes in batches
                    if (!newMesh && (meshVertexCount > 40000 || i == gWork.objStage.Length - 1))
                    {
                        // A batch is flushed once it passes 40000 vertices, or at the last stage
                        // slot. The check runs only after a whole object has been added, so a
                        // batch can go past 40000; for example, 30000 plus 25000 gives a
                        // 55000-vertex batch.
                        GameObject combineChild = new GameObject("combine" + (obj != null ? obj.name : string.Empty));
                        combineChild.isStatic = true;
                        MeshRenderer renderer = (MeshRenderer)combineChild.AddComponent(typeof(MeshRenderer));
                        renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                        renderer.receiveShadows = false;
                        renderer.material = normals;

                        Mesh mesh = new Mesh();
                        mesh.CombineMeshes(combine.ToArray());

                        MeshFilter filter = (MeshFilter)combineChild.AddComponent(typeof(MeshFilter));
                        filter.sharedMesh = mesh;

                        stageMeshes.Add(combineChild);
                        newMesh = true;
                    }
                }

                objCombineMeshes = stageMeshes.ToArray();
            }
        }
        else
        {
            var endingPostFx = gWork.camGame[0].gameObject.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
            endingPostFx.profile.depthOfField.enabled = false;
        }
    }

    /// <summary>
    /// Stage IDs are compared as strings, so only exactly 3 or 2 get stepped ranges. Steps beyond
    /// the listed cases take the default value, and every other stage uses 1000.
    /// </summary>
    public void SetMissionShaderFarRange(int area)
    {
        if (gWork.stageID.Equals("3"))
        {
            switch (area)
            {
                case 0: gWork.missionShaderFarRange = 3500;   break;
                case 1: gWork.missionShaderFarRange = 7000;   break;
                case 2: gWork.missionShaderFarRange = 15000;  break;
                case 3: gWork.missionShaderFarRange = 200000; break;
                default: gWork.missionShaderFarRange = 600000; break;
            }
        }
        else if (gWork.stageID.Equals("2"))
        {
            switch (area)
            {
                case 0: gWork.missionShaderFarRange = 1500;  break;
                case 1: gWork.missionShaderFarRange = 3000;  break;
                case 2: gWork.missionShaderFarRange = 6000;  break;
                default: gWork.missionShaderFarRange = 15000; break;
            }
        }
        else
        {
            gWork.missionShaderFarRange = 1000;
        }
    }

    /// <summary>
    /// Runs only for the tutorial mission in tutorial mode. It adds a TutorialKingEye component to
    /// both eye objects of each root named s_Tu_King. Both Find paths must exist, or reading
    /// gameObject throws. Each call adds further components.
    /// </summary>
    public void SetTutorialKingEye()
    {
        if ((gWork.u8GameMode != DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL) ||
            (gWork.playMission != DefineEnum.GAMEINFO_MIS.TUTORIAL))
        {
            return;
        }

        int stageNo = 0;
        if (!int.TryParse(gWork.stageID, out stageNo))
        {
            stageNo = 0;
        }

        GameObject[] objs = gWork.objStage;
        foreach (GameObject targetObj in objs)
        {
            if (targetObj.name.Equals("s_Tu_King"))
            {
                GameObject eyeL = targetObj.transform.Find("King/King_eye_L").gameObject;
                GameObject eyeR = targetObj.transform.Find("King/King_eye_R").gameObject;
                eyeL.AddComponent<TutorialKingEye>();
                eyeR.AddComponent<TutorialKingEye>();
            }
        }
    }

    /// <summary>
    /// Puts the stage's water object on the Water layer. The name comes from a fixed position in
    /// the stage parameter list: slot 7, or slot 15 for stage 3, so the list must be long enough.
    /// The name is used only if it starts with water_s_, and the first root with exactly that name
    /// gets the layer.
    /// </summary>
    public void SetWaterStageObject()
    {
        int stageNo = 0;
        if (!int.TryParse(gWork.stageID, out stageNo))
        {
            stageNo = 0;
        }

        int prog = gWork.startAreaNo + gWork.playArea;
        List<string> objNames = gWork.stageData.GetStageParam(stageNo, prog, (int)gWork.playMission);

        if (objNames == null)
        {
            return;
        }

        string waterName = objNames[7];
        if (stageNo == 3)
        {
            waterName = objNames[15];
        }

        if (string.IsNullOrEmpty(waterName) || !waterName.StartsWith("water_s_"))
        {
            return;
        }

        GameObject[] objs = gWork.objStage;
        foreach (GameObject targetObj in objs)
        {
            if (targetObj == null)
            {
                continue;
            }
            if (waterName.Equals(targetObj.name))
            {
                Define.SetLayer(targetObj, LayerMask.NameToLayer("Water"));
                break;
            }
        }
    }

    /// <summary>
    /// Goes through the root stage objects. Any with a Light component is destroyed and its slot
    /// set to null, which is why later loops over objStage skip nulls. Roots whose name starts with
    /// cam_s_ get the StageObject layer.
    /// </summary>
    public void SetStageObjectHitLayer()
    {
        int stageNo = 0;
        if (!int.TryParse(gWork.stageID, out stageNo))
        {
            stageNo = 0;
        }

        for (int i = 0; i < gWork.objStage.Length; i++)
        {
            var obj = gWork.objStage[i];
            if (obj != null)
            {
                // 光源の削除
                if (obj.GetComponent<Light>())
                {
                    // DestroyImmediate removes the light within this call rather than at the end
                    // of the frame.
                    UnityEngine.Object.DestroyImmediate(obj);
                    gWork.objStage[i] = null;
                }
                else
                {
                    if (obj.name.StartsWith("cam_s_"))
                    {
                        // camに始まるオブジェクトの当たり判定を有効化
                        Define.SetLayer(obj, LayerMask.NameToLayer("StageObject"));
                    }
                }
            }
        }
    }

    public int gYm_SoundBgmCheckStop()
    {
        int stop = 0;

        return stop;
    }
    public void gYm_SoundBgmReq(DefineEnum.BGM_M idx)
    {
        sound.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, (int)idx, true);
    }
    public void gYm_SoundBgmReq2(DefineEnum.BGM_M idx)
    {
    }
    public void gYm_SoundBgmReq3(DefineEnum.BGM_M idx)
    {
    }
    public bool gYm_SoundBgmCheckStandby()
    {
        bool wait = false;

        return wait;
    }
    public void gYm_SoundBgmPlay3()
    {
    }
    public void gYm_SeGameReq_MoveCamS()
    {
    }
    public void gYm_SeGameReq_MoveCamL()
    {
    }
    public void gYm_SeGameReq_MoveCamClear()
    {
    }
    /// <summary>
    /// Resets the VS target-time display. Times are in 1/30 s frames, so 1800 is 60 s. At or below
    /// that the display uses position 232,22 and width 18; above it, 214,22 and width 10.
    /// </summary>
    private void gYm_Game2dVsInit()
    {
        gWork.u8SwTgtTimeAct2 = Define.OFF;
        gWork.u8SwTargetTimeNum = Define.ON;
        gWork.f32TgtTimeAlpha = 1.0f;
        gWork.s16TgtTimeWait = 15;
        gWork.f32TgtTimeScale = 1.0f;
        if (gWork.s32RemainTime <= 1800)
        {
            gWork.sTgtTimePosi.x = gWork.sTgtTimeTarget.x = 232f;
            gWork.sTgtTimePosi.y = gWork.sTgtTimeTarget.y = 22f;
            gWork.f32TgtTimeWidth = 18.0f;
        }
        else
        {
            gWork.sTgtTimePosi.x = gWork.sTgtTimeTarget.x = 214f;
            gWork.sTgtTimePosi.y = gWork.sTgtTimeTarget.y = 22f;
            gWork.f32TgtTimeWidth = 10.0f;
        }
    }
    /// <summary>
    /// The time type is fixed at index 1, so a VS round always lasts 180 * 30 = 5400 frames, three
    /// minutes at 30 frames per second.
    /// </summary>
    private void gYm_VsSetPlayTime()
    {
        int[] timeTable = { 120 * 30, 180 * 30, 240 * 30, 300 * 30 };

        int type = 1;

        gWork.su8VsTimeType = (byte)type;
        gYm_GameSetTime(timeTable[type]);
    }
    /// <summary>
    /// Sets the remaining time and the start time to the same frame count. The ratio starts at 1.0,
    /// meaning all the time is left.
    /// </summary>
    public void gYm_GameSetTime(int time)
    {
        gWork.s32RemainTime = time;
        gWork.s32StartRemainTime = time;
        gWork.f32RemainTimeRatio = 1.0f;
    }
    /// <summary>
    /// Resets the per-session state in gWork before a mission: timers, game mode, area 0,
    /// diameters, registered monos, message counters and collection dictionaries, and it rebuilds
    /// the localized names. LoadSinglePlayerGame calls it after the native mono init and before it
    /// picks the native game mode from the u8GameMode set here.
    /// </summary>
    public void gYm_GameInit()
    {
        gWork.u8SwReduceMsg = new int[5];

        //描画フリーズ停止
        gWork.u8SwFreeze = Define.OFF;
        gWork.u8SwDisp = Define.ON;
        gWork.farFadeNum = 0;

        //状態の初期化
        //ゲーム中状態
        gWork.u8SwOnGame = Define.ON;
        gWork.s8GetItemId = -1;

        //制限時間の初期化
        if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS)
        {
            gYm_Game2dVsInit();
            gYm_VsSetPlayTime();

            gWork.sVs.s16CatchTime = 0;
        }
        else
        {
            int t;
            // The ending gets 60 * 111 = 6660 frames, which is 222 s, or 9999999 frames when the
            // ending speedrun is on.
            if (gWork.playMission == DefineEnum.GAMEINFO_MIS.ENDING)
            {
                t = gameplay.enableEndingSpeedrun ? 9999999 : 60 * 111;
            }
            else
            {
                const int debug_fixTime120 = -1;
                // debug_fixTime120 is the constant -1, so the mission's GAME_TIME in minutes is
                // always used; 3 gives 3 * 60 * 30 = 5400 frames. A non-numeric GAME_TIME makes
                // int.Parse throw.
                t = (debug_fixTime120 > 0) ? debug_fixTime120 * 30 : (int.Parse(gWork.mission.GAME_TIME) * 60 * 30);
            }
            gYm_GameSetTime(t);
        }
        //マップチェンジ未実行
        gWork.u8SwMapChange = Define.OFF;

        // Names are rebuilt on every init, so a language change takes effect at the next mission.
        SetLocalized();

        // Tutorial B takes precedence over the plain tutorial. Its request flag is consumed here,
        // so it applies to one session only.
        if (gWork.playMission == DefineEnum.GAMEINFO_MIS.ENDING)
        {
            gWork.u8GameMode = DefineEnum.GI_GMODE.GI_GMODE_ENDING;
        }
        else
        {
            gWork.u8GameMode = DefineEnum.GI_GMODE.GI_GMODE_NORMAL;
            if (gWork.playMission == DefineEnum.GAMEINFO_MIS.TUTORIAL)
            {
                gWork.u8GameMode = DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL;
            }
            if(gWork.siTutorial.GoTutorialB)
            {
                gWork.u8GameMode = DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL_B;
                gWork.siTutorial.GoTutorialB = false;
            }
        }

        //ゲーム内エリア
        gWork.playArea = 0;

        gWork.u8SwClearSize = Define.OFF;

        //直径情報初期化
        gWork.katamariDiameterInt = new int[Define.PLAYER_MAX];
        gWork.katamariDiameter = new float[Define.PLAYER_MAX];
        gWork.katamariVolume = new float[Define.PLAYER_MAX];

        //タスクモード
        gWork.u8SwTaskMode = new int[Define.PLAYER_MAX];

        // The preview copy from an earlier mission is destroyed before the mono tables it came
        // from are cleared.
        DestroyCollectedProp();

        gWork.numHoleProps = 0;

        // The loop is bounded by u8Regist.Length, so monoVolume, objMono and both motion arrays
        // must be at least that long.
        for (int i = 0; i < gWork.u8Regist.Length; i++)
        {
            gWork.u8Regist[i] = false;
            gWork.monoVolume[i] = 0.0f;
            gWork.objMono[i] = null;

            gWork.strMonoMotion1[i] = string.Empty;
            gWork.strMonoMotion2[i] = string.Empty;
        }

        gWork.u32GameTime = 0;
        // 32 comment groups and personal messages are tracked. s8MonoCommentNo and
        // s8MonoCommentGroupNo index these arrays.
        gWork.u8SwPersonalMsgComplete = new int[32];
        gWork.u16GroupMsgComboCount = new int[32];
        gWork.s16GroupMsgTimer = new int[32];
        gWork.gNk_MonoCommentGroupBuf = new int[32];
        gWork.u8SwGroupComboComplete = new int[32];
        for (int i = 0; i < gWork.u8SwPersonalMsgComplete.Length; i++)
        {
            gWork.u8SwPersonalMsgComplete[i] = 0;
            gWork.u16GroupMsgComboCount[i] = 0;
            gWork.s16GroupMsgTimer[i] = 0;
            gWork.gNk_MonoCommentGroupBuf[i] = 0;
            gWork.u8SwGroupComboComplete[i] = 0;
        }

        gWork.isOujiGameOver = false;
        gWork.stepOujiGameOver = 0;

        // One dictionary per player, keyed by mono index, with catch counts as values.
        // gYm_MonoCheckCatch and gYm_GameClearUpdate read these.
        gWork.dicCollectedProps = new List<Dictionary<int, int>>();
        for (int i = 0; i < Define.PLAYER_MAX; i++)
        {
            gWork.dicCollectedProps.Add(new Dictionary<int, int>());
        }
        gWork.dicCollectedCategory = new Dictionary<int, int>();
        gWork.dicCategoryMonoID = new Dictionary<int, int>();

        gWork.canShootingMode = false;
    }
    /// <summary>
    /// Can be called repeatedly. It destroys the preview copy only when one exists, then clears the
    /// reference.
    /// </summary>
    public void DestroyCollectedProp()
    {
        if(mCollectedPropClone != null)
        {
            Destroy(mCollectedPropClone);
            mCollectedPropClone = null;
        }
    }
    /// <summary>
    /// Ending a mission removes the preview copy.
    /// </summary>
    public void MissionFinish()
    {
        DestroyCollectedProp();
    }
    /// <summary>
    /// Shows the size target HUD only when the gameplay mod reports the active category type as
    /// CLEAR_SIZE, and returns whether it did.
    /// </summary>
    public bool gYm_Game2dRequestTargetSize(float target)
    {
        bool req = (gameplay.ActiveCategoryGameType() == DefineEnum.GI_GAMETYPE.CLEAR_SIZE);
        if (req)
        {
            gWork.objHUDTarget.SetActive(true);
        }

        return req;
    }
    /// <summary>
    /// Shows the second target HUD for the object-count types and the third for NORTH_STAR. Other
    /// types show nothing.
    /// </summary>
    public void gYm_SpecialReqE()
    {
        switch (gWork.u8GameType)
        {
            case DefineEnum.GI_GAMETYPE.CLEAR_OBJECTS:
            case DefineEnum.GI_GAMETYPE.THEME_OBJECTS:
            case DefineEnum.GI_GAMETYPE.GI_GAMETYPE_C:
            case DefineEnum.GI_GAMETYPE.GI_GAMETYPE_D:
                gWork.objHUDTarget2.SetActive(true);
                break;
            case DefineEnum.GI_GAMETYPE.NORTH_STAR:
                gWork.objHUDTarget3.SetActive(true);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Shows the target-time text only outside VS, only if it has not been shown yet, and only for
    /// types other than C, NORTH_STAR, S and ETERNAL. The 1800-frame split picks text 0 for
    /// missions of 60 s or less and text 1 for longer ones.
    /// </summary>
    public void gYm_Game2dRequestTargetTime()
    {
        if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS || gWork.u8SwTargetTimeNum != Define.OFF)
        {
            return;
        }

        switch (gWork.u8GameType)
        {
            case DefineEnum.GI_GAMETYPE.GI_GAMETYPE_C:
            case DefineEnum.GI_GAMETYPE.NORTH_STAR:
            case DefineEnum.GI_GAMETYPE.GI_GAMETYPE_S:
            case DefineEnum.GI_GAMETYPE.ETERNAL:
                return;
            default:
                break;
        }

        if (gWork.s32StartRemainTime <= 1800)
        {
            gWork.textTimeTarget[0].gameObject.SetActive(true);
        }
        else
        {
            gWork.textTimeTarget[1].gameObject.SetActive(true);
        }
    }
    public void gYm_Game2dSetWhirlpoolPosi(float x, float y)
    {
        gWork.sWhirlpoolPosi = new Vector3(x, y, 0);
    }
    /// <summary>
    /// Clears the target-time flag, so gYm_Game2dRequestTargetTime can show the text again, and
    /// resets the whirlpool to 256,224.
    /// </summary>
    public void gYm_Game2dInit()
    {
        gWork.u8SwTargetTimeNum = Define.OFF;
        gYm_Game2dSetWhirlpoolPosi(256f, 224f);
    }
    /// <summary>
    /// Counts a caught mono toward its comment group and restarts the group timer at 30 * 60 =
    /// 1800. When the count reaches the group size in gNk_MonoCommentGroupBuf, the group message is
    /// sent once; the complete flag blocks repeats even if the count later drops and rises again.
    /// Monos with a negative group number are ignored.
    /// </summary>
    private void gYm_MonoAddGroupCount(int index)
    {
        AttachableProp prop;
        int group;

        prop = gWork.monoCtrlIndex[index];
        group = prop.s8MonoCommentGroupNo;

        if (group < 0)
        {
            return;
        }
        
        gWork.u16GroupMsgComboCount[group] += 1;
        gWork.s16GroupMsgTimer[group] = 30 * 60;

        //グループ数の完全確認
        if (gWork.u16GroupMsgComboCount[group] >= gWork.gNk_MonoCommentGroupBuf[group] && gWork.u8SwGroupComboComplete[group] == Define.OFF)
        {
            gWork.u8SwGroupComboComplete[group] = Define.ON;
            sMsgSys.gYm_GameMsg_CatchMonoGroup(group);
        }
    }
    /// <summary>
    /// Lowers the group count by one. The complete flag stays set, so the group message is not sent
    /// again.
    /// </summary>
    public void gYm_MonoSubGroupCount(int index)
    {
        AttachableProp prop;
        int group;

        prop = gWork.monoCtrlIndex[index];
        group = prop.s8MonoCommentGroupNo;

        if (group >= 0)
        {
            gWork.u16GroupMsgComboCount[group] -= 1;
        }
    }
    /// <summary>
    /// Handles the messages for one caught mono. index is its slot in monoCtrlIndex, and -1 marks a
    /// mono that is not managed. In 1P the first-catch message is requested while u8Sw1stMakikomi
    /// is off. Everything after that, including the GAME_COLLECTED_PROP event, runs only in normal
    /// mode.
    /// </summary>
    public void sMessage(int index)
    {
        AttachableProp prop;

        if (index == -1 || gWork.monoCtrlIndex == null)
        {
            //管理外のモノは通知不要
            return;
        }

        prop = gWork.monoCtrlIndex[index];
        if (prop == null)
        {
            return;
        }

        if ((gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_1P) &&
            (gWork.u8Sw1stMakikomi == Define.OFF))
        {
            sMsgSys.gYm_GameMsg_1st(DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_MAKIKOMI);
        }

        if (gWork.u8GameMode != DefineEnum.GI_GMODE.GI_GMODE_NORMAL)
        {
            return;
        }

        // A mono with its own comment number gets its personal message once per session; the flag
        // is reset in gYm_GameInit. Monos without a comment number count toward a group instead.
        if (prop.s8MonoCommentNo >= 0)
        {
            if (gWork.u8SwPersonalMsgComplete[(int)prop.s8MonoCommentNo] == Define.OFF)
            {
                sMsgSys.gYm_GameMsg_CatchMonoLocal(prop.s8MonoCommentNo);
                gWork.u8SwPersonalMsgComplete[(int)prop.s8MonoCommentNo] = Define.ON;
            }
        }
        else
        {
            gYm_MonoAddGroupCount(index);
            if ((gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_1P) &&
                (prop.isCheck1StMessage))
            {
                sMsgSys.gYm_GameMsg_1st(DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_MVMONO_SUCCESS);
            }
        }

        // eventbus
        eventBus.Emit(PMod.PROP_EVENT.GAME_COLLECTED_PROP, prop);
    }
    public bool gYm_CameraCheckScaleUp(int player)
    {
        bool up = false;

        return up;
    }

    /// <summary>
    /// Returns the localized unit word for the mission. Clear-size missions use slot 3. Other
    /// missions look up ss8TypeBUnitData by mission number, where -1 means no unit and gives an
    /// empty string; for example, mission index 12 maps to 4 and the key UI_SYS_070.
    /// </summary>
    public string GetPropUnit()
    {
        string unit = string.Empty;
        int type;
        if (gWork.u8GameType != DefineEnum.GI_GAMETYPE.CLEAR_SIZE)
        {
            type = ss8TypeBUnitData[(int)gWork.playMission];
        }
        else
        {
            type = 3;
        }
        if (type != -1)
        {
            unit = gWork.localKingText.GetLocaliseText(strPropUnit[type], (int)gWork.language);
        }

        return unit;
    }

    /// <summary>
    /// Localization keys for counting units, indexed by a prop's u8UnitType in
    /// gYm_KatamariCompareDisp. There are 16 entries, so u8UnitType must be 0 to 15.
    /// </summary>
    public string[] su8UnitTbl = { "UI_SYS_057", "UI_SYS_060", "UI_SYS_065", "UI_SYS_059", "UI_SYS_070", "UI_SYS_058", "UI_SYS_063", "UI_SYS_069",
        "UI_SYS_066", "UI_SYS_061", "UI_SYS_062", "UI_SYS_068", "UI_SYS_071", "UI_SYS_072", "UI_SYS_067", "UI_SYS_064"};

    /// <summary>
    /// Formats a frame count, at 30 frames per second, as minutes and seconds. The modulo drops
    /// whole hours. For example, 4650 frames is 155 s and shows as 2 and 35. A result of zero
    /// minutes and zero seconds gives an empty string. Non-Japanese text uses the UI_SYS_265 format
    /// with two-digit seconds. Japanese text puts a unit word after each non-zero part and leaves
    /// out zero parts.
    /// </summary>
    public string GetDisplayTime(int time)
    {
        int sec = time / 30;
        int min = (sec % 3600) / 60;
        int src = sec % 60;

        string str = string.Empty;
        if (min == 0 && src == 0)
        {
            return string.Empty;
        }
        else
        {
            if (gWork.language != DefineEnum.LANGUAGE.JAPANESE)
            {
                return string.Format(gWork.localKingText.GetLocaliseText("UI_SYS_265", (int)gWork.language), min, src.ToString("00"));
            }
            else
            {
                if (min > 0 && src == 0)
                {
                    str = string.Format("{0}{1}", min, gWork.localKingText.GetLocaliseText("UI_SYS_075", (int)gWork.language));
                }
                if (min == 0 && src > 0)
                {
                    str = string.Format("{0}{1}", src, gWork.localKingText.GetLocaliseText("UI_SYS_076", (int)gWork.language));
                }
                if (min > 0 && src > 0)
                {
                    str = string.Format("{0}{1}{2}{3}", min, gWork.localKingText.GetLocaliseText("UI_SYS_075", (int)gWork.language), src, gWork.localKingText.GetLocaliseText("UI_SYS_076", (int)gWork.language));
                }
                return str;
            }
        }
    }

    /// <summary>
    /// 24 entries. Each non-zero value is a different single bit, so entries can be tested or
    /// combined as flags; zero entries carry no bit.
    /// </summary>
    public int[] OujiClearShowTbl = new int[24]{
        // なし
        0,
        // 0 ライトジャケット
        2048,
        // なし
        0,
        // なし
        0,
        // 01 古くさい帽子
        8,
        // 02 ヘッドホンどん帽
        512,
        // 1 虹プリンスセット
        2097152,
        // 2 天の川ロザリオ
        4,
        // 3 流れ星バンダナ
        16384,
        // 08 きみのシャツ～ゴッホも着てました～
        256,
        // 09 春の赤スカーフ
        4096,
        // 10 海のピンクポンチョ
        32,
        // 11 ニューショルダーバック
        32768,
        // なし
        0,
        // 13 ヨガリング
        262144,
        // なし
        0,
        // 14 モノクロパーカ
        65536,
        // 17 太陽のサングラス
        2,
        // 15 リアルレース
        131072,
        // 07 天気情報シューター
        1024,
        // 6 うるうる
        524288, 
        // 4 ホットな抱き枕
        64,
        // 09 猫耳とシッポ
        16,
        // 5 白黒ヘッドホン
        128
    };
    /// <summary>
    /// Collects the Renderer on parent and on every descendant, depth first with the parent first.
    /// Inactive children are included, because enumerating a Transform does not filter them out.
    /// </summary>
    private static void GetRenderer(Transform parent, List<Renderer> list)
    {
        Renderer renderers = parent.GetComponent<Renderer>();
        if (renderers != null)
        {
            list.Add(renderers);
        }

        foreach (Transform child in parent)
        {
            GetRenderer(child, list);
        }
    }

    /// <summary>
    /// Five unit keys, indexed by the values in ss8TypeBUnitData and by the fixed 3 used for
    /// clear-size missions.
    /// </summary>
    private string[] strPropUnit = new string[] {"UI_SYS_065","UI_SYS_060","UI_SYS_073","UI_SYS_056","UI_SYS_070"};
    /// <summary>
    /// One entry per mission number, 30 in all. Each value is an index into strPropUnit, and -1
    /// means the mission shows no unit.
    /// </summary>
    private int[] ss8TypeBUnitData = new int[]
    {
        //1   2   3   4   5   6   7   8   9   10  11  12   13  14  15  16  17  18  19  20  21  22  23  24  25  26  27  28  29  1
        -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1,  0,  4, -1,  3,  0,  1, -1,  2, -1, -1, -1,  3,  3,  3, -1, -1, -1, -1, -1
    };
    /// <summary>
    /// Prepares a fresh copy of a prop for the preview camera. It chooses which child model to
    /// show, points billboard and sub-object references at the copy's own transforms, copies
    /// sub-object poses from the native simulation, applies the collection shader, and places the
    /// camera and the copy. Camera data come from MonoCamera.Data when the prop has an entry there,
    /// otherwise from its radius and extent.
    /// </summary>
    public void SetCollectedPropParam(GameObject mCollectedPropClone, GameObject propCollected, AttachableProp getAttachableProp, Camera PropCamera)
    {
        AttachableProp ap = mCollectedPropClone.GetComponent<AttachableProp>();

        int mono_idx = ap.u16MonoNameIdx;
        // trueIdx maps alias indices to the index that holds names and camera data; for example,
        // 88 becomes 1009.
        int trueIdx = gYm_MonoGetTrueNameIndex(mono_idx);

        // When the source prop has a billboard, objBillboard is pointed at the copy's child named
        // JungleBoard(Clone), if that child is found.
        if (getAttachableProp.objBillboard != null)
        {
            var billboardObj = ap.transform.Find("JungleBoard(Clone)");
            if (billboardObj)
                ap.objBillboard = billboardObj.gameObject;
        }

        // Mono 1360 shows a fixed grandchild. Indices 1695 to 1717 and mono 1234 skip child
        // selection and sub-object handling entirely.
        if (getAttachableProp.u16MonoNameIdx == 1360)
        {
            mCollectedPropClone.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
        }
        else if(!(mono_idx >= 1695 && mono_idx <= 1717) && mono_idx != 1234)
        {
            bool flag = false;
            // child picks the child model shown in place of child 0. Monos 528 and 529 do the
            // reverse: they keep child 0 and hide child 1.
            int child = 1; // サブオブジェクトがなければ[0]指定を行う

            if (mCollectedPropClone.transform.childCount > 1)
            {
                if (ap.subObjects != null)
                {
                    foreach (Transform t in ap.subObjects)
                    {
                        if (mCollectedPropClone.transform.GetChild(child) == t)
                        {
                            child++;
                        }
                        if (mCollectedPropClone.transform.childCount >= child)
                        {
                            break;
                        }
                    }
                }

                if (mCollectedPropClone.transform.childCount > child)
                {
                    if(mono_idx == 529 || mono_idx == 528)
                    {
                        mCollectedPropClone.transform.GetChild(1).gameObject.SetActive(false);
                        mCollectedPropClone.transform.GetChild(0).gameObject.SetActive(true);
                        child = 0;
                    }
                    else
                    {
                        mCollectedPropClone.transform.GetChild(0).gameObject.SetActive(false);
                        mCollectedPropClone.transform.GetChild(child).gameObject.SetActive(true);
                    }
                    flag = true;
                }
            }

            // Multi-mesh props switch to their second mesh and to the material cached for their
            // scene, looked up by scene plus material name in dicPropMaterial. Without a cache
            // entry the copy keeps its current look.
            if (ap.isMultiMesh)
            {
                string key = ap.activeScene + ap.monoMaterial[1].name;
                if(gWork.dicPropMaterial.ContainsKey(key))
                {
                    mCollectedPropClone.GetComponent<MeshFilter>().sharedMesh = ap.monoMesh[1];
                    mCollectedPropClone.GetComponent<MeshRenderer>().sharedMaterial = gWork.dicPropMaterial[key];
                }
            }
            else if (flag)
            {
                // Sub-object references are matched by name against the children of the shown
                // model and pointed at them, so later pose updates move the visible parts.
                int endChild = mCollectedPropClone.transform.GetChild(child).childCount;
                for (int j = 0; j < endChild; j++)
                {
                    Transform t = mCollectedPropClone.transform.GetChild(child).GetChild(j);
                    if (t != null)
                    {
                        string name = t.name;
                        if (ap.subObjects.Length != 0)
                        {
                            for (int k = 0; k < ap.subObjects.Length; k++)
                            {
                                if (ap.subObjects[k] != null)
                                {
                                    if (ap.subObjects[k].name.Equals(name))
                                    {
                                        ap.subObjects[k] = t;
                                        break;
                                    }
                                }
                            }
                        }
                        if (ap.subObjects0.Length != 0)
                        {
                            for (int k = 0; k < ap.subObjects0.Length; k++)
                            {
                                if (ap.subObjects0[k] != null)
                                {
                                    if (ap.subObjects0[k].name.Equals(name))
                                    {
                                        ap.subObjects0[k] = t;
                                        break;
                                    }
                                }
                            }
                        }                        
                    }
                }
            }

            // Each sub-object pose comes from the native simulation for this prop's control slot.
            // Position is used as given, and rotation is the simulated Euler angles applied on top
            // of subBaseRotation. Objects in subObjects0 copy sub-object 0's pose.
            if(ap.isEnableSubObjects && ap.subObjects.Length > 0)
            {
                Vector3 dPos = Vector3.zero;
                Vector3 dRot = Vector3.zero;
                for (int k = 0; k < ap.subObjects.Length; k++)
                {
                    if(ap.subObjects[k] != null)
                    {
                        SimulationNativeMethods.GetSubObjectPosition(ap.monoControlIndex, k, out dPos.x, out dPos.y, out dPos.z, out dRot.x, out dRot.y, out dRot.z);

                        ap.subObjects[k].localPosition = dPos;
                        ap.subObjects[k].localRotation = Quaternion.Euler(dRot.x, dRot.y, dRot.z) * ap.subBaseRotation[k];

                        if(k == 0)
                        {
                            if (ap.subObjects0 != null)
                            {
                                for (int j = 0; j < ap.subObjects0.Length; j++)
                                {
                                    if(ap.subObjects0[j] != null && ap.subObjects0[j] != ap.subObjects[k])
                                    {
                                        ap.subObjects0[j].localPosition = dPos;
                                        ap.subObjects0[j].localRotation = ap.subObjects[0].localRotation;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        mCollectedPropClone.SetActive(true);

        // Mono 22 has its Ef_Light effect under child 1 turned off in the preview.
        if(mono_idx == 22)
        {
            var sub1 = mCollectedPropClone.transform.GetChild(1).Find("Ef_Light");
            if(sub1 != null)
            {
                sub1.gameObject.SetActive(false);
            }
        }

        // Mono 696 gets the second collection shader and mono 1716 keeps its own shader. All
        // others get shaderNiceCollection through gWork.SetNiceShader.
        switch (mono_idx)
        {
            // 昆布、控え目な目の模様
            case 696:
                gWork.SetNiceShader(mCollectedPropClone, gWork.shaderNiceCollection2);
                break;
            case 1716:
                break;
            default:
                gWork.SetNiceShader(mCollectedPropClone, gWork.shaderNiceCollection);
                break;
        }
        
        float camZ = 0.0f;

        Vector3 scale = propCollected.transform.localScale;
        // Mono 1038 ignores the source's local scale and uses 1,1,1.
        if (mono_idx == 1038)
        {
            scale = new Vector3(1, 1, 1);
        }

        mCollectedPropClone.transform.SetParent(null, false);

        mCollectedPropClone.transform.position = new Vector3(0, 0, 0);

        // The first monoOffset entry, times 5, moves the copy away from the origin.
        if (getAttachableProp.monoOffset != null && getAttachableProp.monoOffset.Length > 0)
        {
            mCollectedPropClone.transform.position += getAttachableProp.monoOffset[0] * 5;
        }

        // MonoCamera.Data holds eight values per name index: 0 to 2 are the camera position, 3 is
        // an on flag, and 4 to 6 are the target, all stored in hundredths with the sign flipped.
        // For example, stored values 100, 200, 500 give a position of -1, -2, -5 before the 0.6
        // factor.
        int offset = trueIdx * 8;
        float scaleNice = 1.0f;
        Vector3 camPos;
        Vector3 camTarget;

        if (MonoCamera.Data[offset + 3] == Define.ON)
        {
            camZ = MonoCamera.Data[offset + 2] * 0.01f;

            camPos = new Vector3(-MonoCamera.Data[offset + 0] * 0.01f, -MonoCamera.Data[offset + 1] * 0.01f, -camZ);
            camPos *= 0.6f; // デバッグでチェックしやすいように近づける
            camTarget = new Vector3(-MonoCamera.Data[offset + 4] * 0.01f, -MonoCamera.Data[offset + 5] * 0.01f, -MonoCamera.Data[offset + 6] * 0.01f);
        }
        else
        {
            // Without camera data, the camera sits camZ = radius * 19 / 100 back and above the
            // target, and the target sits at half the extent. A radius of 10 gives a distance of
            // 1.9 before scaling.
            float minMax = (ap.fvMinMax * 0.5f);

            camZ = ap.f32Radius * _CAM_Z * 0.01f;
            camPos = new Vector3(0, -((minMax) - (ap.f32Radius * 5.0f)) * 0.01f, camZ);
            camTarget = new Vector3(0, -(minMax) * 0.01f, 0);
        }

        float scaleFactor = 1f;

        Vector3 offsetPos = Vector3.zero;
        // The default size is 4.75 times the source scale, later multiplied by the NICE_SETTING
        // scale. Ouji props use their OujiSize entry instead and are lowered by half of it.
        Vector3 Infront = new Vector3(4.75f * scale.x, 4.75f * scale.y, 4.75f * scale.z);

        bool IsOuji = false;

        if (trueIdx >= 1695 && trueIdx <= 1717)
        {
            IsOuji = true;
            scaleFactor = MonoGroup.OujiSize[trueIdx - 1695];

            offsetPos = new Vector3(0, -0.5f * scaleFactor, 0);

            Infront = new Vector3(scaleFactor, scaleFactor, scaleFactor);
        }

        float nearFar = 0.0f;

        // cam far値
        if (IsOuji)
        {
            // The clip range follows the camera-to-target distance: 1000 times it for Ouji props
            // and 80 times it for others, with the near plane at 1/500 of the far plane. A
            // distance of 2 gives far 160 and near 0.32. Positions are then scaled by 224 for
            // Ouji, and by 4 for others because scaleFactor stays 1 there.
            nearFar = ((camPos - camTarget).magnitude) * (1000.0f);
            camPos *= 224.0f;
            camTarget *= 224.0f;
        }
        else
        {
            nearFar = ((camPos - camTarget).magnitude) * (80.0f);
            camPos *= scaleFactor * 2.0f * 2.0f;
            camTarget *= scaleFactor * 2.0f * 2.0f;
        }

        PropCamera.farClipPlane = nearFar;
        PropCamera.nearClipPlane = nearFar / 500.0f;

        PropCamera.transform.localPosition = camPos;
        // The camera is aimed at the target first. The NICE_SETTING offset below then moves it
        // without changing its direction.
        PropCamera.transform.LookAt(camTarget);     

        // Monos 1172 and 1466 get a transparent white background; all others get transparent
        // black.
        switch (trueIdx)
        {
            // カメラの背景透過 白空間
            case 1172:
            // カメラの背景透過 月
            case 1466:
                PropCamera.backgroundColor = new Color(1, 1, 1, 0);
                break;
            default:
                PropCamera.backgroundColor = new Color(0, 0, 0, 0);
                break;
        }

        Color base_color = PropCamera.backgroundColor;

        Entity_mononame.Param md = ap.param;
        // A NICE_SETTING scale of 0 means unset and leaves the size factor at 1.
        if (md.NICE_SETTING[0] != 0.0f)
        {
            scaleNice = md.NICE_SETTING[0];
        }
        PropCamera.transform.position += new Vector3(md.NICE_SETTING[1], md.NICE_SETTING[2], md.NICE_SETTING[3]);

        Infront = Infront * scaleNice;

        SetRender(mCollectedPropClone, true, ap.mRenderers, ap.smRenderers);

        mCollectedPropClone.transform.localScale = Infront;
        mCollectedPropClone.transform.position += offsetPos;
    }

    /// <summary>
    /// On its first call in 1P, copies the prop chosen by sInitGetSize, fills in the count and name
    /// texts, and prepares the copy with SetCollectedPropParam. Every call then spins the copy. In
    /// two-player modes no copy is made here, so the rotation step only runs for a copy made
    /// earlier.
    /// </summary>
    public void gYm_KatamariCompareDisp(GameObject objAreaChange, Camera PropCamera, float delta)
    {
        if (mCollectedPropClone == null)
        {
            if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_1P)
            {
                GameObject mcpc = gWork.objMono[gWork.su16CompareIdx];
                if (mcpc != null)
                {
                    mCollectedPropClone = Instantiate(mcpc);
           
                    string name = "unknown";

                    var ap = mCollectedPropClone.GetComponentInChildren<AttachableProp>();
                    var monoNameIdx = gYm_MonoGetTrueNameIndex(ap.u16MonoNameIdx);

                    if (ap != null)
                    {
                        name = gWork.strNameMono[monoNameIdx];
                        ap.enabled = false;
                    }
                    
                    // u8UnitType selects the unit key from su8UnitTbl.
                    string unit = gWork.localKingText.GetLocaliseText(su8UnitTbl[(int)ap.u8UnitType], (int)gWork.language);

                    string countstr = string.Empty;
                    // Japanese counts of 10000 or more show the count in units of 10000, rounded
                    // down, and then the count % 10000. For example, 123456 shows 12 followed by
                    // 3456.
                    if((gWork.sf32CompareCount / 10000f >= 1f) && gWork.language == DefineEnum.LANGUAGE.JAPANESE)
                    {
                        countstr += "<size=\"90\">" + (Mathf.Floor(gWork.sf32CompareCount / 10000f).ToString("#")) + "</size>" + "<size=\"36\">万</size>";
                        countstr += "<size=\"90\">" + (int)gWork.sf32CompareCount % 10000 + "</size>";
                    }
                    else
                    {
                        // The '#' format rounds to a whole number and gives an empty string for 0;
                        // for example, 3.6 shows as 4.
                        countstr = gWork.sf32CompareCount.ToString("#");
                    }

                    objAreaChange.transform.Find("SizeImage/LayoutGroup/Text_image_num").gameObject.GetComponent<Text>().text
                        = string.Format(gWork.localKingText.GetLocaliseText("UI_SYS_091", (int)gWork.language), countstr, unit);

                    collectRot = 0f;
                    SetCollectedPropParam(mCollectedPropClone, mcpc, ap, PropCamera);

                    Define.SetLayer(mCollectedPropClone, LayerMask.NameToLayer("HUDResult"));

                    objAreaChange.transform.Find("SizeImage/CollectedPropName").gameObject.GetComponent<Text>().text = name;

                    SetRender(mCollectedPropClone, true, ap.mRenderers, ap.smRenderers);
                }
            }
        }
        if (mCollectedPropClone != null)
        {
            // The rotation is rebuilt from collectRot on each call rather than added to the
            // transform. At 120 degrees per second, a delta of 0.5 adds 60 degrees. Multi-mesh
            // props also keep the base rotation of their second mesh.
            mCollectedPropClone.transform.rotation = Quaternion.Euler(0, collectRot, 0);

            AttachableProp ap;
            ap = mCollectedPropClone.GetComponentInChildren<AttachableProp>();
            if (ap.isMultiMesh)
                mCollectedPropClone.transform.rotation *= ap.monoRotation[1];

            collectRot += mPropRotationPerSecond * delta;
        }
    }

    // マクシミルコウワザシリーズの最大サイズをアップデート
    public int gYm_GameClearMaxSize()
    {
        // MTM also tracks its own best diameter. The overall best is replaced, and TRUE returned,
        // when the current diameter ties or beats it, so an equal size counts as a new record.
        if ((gWork.playMission == DefineEnum.GAMEINFO_MIS.MTM) &&
            (gWork.u32MoonMaxSize < gWork.katamariDiameterInt[Define.PLAYER_1]))
        {
            gWork.u32MoonMaxSize = gWork.katamariDiameterInt[Define.PLAYER_1];
        }

        if (gWork.katamariDiameterInt[Define.PLAYER_1] >= gWork.u32KataMaxSize)
        {
            gWork.u32KataMaxSize = gWork.katamariDiameterInt[Define.PLAYER_1];
            return Define.TRUE;
        }
        else
        {
            return Define.FALSE;
        }
    }
    /// <summary>
    /// Copies player 1's diameter and catch count into the current-clear fields.
    /// </summary>
    public void gYm_GameClearUpdateCurrentInfo()
    {
        gWork.u32CurrentClearSize = gWork.katamariDiameterInt[Define.PLAYER_1];
        gWork.u32CurrentCatchCount = gWork.u16GetCount[Define.PLAYER_1];
    }
    public void gYm_GameClearUpdateTime()
    {
        gWork.siMission[(int)gWork.playMission].u32ClearTime = gWork.u32CurrentArriveTime;
    }
    public void gYm_GameClearUpdateSize()
    {
        gWork.siMission[(int)gWork.playMission].u32ClearSize = gWork.katamariDiameterInt[Define.PLAYER_1];
    }

    /// <summary>
    /// Writes mission results into the mission's save record. The meteor record, caught-mono flags
    /// and item flags are always updated. Stardust is added only when canOverWrite is false. The
    /// Eternity appear flag is set at rank D on MAS4, MAS8 or MTM. Rankings, size, time, catch
    /// counts and rating are written only when canOverWrite is true.
    /// </summary>
    public void gYm_GameClearUpdate(bool canOverWrite)
    {
        SI_MISSION miss = gWork.siMission[(int)gWork.playMission];

        if (gWork.u8SwFallenStar != Define.OFF)
        {
            //隕石を確認した際の情報の更新
            if ((miss.u32FallenStarTime == 0) || (miss.u32FallenStarTime > gWork.u32CurrentArriveTime))
            {
                //今まで確認したことがない、もしくは現在の隕石の記録より早く到着した場合は更新
                miss.u8FallenStarCount = 1; //複数落ちてくる可能性もあります
                // The meteor record is replaced when none exists, shown by a time of 0, or when
                // this arrival was earlier.
                miss.u8FallenStarName = gWork.otStrID_meteor;
                miss.u32FallenStarTime = gWork.u32CurrentArriveTime;
            }
        }

        // Only player 1's collection counts. Key 0 is ignored, and a mono is flagged as caught
        // when its count is above zero.
        foreach (KeyValuePair<int, int> elem in gWork.dicCollectedProps[0])
        {
            if (elem.Key != 0 && elem.Value > 0)
                gWork.siGame.u8SwMonoCatch[elem.Key] = 1;
        }

        // The item list is cleared so that only this run's item is marked, while u8SwItem keeps
        // every item ever obtained.
        if (gWork.s8GetItemId > -1)
        {
            // 今まで入手したオウジを記憶
            for (int i = 0; i < gWork.siGame.u8ItemList.Length; i++)
            {
                gWork.siGame.u8ItemList[i] = 0;
            }

            gWork.siGame.u8SwItem[gWork.s8GetItemId] = 1;
            gWork.siGame.u8ItemList[gWork.s8GetItemId] = 1;
        }

        if (!canOverWrite)
        {
            // ポストクリアアイテム取得判定
            UpdateStarDustCount();
        }

        // Eternity appears after a rank-D clear of MAS4, MAS8 or MTM, whether or not the record is
        // overwritten. IsEternal reads this flag.
        if (((gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS4) ||
             (gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS8) ||
             (gWork.playMission == DefineEnum.GAMEINFO_MIS.MTM)) &&
            (gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_D))
        {
            // エタニティ出現処理(Dランク出現)
            miss.u8SwAppear = Define.ON;
        }

        // ▼▼▼ここから下は最高記録の更新になる場合のみ▼▼▼
        if (!canOverWrite)
        {
            return;
        }

        // ランキングの更新
        if (gWork.otStrID > -1)
        {
            // An otStrID of -1 or less leaves the top catch ranking unchanged.
            miss.u32CatchRanking[0] = gWork.otStrID;
        }

        // カテゴリーランキングの更新
        var dicSortedCategory = new List<KeyValuePair<int, int>>(gWork.dicCollectedCategory);
        // Categories are sorted by count, highest first, and those with a count of zero are
        // dropped. GetRanking then gives tied counts the same rank.
        dicSortedCategory.Sort((a, b) => { return b.Value - a.Value; });
        dicSortedCategory.RemoveAll(pair => pair.Value == 0);

        // All three slots start empty, with category 0 and rank value i, and are then filled from
        // the ranking.
        for (int i = 0; i < 3; i++)
        {
            // 空のランキング情報で埋める
            miss.u8CatchRankCategory[i] = 0;
            miss.u8CatchRankName[i] = (byte)i;
        }

        var scores = new List<RankingData>();
        foreach (var i in dicSortedCategory)
        {
            var score = new RankingData();
            score.name = i.Key;
            score.score = i.Value;
            scores.Add(score);
        }

        var rank = GetRanking(scores);

        // Stored ranks are zero-based. Counts 10, 10 and 4 rank as 1, 1 and 3 and are stored as 0,
        // 0 and 2. With only two categories, the third slot keeps category 0 and gets rank.Count,
        // which is 2 here.
        for (int i = 0; i < 3; i++)
        {
            if (i >= rank.Count)
            {
                miss.u8CatchRankName[i] = (byte)rank.Count;
                continue;
            }

            miss.u8CatchRankName[i] = (byte)(rank[i].rank - 1);
            miss.u8CatchRankCategory[i] = (byte)rank[i].name;
        }

        gYm_GameClearUpdateSize();
        gYm_GameClearUpdateTime();

        // catchCount sums all of player 1's catches except key 0, so a mono caught three times
        // adds 3.
        int catchCount = 0;
        foreach (KeyValuePair<int, int> elem in gWork.dicCollectedProps[0])
        {
            if (elem.Key != 0)
            {
                catchCount += elem.Value;
            }
        }
        miss.u32ClearCatchCount = catchCount;
        miss.u16CatchCount_B = SimulationNativeMethods.GetKatamariCatchCountB();

        // とちくるミッションに周回時出現のモノを設定
        if (gWork.playMission == DefineEnum.GAMEINFO_MIS.URSA)
        {
            // URSA and TAURUS also record the bear or cow mono index from SelectManager in
            // u8Name_A.
            miss.u8Name_A = SelectManager.GetBearMonoIndex(gWork);
        }
        if (gWork.playMission == DefineEnum.GAMEINFO_MIS.TAURUS)
        {
            miss.u8Name_A = SelectManager.GetCowMonoIndex(gWork);
        }

        miss.u8Rating = (int)gWork.u8CurrentClearLevel;
    }

    // 制覇を解禁
    private void CheckAchievement()
    {
        // Maps each main mission to its trophy. MAS4 unlocks Trophy3 and MAS3 unlocks Trophy4.
        // Other missions unlock nothing.
        switch (gWork.playMission)
        {
            case DefineEnum.GAMEINFO_MIS.MAS1:
                AchievementManager.UnlockAchievement(AchievementManager.TrophyName.Trophy1);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS2:
                AchievementManager.UnlockAchievement(AchievementManager.TrophyName.Trophy2);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS4:
                AchievementManager.UnlockAchievement(AchievementManager.TrophyName.Trophy3);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS3:
                AchievementManager.UnlockAchievement(AchievementManager.TrophyName.Trophy4);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS5:
                AchievementManager.UnlockAchievement(AchievementManager.TrophyName.Trophy5);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS6:
                AchievementManager.UnlockAchievement(AchievementManager.TrophyName.Trophy6);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS7:
                AchievementManager.UnlockAchievement(AchievementManager.TrophyName.Trophy7);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS8:
                AchievementManager.UnlockAchievement(AchievementManager.TrophyName.Trophy8);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS9:
                AchievementManager.UnlockAchievement(AchievementManager.TrophyName.Trophy9);
                break;
            case DefineEnum.GAMEINFO_MIS.MTM:
                AchievementManager.UnlockAchievement(AchievementManager.TrophyName.Trophy10);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Upper limit for the stardust counter in the game save.
    /// </summary>
    public readonly static int MAX_STAR_DUST = 350;

    /// <summary>
    /// Adds stardust by mission: 4 for MAS1 and MAS2, 8 for MAS6 to MAS9, 10 for MTM, and 6
    /// otherwise. The total is capped at MAX_STAR_DUST, so with 346 stored, a 6-point mission
    /// leaves 350, not 352.
    /// </summary>
    public void UpdateStarDustCount()
    {
        int targetScore = 6;

        switch (gWork.playMission)
        {
            case DefineEnum.GAMEINFO_MIS.MAS1:
            case DefineEnum.GAMEINFO_MIS.MAS2:
                targetScore = 4;
                break;

            case DefineEnum.GAMEINFO_MIS.MAS4:
            case DefineEnum.GAMEINFO_MIS.MAS3: // 大猫小猫けんか
            case DefineEnum.GAMEINFO_MIS.MAS5:
                targetScore = 6;
                break;

            case DefineEnum.GAMEINFO_MIS.MAS6: // 最後の星
            case DefineEnum.GAMEINFO_MIS.MAS7: // ムーンライト
            case DefineEnum.GAMEINFO_MIS.MAS8: // D
            case DefineEnum.GAMEINFO_MIS.MAS9: // キングコレクション
                targetScore = 8;
                break;

            case DefineEnum.GAMEINFO_MIS.MTM: // マクシミルコウワザ
                targetScore = 10;
                break;

            default:
                targetScore = 6;
                break;
        }

        gWork.siGame.u16StarDustCount += (int)targetScore;
        if (gWork.siGame.u16StarDustCount > MAX_STAR_DUST)
        {
            gWork.siGame.u16StarDustCount = MAX_STAR_DUST;
        }
    }

    /// <summary>
    /// Input and output of GetRanking. name holds the key being ranked, such as a category, score
    /// holds the value ranked on, and rank holds the 1-based position.
    /// </summary>
    public class RankingData
    {
        public int name;
        public int score;
        public int rank;

        public RankingData() { }

        public RankingData(int _name, int _score, int _rank)
        {
            name = _name;
            score = _score;
            rank = _rank;
        }
    }
    // 星座
    public static int GetConstellationMaximum(DefineEnum.GAMEINFO_MIS mis)
    {
        // Fixed maximum for each constellation mission. The table is built on every call, and any
        // other mission returns 0.
        var MaxTable = new Dictionary<DefineEnum.GAMEINFO_MIS, int>(){
            { DefineEnum.GAMEINFO_MIS.CANCER, 133 },
            { DefineEnum.GAMEINFO_MIS.CYGNUS, 70 },
            { DefineEnum.GAMEINFO_MIS.CORONA, 107 },
            { DefineEnum.GAMEINFO_MIS.PISCES, 174 },
            { DefineEnum.GAMEINFO_MIS.VIRGO, 199 },
            { DefineEnum.GAMEINFO_MIS.GEMINI, 108 },
        };

        if (!MaxTable.ContainsKey(mis))
            return 0;

        return MaxTable[mis];
    }
    /// <summary>
    /// Returns ON only when the player's dictionary has the mono with a non-zero count. A missing
    /// mono returns FALSE, and a count of zero returns OFF.
    /// </summary>
    private int gYm_MonoCheckCatch(int player, int midx)
    {
        if (!gWork.dicCollectedProps[player].ContainsKey(midx))
        {
            return Define.FALSE;
        }

        return gWork.dicCollectedProps[player][midx] == 0 ? Define.OFF : Define.ON;
    }
    /// <summary>
    /// Awards the mission's present item the first time any of monos 1469 to 1472 is caught, by
    /// setting s8GetItemId and the present flag on the loaded mission. Returns FALSE when the
    /// mission has no item number or the present was already given.
    /// </summary>
    private int sCheckPresent()
    {
        int get_id = gWork.missionItemNo;
        if (get_id < 0)
        {
            return Define.FALSE;
        }

        // プレゼントオウジ判定
        int get_ball = Define.FALSE;
        if (gYm_MonoCheckCatch(Define.PLAYER_1, 1469) != Define.OFF)
        {
            get_ball = Define.TRUE;
        }
        if (gYm_MonoCheckCatch(Define.PLAYER_1, 1470) != Define.OFF)
        {
            get_ball = Define.TRUE;
        }
        if (gYm_MonoCheckCatch(Define.PLAYER_1, 1471) != Define.OFF)
        {
            get_ball = Define.TRUE;
        }
        if (gYm_MonoCheckCatch(Define.PLAYER_1, 1472) != Define.OFF)
        {
            get_ball = Define.TRUE;
        }

        if (get_ball != Define.OFF)
        {
            if (gWork.siMission[(int)gWork.loadMission].u8SwPresent != Define.OFF)
            {
                return Define.FALSE;
            }

            gWork.s8GetItemId = get_id;
            gWork.siMission[(int)gWork.loadMission].u8SwPresent = Define.ON;
        }

        return get_ball;
    }
    /// <summary>
    /// On a successful clear, catching any mono from 1695 to 1717 sets the new-prince flag. The
    /// loop stops at the first one found.
    /// </summary>
    private int sCheckAppearNewPrince()
    {
        if (gWork.u8ClearCheckStatus != DefineEnum.GAMEINFO_CLEAR.GAMEINFO_CLEAR_SUCCESS)
        {
            return Define.FALSE;
        }

        int check = 0;
        for (int i = 1695; i <= 1717; ++i, ++check)
        {
            if (gYm_MonoCheckCatch(Define.PLAYER_1, i) != Define.OFF)
            {
                gWork.siGame.u8SwAppearNewPrince = Define.ON;
                return Define.TRUE;
            }
        }

        return Define.FALSE;
    }
    /// <summary>
    /// Clear-size rating. When ratingDiameter[0] is 0 there is no rating table, and the result is a
    /// failure leading to the photo step. Otherwise the failure line lies 70 percent of the way
    /// from the start diameter to the clear diameter; start 10 and clear 20 give 17. A game over
    /// below that line is FAIL, and at or above it DUST. A clear takes the highest table entry
    /// reached, as level 2 + i.
    /// </summary>
    private void sRatingN()
    {
        if (gWork.ratingDiameter[0] != 0)
        {
            float diameter = gWork.katamariDiameterInt[Define.PLAYER_1] / 10f;

            float start = gWork.f32StartDiameter;
            float clear = gWork.f32ClearDiameter - start;

            float fail = start + (clear * 0.7f);

            if (gWork.u8GameInfoResult == DefineEnum.GAMEINFO_RESULT.GAMEINFO_RESULT_GAMEOVER)
            {
                if (diameter < fail)
                { 
                    gWork.u8CurrentClearLevel = DefineEnum.GI_CLEVEL.GI_CLEVEL_FAIL;
                }
                else
                {
                    gWork.u8CurrentClearLevel = DefineEnum.GI_CLEVEL.GI_CLEVEL_DUST;
                }
            }
            else
            {
                gWork.u8NextType = DefineEnum.GI_NEXT.GI_NEXT_TAIKIKEN;

                for (int i = Define.GD_RATING_N_TBL_COUNT-1; i >= 0; i--)
                {
                    if (diameter >= gWork.ratingDiameter[i])
                    {                       
                        gWork.u8CurrentClearLevel = (DefineEnum.GI_CLEVEL)(2 + i);
                        break;
                    }
                }

                if (gWork.u8GameMode == DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL_B)
                {
                    gWork.u8SwFallenStar = Define.OFF;
                }
                else
                {
                    // The meteor appears when the arrival time is within missionMeteorTime
                    // minutes, counted in frames. 5 minutes is 9000 frames, so arriving at 8000
                    // frames shows it. Tutorial B and a game time of 0 never show it.
                    if (gWork.u32GameTime == 0)
                    {
                        gWork.u8SwFallenStar = Define.OFF;
                    }
                    else
                    { 
                        //クリア時間に応じて隕石を出現させる
                        if (gWork.missionMeteorTime * 60 * 30 >= gWork.u32CurrentArriveTime)
                        {
                            gWork.u8SwFallenStar = Define.ON;
                        }
                        else
                        {
                            gWork.u8SwFallenStar = Define.OFF;
                        }
                    }
                }
            }
        }
        else
        {
            gWork.u8CurrentClearLevel = DefineEnum.GI_CLEVEL.GI_CLEVEL_FAIL;
            gWork.u8NextType = DefineEnum.GI_NEXT.GI_NEXT_PHOTO;
            gWork.u8GameInfoResult = DefineEnum.GAMEINFO_RESULT.GAMEINFO_RESULT_GAMEOVER;
        }
    }
    private void sRatingX()
    {
    }
    /// <summary>
    /// Maps a result key to a clear level. The default key UI_SYS_110 gives A. URSA and TAURUS read
    /// the key from the selected bear or cow data, where UI_SYS_111 to UI_SYS_114 give B to E and
    /// any other key gives FAIL.
    /// </summary>
    private void sRatingA()
    {
        string rank = "UI_SYS_110";
        if (gWork.playMission == DefineEnum.GAMEINFO_MIS.URSA)
        {
            var data = SelectManager.GetBearData(gWork);
            rank = data.resultSize;
        }
        if (gWork.playMission == DefineEnum.GAMEINFO_MIS.TAURUS)
        {
            var data = SelectManager.GetCowData(gWork);
            rank = data.resultSize;
        }

        if (rank.Equals("UI_SYS_110"))
        {
            gWork.u8CurrentClearLevel = DefineEnum.GI_CLEVEL.GI_CLEVEL_A;
        }
        else if (rank.Equals("UI_SYS_111"))
        {
            gWork.u8CurrentClearLevel = DefineEnum.GI_CLEVEL.GI_CLEVEL_B;
        }
        else if (rank.Equals("UI_SYS_112"))
        {
            gWork.u8CurrentClearLevel = DefineEnum.GI_CLEVEL.GI_CLEVEL_C;
        }
        else if (rank.Equals("UI_SYS_113"))
        {
            gWork.u8CurrentClearLevel = DefineEnum.GI_CLEVEL.GI_CLEVEL_D;
        }
        else if (rank.Equals("UI_SYS_114"))
        {
            gWork.u8CurrentClearLevel = DefineEnum.GI_CLEVEL.GI_CLEVEL_E;
        }
        else
        {
            gWork.u8CurrentClearLevel = DefineEnum.GI_CLEVEL.GI_CLEVEL_FAIL;
        }       
    }
    /// <summary>
    /// Thresholds are checked in order and must rise. With thresholds 10, 20, 30 and 25 catches,
    /// levels 2 and then 3 are set, and 30 stops the loop. Below the first threshold the level
    /// stays FAIL.
    /// </summary>
    private void sRatingB()
    {
        gWork.u8CurrentClearLevel = DefineEnum.GI_CLEVEL.GI_CLEVEL_FAIL;

        for (int i = 0; i < gWork.mission.RATING_DIAMETER.Length; ++i)
        {
            if (gWork.u16CatchCountB >= (int)gWork.mission.RATING_DIAMETER[i])
                gWork.u8CurrentClearLevel = (DefineEnum.GI_CLEVEL)(2 + i);
            else break;
        }
    }
    private void sRatingC()
    {
    }
    private void sRatingD()
    {
    }
    /// <summary>
    /// NORTH_STAR rating. A retire leaves everything unchanged, and a failure clear type sets game
    /// over and FAIL. Otherwise the clear succeeds, and the rank depends on how far the diameter
    /// lies from 10000, measured in tenths and cut to a multiple of 10.
    /// </summary>
    private void sRatingE()
    {
        if (gWork.u8SwGameCancel != Define.OFF)
        {
            //リタイアの場合は無視
        }
        else
        {
            if (gWork.su32TypeE_ClearType == DefineEnum.GAMEINFO_CLEAR.GAMEINFO_CLEAR_FAILURE)
            {
                gWork.u8GameInfoResult = DefineEnum.GAMEINFO_RESULT.GAMEINFO_RESULT_GAMEOVER;
                gWork.u8CurrentClearLevel = DefineEnum.GI_CLEVEL.GI_CLEVEL_FAIL;
            }
            else
            {
                int diameter;

                gWork.u8ClearStatus = DefineEnum.GAMEINFO_CLEAR.GAMEINFO_CLEAR_SUCCESS;
                gWork.u8GameInfoResult = DefineEnum.GAMEINFO_RESULT.GAMEINFO_RESULT_CLEAR;

                gWork.u8NextType = DefineEnum.GI_NEXT.GI_NEXT_TAIKIKEN;
                //ランクを計算
                diameter = (int)(gWork.katamariDiameter[Define.PLAYER_1] * 10f); //10倍に

                // For example, a diameter of 1012.34 gives 10123, then 10120, and a distance of
                // 120.
                diameter -= (diameter % 10);

                diameter -= 10000;

                diameter = Mathf.Abs(diameter);

                int[] rank = new int[]
                {
                    2500,
                    2000,
                    500,
                    0,
                };

                gWork.u8CurrentClearLevel = DefineEnum.GI_CLEVEL.GI_CLEVEL_A;

                // Every threshold at or above the distance overwrites the level, so the last one
                // wins. A distance of 120 passes 2500, 2000 and 500, giving level 2 + 2. A
                // distance of 0 reaches 2 + 3, and anything above 2500 keeps A.
                for(int i = 0; i < rank.Length; ++i)
                {
                    if(rank[i] >= diameter)
                        gWork.u8CurrentClearLevel = (DefineEnum.GI_CLEVEL)(2 + i);
                }
            }
        }
    }
    /// <summary>
    /// Runs the rating for the current game type. When sw is not OFF, it also runs the present and
    /// new-prince checks, except after a NORTH_STAR retire.
    /// </summary>
    public void gYm_GameClearRating(int sw)
    {
        int get_cha = Define.ON;
        switch (gWork.u8GameType)
        {
            case DefineEnum.GI_GAMETYPE.CLEAR_SIZE:
                sRatingN();
                break;

            case DefineEnum.GI_GAMETYPE.CLEAR_OBJECTS:
                sRatingA();
                break;

            case DefineEnum.GI_GAMETYPE.THEME_OBJECTS:
                sRatingB();
                break;

            case DefineEnum.GI_GAMETYPE.GI_GAMETYPE_C:
                sRatingC();
                break;

            case DefineEnum.GI_GAMETYPE.GI_GAMETYPE_D:
                sRatingD();
                break;

            case DefineEnum.GI_GAMETYPE.NORTH_STAR:
                sRatingE();
                if (gWork.u8SwGameCancel != Define.OFF)
                {
                    //リタイアは獲得不可
                    get_cha = Define.OFF;
                }
                break;

            case DefineEnum.GI_GAMETYPE.ETERNAL:
                sRatingX();
                break;

            default:
                break; 
        }

        if ((sw != Define.OFF) && (get_cha != Define.OFF))
        {
            sCheckPresent();
            sCheckAppearNewPrince();
        }
    }
    /// <summary>
    /// Maps alternate mono indices to the index that holds their name and camera data. Unlisted
    /// indices map to themselves.
    /// </summary>
    public int gYm_MonoGetTrueNameIndex(int check_idx)
    {
        switch (check_idx)
        {
            case 88:
                return 1009;
            case 41:
                return 1007;
            case 87:
                return 1008;
            case 89:
                return 1010;
            case 1055:
                return 1056;
            case 1057:
                return 1058;
            case 988:
                return 1011;
            case 190:
                return 1012;
            case 191:
                return 1013;
            case 192:
                return 1014;
            case 193:
                return 1015;
            case 1311:
                return 1312;
            case 141:
                return 519;
            case 524:
                return 497;
            case 525:
                return 498;
            default:
                return check_idx;
        }
    }
    /// <summary>
    /// Requests a loading comment from the king. In 1P it is one of the first four, picked at
    /// random, since Range(0, 4) returns 0 to 3. In VS it is the fifth, unless the run is a retry.
    /// Tutorial, load and ending modes show no comment.
    /// </summary>
    private void gYm_GameMsg_Load()
    {
        int loading = 0;
        string word = string.Empty;

        string[] commend = { "@COM_LOAD_01", "@COM_LOAD_02", "@COM_LOAD_03", "@COM_LOAD_04", "@COM_LOAD_05" };

        if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_1P)
        {
            loading = Define.ON;
            word = commend[UnityEngine.Random.Range(0, 4)];
        }
        else
        {
            if (gWork.su8Retry != Define.OFF)
            {
                loading = Define.OFF;
            }
            else
            {
                loading = Define.ON;
                word = commend[4];
            }
        }

        if (gWork.u8GameMode == DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL)
        {
            loading = Define.OFF;
        }
        if (gWork.u8GameMode == DefineEnum.GI_GMODE.GI_GMODE_LOAD)
        {
            loading = Define.OFF;
        }

        if (gWork.u8GameMode == DefineEnum.GI_GMODE.GI_GMODE_ENDING)
        {
            loading = Define.OFF;
        }

        if (loading != Define.OFF)
        {
            sMsgSys.gYm_MessageRequest(word);
        }
    }

    // シーン数
    // 共通
    // GameMain.unity
    // st0xx.unity
    // UI_Pause.unity(エンディング除く)
    // UI_HUD.unity
    // Board_Mapxx.unity
    public IEnumerator LoadSinglePlayerGame(bool isGameScene = false)
    {
        // Coroutine that loads one mission; a second call while a load is running returns at once.
        // The order matters: input and state are reset, the mono data is pinned and passed to the
        // native simulation, gYm_GameInit sets the session and game mode, the native mode is set
        // from it, and only then are scenes loaded additively, each awaited before the next.
        if (isLoadingScene)
            yield break;
        isLoadingScene = true;

        // Fixed that crash where black screen after loading game & can't do anything
        if (sMsgSys != null && sMsgSys.objFade != null)
        {
            // The fade image is made opaque black and a frame is yielded, so the screen is covered
            // before loading starts.
            sMsgSys.objCanvas.transform.Find("fade").gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(0, 0, 0, 1);
            yield return null;
        }

        isLoadingScene = true;
        // The mod is set up for every mission, also one loaded without passing the overworld.
        SingletonMonoBehaviour<PModInit>.Instance.InitModObjects();
        gWork.u8State = DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_PLAYDEMO; // 画面読込み前に入力を受け付けないようポーズ状態にしておく
        gWork.isInitGameState = true;
        // objStage stays null until the stage scene is loaded, and the material cache starts empty
        // for this mission.
        gWork.objStage = null;
        gWork.dicPropMaterial = new Dictionary<string, Material>();

        // unloaded TV materials for memory problem
        gWork.ReleaseTvMaterial();

        CollisionHelper.ClearCache();
         
        gYm_SoundBgmStop();
        gWork.camGame[Define.PLAYER_1] = null;
        gWork.camGame[Define.PLAYER_2] = null;

        gWork.screenWhite = 0;
        gWork.oldScreenWhite = 0;

        // Reset ending flag
        gWork.enableEndingGame = false;

        // Both players' stick and trigger state in the native simulation is zeroed, so no held
        // input carries into the new mission.
        for (int i = Define.PLAYER_1; i <= Define.PLAYER_2; i++)
        {
            SimulationNativeMethods.SetStickState(i, 0.0f, 0.0f, 0.0f, 0.0f, false, false, false, false);
            SimulationNativeMethods.SetTriggerState(i, false, false, false, false, false, false, false, false, false);
        }

        mScenesToLoad.Clear();

        // The tutorial path leaves the pinned mono data and the native mono init as they are.
        if (gWork.playMission != DefineEnum.GAMEINFO_MIS.TUTORIAL)
        {
            // The previous handle is freed, and unused assets and garbage are collected, before
            // the next mission's data is pinned.
            if (isMonoDataLoaded)
            {
                MonoDataHandle.Free();
                isMonoDataLoaded = false;
            }

            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            yield return null;
            // Pinning fixes the managed array in memory, so the address from AddrOfPinnedObject
            // stays valid for the native simulation. It holds until the handle is freed on the
            // next load or in OnDestroy.
            MonoDataHandle = GCHandle.Alloc(gWork.monoData[(int)gWork.playMission], GCHandleType.Pinned);
            isMonoDataLoaded = true;

            gWork.stageNo = 0;

            // END maps to 9, Tu to 12 and VS to 10. Any other stage ID must be numeric, or
            // int.Parse throws.
            if (gWork.stageID.Equals("END"))
            {
                gWork.stageNo = 9;
            }
            else if (gWork.stageID.Equals("Tu"))
            {
                gWork.stageNo = 12;
            }
            else if (gWork.stageID.Equals("VS"))
            {
                gWork.stageNo = 10;
            }
            else
            {
                gWork.stageNo = (gWork.stageID.Equals("Tu")) ? 12 : int.Parse(gWork.stageID);
            }

            SimulationNativeMethods.MonoInitWithUnityPlacements(
                MonoDataHandle.AddrOfPinnedObject(),
                (int)gWork.playMission,
                gWork.startAreaNo + gWork.playArea,
                gWork.stageNo,
                gWork.siMission[(int)gWork.playMission].u8SwPresent,
                gWork.siMission[(int)gWork.playMission].u16ClearCount,
                gWork.siMission[(int)DefineEnum.GAMEINFO_MIS.ETERNAL].u16ClearCount
            );
        }

        gYm_GameInit();

        // The native mode numbers are 1 for tutorial, 2 for tutorial B, 3 for ending, and 0 for
        // anything else.
        if (gWork.u8GameMode == DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL)
        {
            SimulationNativeMethods.SetGameMode(1);
        }
        else if (gWork.u8GameMode == DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL_B)
        {
            SimulationNativeMethods.SetGameMode(2);
        }
        else if (gWork.u8GameMode == DefineEnum.GI_GMODE.GI_GMODE_ENDING)
        {
            SimulationNativeMethods.SetGameMode(3);
        }
        else
        {
            SimulationNativeMethods.SetGameMode(0); // その他
        }

        mScenesToLoad.Add("st" + gWork.stageID);

        King king = gWork.objMessage.GetComponent<King>();

        // Without a combined scene name, the first non-empty prop scene is loaded, or every
        // non-empty one in VS. A combined scene name replaces them all.
        if (gWork.mission.COMBINE_NAME.Equals(string.Empty))
        {
            for (int i = 0; i < 5; i++)
            {
                if (!gWork.missionPropSceneName[i].Equals(string.Empty))
                {
                    mScenesToLoad.Add(gWork.missionPropSceneName[i]);

                    if (gWork.u8GameInfoMode != DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS)
                    {
                        break;
                    }
                }
            }
        }
        else
        {
            mScenesToLoad.Add(gWork.mission.COMBINE_NAME);
        }

        if (gWork.playMission != DefineEnum.GAMEINFO_MIS.ENDING)
        {
            mScenesToLoad.Add("UI_Pause");
        }

        // GameDebug is added only when no scene with that name prefix is loaded yet, so it is
        // never loaded twice.
        if (!existScene())
        {
            mScenesToLoad.Add("GameDebug");
        }

        mScenesToLoad.Add("GameMain");

        // UI
        if (gWork.playMission == DefineEnum.GAMEINFO_MIS.ENDING) 
        {
            // エンディング
            mScenesToLoad.Add("UI_Ending");

            if (gameplay.enableEndingSpeedrun) 
            {
                mScenesToLoad.Add("UI_HUD");
            }
        }
        else
        {
            // The ending loads UI_Ending, plus UI_HUD in speedrun mode. Other missions load the VS
            // HUD or the normal HUD.
            mScenesToLoad.Add((gWork.u8GameInfoMode != DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS) ? "UI_HUD" : "UI_HUD_VS");
        }
        
        // Before the first scene, the king's loading message is shown and a frame is yielded. Each
        // scene is fetched through AssetBundleSimulator and loaded additively, and the coroutine
        // waits for each load to finish.
        for (int i = 0; i < mScenesToLoad.Count; i++)
        {
            if (i == 0 && gWork.playMission != DefineEnum.GAMEINFO_MIS.ENDING)
            {
                king.gYm_KingBackRequest(Define.ON);
                king.gYm_KingSetPosiMouth(1);
                gYm_GameMsg_Load();

                yield return null;
            }

            AssetBundleSimulator.Instance.GetAssetBundle(mScenesToLoad[i]);
            var sceneLoad = SceneManager.LoadSceneAsync(mScenesToLoad[i], LoadSceneMode.Additive);

            yield return sceneLoad;
        }

        // Index 0 is the stage scene. It is made active so its root objects fill objStage, which
        // the tutorial eye and water setup then read.
        var scene = SceneManager.GetSceneByName(mScenesToLoad[0]);
        SceneManager.SetActiveScene(scene);
        gWork.objStage = scene.GetRootGameObjects();
        SetTutorialKingEye();
        SetWaterStageObject();

        // Only URSA and TAURUS use a mono ID list, the bear or cow types. Other missions leave it
        // null.
        gWork.monoIDs = null;
        if (gWork.playMission == DefineEnum.GAMEINFO_MIS.URSA)
            gWork.monoIDs = gWork.bearTypes;
        if (gWork.playMission == DefineEnum.GAMEINFO_MIS.TAURUS)
            gWork.monoIDs = gWork.cowTypes;

        yield return null;

        var mainScene = SceneManager.GetSceneByName("GameMain");

        // The coroutine waits until GameMain has loaded, then makes it the active scene in place
        // of the stage scene.
        while (!mainScene.isLoaded)
            yield return null;

        SceneManager.SetActiveScene(mainScene);

        yield return null;

        gWork.isGetClearMono = false;

        yield return null;

        // Clearing the static guard lets the next load start.
        isLoadingScene = false;
        // The game state's init ends with the load: the HUD starts drawing.
        gWork.isInitGameState = false;

        yield break;
    }

    /// <summary>
    /// Sets alpha on every skinned-mesh and mesh material under obj that has a _Color property,
    /// each through a new Material copy. An alpha of 0.9999 or more makes the copy opaque with
    /// depth writes. Lower values switch it to alpha blending without depth writes, using the
    /// Standard shader's blend keywords. It also deactivates every active particle system in the
    /// loaded scenes, not only those under obj.
    /// </summary>
    public void SetMeshFade(GameObject obj, float alpha)
    {
        SkinnedMeshRenderer[] skin = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer skin_mesh in skin)
        {
            // The materials array is read, edited and assigned back as a whole, because editing
            // the returned array alone does not change the renderer.
            Material[] mats = skin_mesh.materials;

            for (int i = 0; i < mats.Length; ++i)
            {
                if (mats[i] == null)
                {
                    continue;
                }
                Material fader = skin_mesh.materials[i];

                if (fader.HasProperty("_Color"))
                {
                    Material mat_process = new Material(fader);
                    Color color = fader.GetColor("_Color");

                    mat_process.SetColor("_Color", new Color(color.r, color.g, color.b, alpha));
                    if (alpha >= 0.9999f)
                    {
                        mat_process.SetOverrideTag("RenderType", "Opaque");
                        mat_process.SetInt("_ZWrite", 1);
                    }
                    else
                    {
                        mat_process.SetOverrideTag("RenderType", "Transparent");
                        mat_process.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                        mat_process.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                        mat_process.SetInt("_ZWrite", 0);
                        mat_process.DisableKeyword("_ALPHATEST_ON");
                        mat_process.EnableKeyword("_ALPHABLEND_ON");
                        mat_process.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                    }
                    mats[i] = mat_process;
                }
            }
            skin_mesh.materials = mats;
        }

        MeshRenderer[] mesh = obj.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mesh_mesh in mesh)
        {
            Material[] mats = mesh_mesh.materials;

            for (int i = 0; i < mats.Length; ++i)
            {
                if (mats[i] == null)
                {
                    continue;
                }
                Material fader = mesh_mesh.materials[i];

                if (fader.HasProperty("_Color"))
                {
                    Material mat_process = new Material(fader);
                    Color color = fader.GetColor("_Color");

                    mat_process.SetColor("_Color", new Color(color.r, color.g, color.b, alpha));
                    if (alpha >= 0.9999f)
                    {
                        mat_process.SetOverrideTag("RenderType", "Opaque");
                        mat_process.SetInt("_ZWrite", 1);
                    }
                    else
                    {
                        mat_process.SetOverrideTag("RenderType", "Transparent");
                        mat_process.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                        mat_process.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                        mat_process.SetInt("_ZWrite", 0);
                        mat_process.DisableKeyword("_ALPHATEST_ON");
                        mat_process.EnableKeyword("_ALPHABLEND_ON");
                        mat_process.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                    }
                    mats[i] = mat_process;
                }
            }
            mesh_mesh.materials = mats;
        }

        var particles = GameObject.FindObjectsOfType<ParticleSystem>();
        foreach (var particle in particles)
        {
            if (particle.gameObject.activeSelf)
                particle.gameObject.SetActive(false);
        }
    }    

    /// <summary>
    /// Enables or disables only the renderers in the given arrays, skipping null entries.
    /// </summary>
    public void SetRender(GameObject obj, bool flag, MeshRenderer[] mesh, SkinnedMeshRenderer[] skin)
    {
        foreach(MeshRenderer mesh_mesh in mesh)
        {
            if (mesh_mesh != null) mesh_mesh.enabled = flag;
        }
        foreach(SkinnedMeshRenderer skin_mesh in skin)
        {
            if (skin_mesh != null) skin_mesh.enabled = flag;
        }
    }
    /// <summary>
    /// Covers every Renderer under obj, including inactive ones. UI elements are hidden by setting
    /// CanvasRenderer alpha to 0 rather than by disabling them.
    /// </summary>
    public void SetRender(GameObject obj, bool flag)
    {
        Renderer[] aarr = obj.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer renderers in aarr)
        {
            if (renderers != null) renderers.enabled = flag;
        }

        CanvasRenderer[]  barr = obj.GetComponentsInChildren<CanvasRenderer>(true);
        foreach(CanvasRenderer renderers in barr)
        {
            if (renderers != null) renderers.SetAlpha(flag ? 1 : 0);
        }
    }

    /// <summary>
    /// Shows only the equipment model that matches the saved equipped item: item 0 selects pre_01,
    /// and item 11 selects pre_12. Every direct child of an object named pre_root is activated or
    /// deactivated by that name.
    /// </summary>
    public void OujiEquipItem(GameObject obj)
    {
        Transform[] transforms = obj.GetComponentsInChildren<Transform>(true);
        string name = string.Format("pre_{0:D2}", gWork.siGame.u8EquipItem + 1);

        foreach (Transform t in transforms)
        {
            if (t.parent.name.Equals("pre_root"))
            {
                t.gameObject.SetActive(t.name.Equals(name));
            }
        }
    }

    /// <summary>
    /// Gives each entry a rank of 1 plus the number of entries with a strictly higher score, so
    /// ties share a rank and the next rank is skipped; scores 10, 10 and 4 rank as 1, 1 and 3.
    /// Results are ordered by rank. Each entry is compared with all the others, so the cost grows
    /// with the square of the count.
    /// </summary>
    public static List<RankingData> GetRanking(List<RankingData> list)
    {
        var sorted = list.Select(s1 => new { s1, higher = list.Where(s2 => s2.score > s1.score) })
                          .Select(a => new RankingData(
                                                        a.s1.name,
                                                        a.s1.score,
                                                        a.higher.Count() + 1))
                          .OrderBy(s3 => s3.rank);

        var ranking = new List<RankingData>(sorted);

        return ranking;
    }

    /// <summary>
    /// Returns TRUE only for MAS4, MAS8 or MTM, and only when that mission has been cleared,
    /// ETERNAL has been cleared at least once, and the mission's appear flag is on.
    /// gYm_GameClearUpdate sets that flag at rank D.
    /// </summary>
    public static bool IsEternal(GlobalWork gWork, DefineEnum.GAMEINFO_MIS missionNo)
    {
        // マクシミルコウワザの出現条件を切り替え

        switch(missionNo)
        {
            case DefineEnum.GAMEINFO_MIS.MAS4:
            case DefineEnum.GAMEINFO_MIS.MAS8:
            case DefineEnum.GAMEINFO_MIS.MTM:
                break;
            default:
                return false;
        }

        SI_MISSION miss = gWork.siMission[(int)missionNo];

        if (miss.u16ClearCount <= 0)
        {
            return false;
        }

        if ((gWork.siMission[(int)DefineEnum.GAMEINFO_MIS.ETERNAL].u16ClearCount >= 1) &&
            (miss.u8SwAppear == Define.ON))
        {
            //条件を満たしている
            return true;
        }

        return false;
    }
    /// <summary>
    /// Matches by name prefix, so any loaded scene whose name starts with GameDebug counts.
    /// </summary>
    public static bool existScene()
    {
        int sceneCount = SceneManager.sceneCount;
        for (int i = 0; i < sceneCount; i++)
        {
            var scene = SceneManager.GetSceneAt(i);
            if (scene.name.StartsWith("GameDebug"))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns TRUE only when each of the 19 listed missions has been cleared at least once.
    /// Mission numbers not in the list are not checked.
    /// </summary>
    public static bool IsAllClear(GlobalWork gWork)
    {
        SI_MISSION[] miss = gWork.siMission;
        if ((miss[(int)DefineEnum.GAMEINFO_MIS.MAS4].u16ClearCount >= 1) &&      // おさんぽ
            (miss[(int)DefineEnum.GAMEINFO_MIS.MAS8].u16ClearCount >= 1) &&      // D
            (miss[(int)DefineEnum.GAMEINFO_MIS.MAS7].u16ClearCount >= 1) &&      // ムーンライト
            (miss[(int)DefineEnum.GAMEINFO_MIS.MAS6].u16ClearCount >= 1) &&      // 最後の星
            (miss[(int)DefineEnum.GAMEINFO_MIS.MAS3].u16ClearCount >= 1) &&      // 大猫小猫
            (miss[(int)DefineEnum.GAMEINFO_MIS.MAS2].u16ClearCount >= 1) &&      // おえかき
            (miss[(int)DefineEnum.GAMEINFO_MIS.MAS1].u16ClearCount >= 1) &&      // 居合切り
            (miss[(int)DefineEnum.GAMEINFO_MIS.MAS5].u16ClearCount >= 1) &&      // シェルクスタディ
            (miss[(int)DefineEnum.GAMEINFO_MIS.MAS9].u16ClearCount >= 1) &&      // キングコレクション
            (miss[(int)DefineEnum.GAMEINFO_MIS.ETERNAL].u16ClearCount >= 1) &&      // エタニティ／テーマ
            (miss[(int)DefineEnum.GAMEINFO_MIS.URSA].u16ClearCount >= 1) &&      // 大きな熊のぬいぐるみ 
            (miss[(int)DefineEnum.GAMEINFO_MIS.TAURUS].u16ClearCount >= 1) &&      // 大きな牛さん
            (miss[(int)DefineEnum.GAMEINFO_MIS.CANCER].u16ClearCount >= 1) &&      // 蟹型
            (miss[(int)DefineEnum.GAMEINFO_MIS.GEMINI].u16ClearCount >= 1) &&      // 双子型
            (miss[(int)DefineEnum.GAMEINFO_MIS.PISCES].u16ClearCount >= 1) &&      // 魚型
            (miss[(int)DefineEnum.GAMEINFO_MIS.VIRGO].u16ClearCount >= 1) &&      // 乙女型
            (miss[(int)DefineEnum.GAMEINFO_MIS.CORONA].u16ClearCount >= 1) &&      // 王冠型
            (miss[(int)DefineEnum.GAMEINFO_MIS.CYGNUS].u16ClearCount >= 1) &&      // 白鳥型
            (miss[(int)DefineEnum.GAMEINFO_MIS.MTM].u16ClearCount >= 1)             // マクシミルコウワザ
            )
        {
            return true;
        }

        return false;
    }
}
