/*
 * Holds game-wide state: two-slot per-player arrays, the selected mission's parameters and
 * messages, settings and save values, loaded lookup tables and shared shaders and materials. Awake
 * runs a one-time setup that picks the language from SteamApps, sets the window title, loads text
 * tables and per-mission byte data, and creates the mission records. LoadMissionData needs
 * playMission set first, which SetRandomMission may do for versus missions. It copies that
 * mission's row from the mission table into fields, and it does so only when the mission differs
 * from the last one loaded. SetNiceShader swaps the shaders of a prop's renderers and routes
 * certain renderers to one cached TV material kept by GetTvMaterial and ReleaseTvMaterial.
 */
using Steamworks;
using MyGame;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DefineEnum;
using System.Globalization;
using System.Collections;

public class GlobalWork : SingletonMonoBehaviour<GlobalWork>
{
    public RenderTexture[] renderTexture;

    public LANGUAGE language;
    /// <summary>
    /// Set by Awake after the first setup so that a later Awake returns at once and keeps the
    /// loaded data.
    /// </summary>
    public bool isInit1st = false;

    // 振動
    public VibrationData vibrationData;

    public Vector3 gameCameraPosition;
    public Quaternion gameCameraRotate;
	public Vector3 gameCameraScale;

    /// <summary>
    /// Filled in gYm_Game1stInit with five scene names.
    /// </summary>
    public string[] changeSceneList;

    /// <summary>
    /// Indexed by stage number 1 to 38 and sized 39, so slot 0 is never filled; a slot stays null
    /// when its asset did not load.
    /// </summary>
    public byte[][] monoData;
    public GameObject[] objSceneTop;
    public GameObject[] objStage;
    public GameObject objHUDTarget;
    public GameObject objHUDTarget2;
    public GameObject objHUDTarget3;
    public GameObject objHUDSpecial;
    public Text[] textTimeTarget;
    public Camera camUI;
    public Camera camUITop;
    public RenderTexture texCapture;
    public RenderTexture texRender;
    public GameObject objMessage;

    /// <summary>
    /// Index 0 and 1 select the same player in this array and in the other two-element arrays
    /// below.
    /// </summary>
    public Player[] player = new Player[2];

    /// <summary>
    /// Awake sets the two slots to 1 and 2.
    /// </summary>
    public int[] selectCharacter = new int[2];

    public Camera[] camGame = new Camera[2];

    public Vector3[] camPosition = new Vector3[2];

    public int[] oujiViewMode = new int[2];

    public int[] oujiFaceMode = new int[2];

    public int[] alermMode = new int[2];

    public int[] alermType = new int[2];

    public int[] hitWater = new int[2];

    public float[] playerCameraDistance = new float[2];

    public int[] u8Entry = new int[2];

    /// <summary>
    /// LoadMissionData compares this with loadMission, and siMission is indexed by it, so it has to
    /// stay below 44.
    /// </summary>
    public GAMEINFO_MIS playMission = GAMEINFO_MIS.TAURUS;
    /// <summary>
    /// Starts at the MAX value so the first LoadMissionData call differs from any real playMission
    /// and loads the row.
    /// </summary>
    public GAMEINFO_MIS loadMission = GAMEINFO_MIS.GAMEINFO_MIS_MAX;

    /// <summary>
    /// Sizes of this and the message arrays below match the fixed copy counts in LoadMissionData.
    /// </summary>
    public float[] ratingDiameter = new float[4];

    public float[] changeArea = new float[8];

    public string[] msgMissionArrive = new string[2];

    public string[] msgMissionUnder = new string[5];

    public string[] msgAreaChange = new string[4];

    public string[] missionPropSceneName = new string[5];

    public string[] msgMissionPropCatchA = new string[10];

    public string[] msgMissionPropCatchB = new string[10];

    public string[] msgMissionResult = new string[11];

    public float[] katamariRadius = new float[2];

    public float[] katamariRadiusStart = new float[2];

    public float[] katamariRadiusTargetPercent = new float[2];

    public int[] katamariDiameterInt = new int[2];

    public float[] katamariDiameter = new float[2];

    public float[] katamariVolume = new float[2];

    public int[] u8SwTaskMode = new int[2];

    public float[] karamariCameraDistance = new float[2];

    public int[] u16GetCount = new int[2];

    public int[] moveType = new int[2];

    public enum eMoveType
    {
        Normal = 0,
        Easy,
        Motion
    }

    public bool[] isVibration = new bool[2];

    public int[] conboEffectCount = new int[8];
    public HUDManager manHUD;
    public AttachableProp[] monoCtrlIndex;
    public int[] u8SwPersonalMsgComplete;

    public int[] u16GroupMsgComboCount;
    public int[] s16GroupMsgTimer;
    public Entity_king_text localKingText;
    public Entity_king_text jalveNoText;
    public Entity_mononame monoName;
    public Entity_twinsname twinsName;
    public Entity_person personName;
    public MonoRadius monoRadius;

    public int[] gNk_MonoCommentGroupBuf;



    public int[] u8SwGroupComboComplete;
    public PauseMenu pauseMenu;
    public FeedbackEffect feedBackEffect;
    public GameManager manGame;
    public Dictionary<int, int> dicCategoryMonoID;
    public Vector3 katamariPosition = Vector3.zero;

    public List<Dictionary<int, int>> dicCollectedProps;
    public AttachableProp[] listProp;
    public bool[] activeProp;
    public List<AttachableProp> listReserveMono;
    public int playerLayer;
    public int defaultLayer;
    public int su8SwTelop;
    public float screenWhite;
    public float oldScreenWhite;

    public bool enableEndingGame = false;

    public bool isDebugPauseMono = false;
    public int countPauseMono;

    public Dictionary<int, int> dicCollectedCategory;
    public Dictionary<string, Material> dicPropMaterial;
    public int playArea;

    public AssetBundle assetNiceCollection;
    public AssetBundle assetPatchMono;

    public string stageID;
    public string areaID;
    public float f32ClearDiameter;
    public float f32StartDiameter;
    public float f32MaxDiameter;
    public int startAreaNo;
    public int areaNum;
    public int u16ClearCheckCount;
    public string msgMissionStart;

    public string msgMissionFinish;

    public string msgMissionKadai;
    public int missionItemNo;
    public float missionMeteorTime;
    public float missionShaderFarRange;
    public float fSpeedMulRatioFx;
    public float fSpeedMulRatioBx;
    public float fSpeedMulRatioSx;
    public float fSpeedMulRatioDx;
    public float fAccelMulRatioFx;
    public float fAccelMulRatioBx;
    public float fAccelMulRatioSx;
    public float fAccelMulRatioDx;
    public float fSpeedMulRatioF;
    public float fAccelMulRatioF;
    public float fSpeedMulRatioB;
    public float fAccelMulRatioB;
    public float fSpeedMulRatioS;
    public float fAccelMulRatioS;
    public float fSpeedMulRatioD;
    public float fAccelMulRatioD;
    public float fRotMul;
    public float cameraDelayX;
    public float cameraDelayY;
    public float cameraDelayZ;
    public int stageNo;
    public Material matTV;
    public int s32RemainTime;
    public int s32StartRemainTime;
    public float f32RemainTimeRatio;
    public float sf32CompareCount;
    public int su16CompareIdx;
    public int u32CurrentClearSize;
    public int u32CurrentCatchCount;
    public float f32SeparateRatio;
    /// <summary>
    /// Cursor into the 25-entry table in SetRandomMission; it must stay between 0 and 24.
    /// </summary>
    public int su8TblNo;
    public int u8SwTgtTimeAct2;
    public float f32TgtTimeAlpha;
    public int s16TgtTimeWait;
    public float f32TgtTimeScale;
    public Vector2 sTgtTimePosi;
    public Vector2 sTgtTimeTarget;
    public float f32TgtTimeWidth;
    public int su8VsTimeType;
    public bool isOujiCameraShowing;
    public bool isInitGameState;
    public GameObject[] objVsMsgArrow;
    public Animator[] animVsScale;
    public GameObject objVsMsgArrowResult;
    public GameObject objVsContinue;
    public GAMEINFO_MODE u8GameInfoMode;
    public GAMEINFO_RESULT u8GameInfoResult;
    public GI_DEST u8Destination;
    public GI_CLEVEL u8CurrentClearLevel;
    public GI_GMODE u8GameMode;
    public GI_GAMETYPE u8GameType;
    public GI_NEXT u8NextType;
    public GAMEINFO_STATE u8State;
    public GAMEINFO_CLEAR u8ClearStatus;
    public GAMEINFO_CLEAR u8ClearCheckStatus;
    public GAMEINFO_SEP u8SeparateType;
    public GAMEINFO_CLEAR su32TypeE_ClearType;

    public int u8SwPlay;

    public int u8SwPlayDemo;

    public int u8SwFreeze;

    public int u8Player;
    public int u32CurrentArriveTime;
    public int u32GameTime;
    public int u8SwGameCancel;
    public int u16CatchCountB;
    public int u8SwReduceTime;
    public int u8SwGameOn;
    public int u8SwMapChange;
    public int u8SwSubTaskClr;
    public int su8SwBackDisp;
    public int u8SwOnGame;
    public int u8SwClearSize;
    public int u8SwClear;
    public int u8SwSystemDisable;
    public int su8MsgWarning;
    public int u8SwMainTaskClr;
    public int u8SwMainTaskStop;
    public int u8SwFallenStar;
    public int s8GetItemId;
    public int gNk_ConstellationMonoLocCount;
    public float checkHoleDistance;
    public int ss8ScaleUpCount;
    public int u8Pause;
    public int u8PauseEntryPlayer;
    public int u8PauseType;
    public int u8SwPauseDisable;
    public int su8Req;
    public int su8StoreFlag;
    public int u8SwCrumble;
    public int u8SwPauseOuji;
    public int su8SwMapChange;
    public int su8LoadEnd;
    public int su8Retry;
    public int s8VsMonoType;
    public int u8SwDisp;
    public int u8SwTargetTimeNum;
    public Vector3 sWhirlpoolPosi;
    public float f32Game2dAlpha;
    public int numHoleProps;
    public int farFadeNum;
    /// <summary>
    /// Owned here: created by GetTvMaterial and destroyed only by ReleaseTvMaterial.
    /// </summary>
    private Material tvMaterial = null;
    /// <summary>
    /// Set true whenever GetTvMaterial hands out the material, and cleared by ReleaseTvMaterial and
    /// by a mission change in LoadMissionData.
    /// </summary>
    public bool isActiveTvMaterial = false;


    /// <summary>
    /// These arrays hold MONO_IDX_MAX + 1 entries, so MONO_IDX_MAX itself is a valid index.
    /// </summary>
    public bool[] u8Regist;
    public float[] monoVolume;
    public GameObject[] objMono;
    public string[] strNameMono;
    public string[] strNameTwins;
    public string[] strNamePerson;
    public string[] strNameCategory;
    public string[] strMonoMotion1;
    public string[] strMonoMotion2;
    public int[] u8SwReduceMsg;
    public Entity_mission missionData;
    public Entity_mission.Param mission;

    public Entity_stage stageData;
    public Entity_aoignore aoignoreData;
    public bool isClimbWall;

    public List<int> monoIDs;
    /// <summary>
    /// Fixed list of ten IDs.
    /// </summary>
    public List<int> bearTypes = new List<int>()
	{
		1242,
		468,
		469,
		470,
		471,
		472,
		730,
		1002,
		877,
		1115
	};

    /// <summary>
    /// Fixed list of eleven IDs.
    /// </summary>
    public List<int> cowTypes = new List<int>()
	{
		856,
		486,
		1358,
		958,
		487,
		488,
		646,
		731,
		882,
		489,
		490
	};

    public bool isGetClearMono;
    public SI_TUTORIAL siTutorial;
    public int u32MoonMaxSize;
    public int u32KataMaxSize;
    /// <summary>
    /// Created with 44 entries in Awake, each a new SI_MISSION.
    /// </summary>
    public SI_MISSION[] siMission;
    public SI_GAME siGame;
    public GAME_VS sVs;
    public bool isStereo;
    public float bgmVolume;
    public float seVolume;
    /// <summary>
    /// Awake sizes this buffer to 10 chars and saveTime to 5.
    /// </summary>
    public char[] saveYMD;
    public char[] saveTime;
    public int u8Sw1stMakikomi;
    public int u8Sw1stKuzure;
    public int u8Sw1stMvMonoSuccess;
    public int u8Sw1stMvMonoFailure;
    public int u8Sw1stRest;
    public int u8Sw1stWater;
    public int u8Sw1stPhoto;

    public Material matMonoTrail;
    public Shader shaderMonoHole;
    public Shader shaderNiceCollection;
    public Shader shaderNiceCollection2;
    public Shader shaderNiceCollectionMonoTransparent;
    public Shader shaderNiceCollectionMonoTransparentAdd;
    public SystemSaveData systemSaveData;
    public int otStrID;
    public int otStrID_meteor;
    public bool isOujiGameOver;
    public int stepOujiGameOver;
    public int saveSlotIndex;
    public string selectedCategoryID;
    public bool visibleGuideMeteor;
    public GameObject[] objItoko;

    public bool isAppEnd;
    /// <summary>
    /// Set in Awake from the chosen language and passed to QualitySetting.SetWindowTitle.
    /// </summary>
    public string titleBarName = string.Empty;

    public bool canShootingMode = false;

    public void Awake()
    {
        // The guard makes repeated Awake calls harmless; gYm_Game1stInit runs before the flag is
        // set, so an exception there leaves the flag false.
        if (isInit1st)
        {
            return;
        }

        gYm_Game1stInit();
        isInit1st = true;

        // 初期化時に常にやっておく事

        systemSaveData = new SystemSaveData();

        // Defaults for settings, save slot and save buffers; the game and VS records start as new
        // objects.
        this.bgmVolume = 1f;
        this.seVolume = 1f;
        this.saveSlotIndex = 1;
        this.saveYMD = new char[10];
        this.saveTime = new char[5];
        this.siGame = new SI_GAME();
        this.siTutorial = new SI_TUTORIAL();
        this.sVs = new GAME_VS();
        // English stays the language when SteamManager is not initialized or when the reported
        // language is not one of the cases below.
        this.language = LANGUAGE.ENGLISH;

        if (SteamManager.Initialized)
		{
			switch (SteamApps.GetCurrentGameLanguage())
			{
				case "japanese":
				{
					this.language = LANGUAGE.JAPANESE;
					break;
				}
				case "french":
				{
					this.language = LANGUAGE.FRENCH;
					break;
				}
				case "german":
				{
					this.language = LANGUAGE.GERMAN;
					break;
				}
				case "italian":
				{
					this.language = LANGUAGE.ITALIAN;
					break;
				}
				case "spanish":
				{
					this.language = LANGUAGE.SPANISH;
					break;
				}
				// The "tchinese" case, like "english", resolves to English.
				case "tchinese":
				{
					this.language = LANGUAGE.ENGLISH;
					break;
				}
                case "english":
                {
                    this.language = LANGUAGE.ENGLISH;
                    break;
                }
			}
		}

        // The language must be settled before this step, since the window title and
        // InputController.Language are both derived from it.
        if (this.language == LANGUAGE.JAPANESE)
        {
          titleBarName = "Katamari Damacy Encore";
        }
        else
        {
          titleBarName = "Katamari Damacy Reroll";
        }
        QualitySetting.SetWindowTitle(titleBarName);
        InputController.Instance.Language = this.language;

        // LoadMissionData reads siMission[(int)playMission].u8SwPresent, so each slot is filled
        // here before any mission load.
        this.siMission = new SI_MISSION[44];
        for (int i = 0; i < this.siMission.Length; i++)
        {
            this.siMission[i] = new SI_MISSION();
        }
        // Shader.Find returns null for a shader it cannot find, so these fields may be null if a
        // shader is absent from the build.
        this.matMonoTrail = new Material(Shader.Find("Particles/Additive"));
        this.shaderMonoHole = Shader.Find("MonoHole");
        this.shaderNiceCollection = Shader.Find("NiceCollectionMono");
        this.shaderNiceCollection2 = Shader.Find("NiceCollectionMono2");
        this.shaderNiceCollectionMonoTransparent = Shader.Find("NiceCollectionMonoTransparent");
        this.shaderNiceCollectionMonoTransparentAdd = Shader.Find("NiceCollectionMonoTransparentAdd");



        // Layer indices come from layer names; NameToLayer gives -1 for an unknown name.
        playerLayer = LayerMask.NameToLayer("PlayerProp");
        defaultLayer = LayerMask.NameToLayer("Prop");
        // The vibration data is built from the raw bytes of a TextAsset in Resources.
        vibrationData = new VibrationData(Resources.Load<TextAsset>("SampleVibData.bnvib").bytes);
        // The two players default to characters 1 and 2.
        selectCharacter[0] = 1;
        selectCharacter[1] = 2;
        countPauseMono = 0;
        isDebugPauseMono = false;
    }

    /// <summary>
    /// Returns one shared material copy. A new copy is made only when none is cached or isForce is
    /// true; otherwise matName is ignored and the cached copy comes back.
    /// </summary>
    public Material GetTvMaterial(string matName = "TVMaterial", bool isForce = false)
    {
        if (tvMaterial == null || isForce)
        {
            ReleaseTvMaterial();
            // new Material copies the loaded asset, so changes to the returned material leave the
            // resource itself untouched.
            tvMaterial = new Material(Resources.Load(matName) as Material);
        }

        // Each caller marks the material as in use, even when it gets the cached copy.
        isActiveTvMaterial = true;
        return tvMaterial;
    }

    /// <summary>
    /// Destroys the cached TV material and clears the in-use flag; calling it with nothing cached
    /// only clears the flag.
    /// </summary>
    public void ReleaseTvMaterial()
    {
        if(tvMaterial)
        {
            // DestroyImmediate frees the material at once, so a fresh GetTvMaterial in the same
            // frame does not overlap with the old copy.
            DestroyImmediate(tvMaterial);
            tvMaterial = null;
        }

        isActiveTvMaterial = false;
    }

    /// <summary>
    /// Runs once from Awake and sets up scene names, localisation and name tables, and the
    /// per-stage mono byte data.
    /// </summary>
    private void gYm_Game1stInit()
    {
        this.f32Game2dAlpha = 1f;
        this.loadMission = GAMEINFO_MIS.GAMEINFO_MIS_MAX;
        changeSceneList = new string[]
        {
        "GameMain",
        "Select",
        "Opening",
        "Ending",
        "GameOver"
        };
        
        // Two text tables of the same Entity_king_text type are loaded from separate resources.
        localKingText = Resources.Load<Entity_king_text>("Localisation/king_text");
        jalveNoText = Resources.Load<Entity_king_text>("Localisation/jalveno_text");

        this.monoName = Resources.Load<Entity_mononame>("mononame");
        this.twinsName = Resources.Load<Entity_twinsname>("twinsname");
        this.personName = Resources.Load<Entity_person>("personname");
        this.monoRadius = Resources.Load<MonoRadius>("monoRadius");



        textTimeTarget = new Text[2];

        // Sized MONO_IDX_MAX + 1, like the field arrays they fill.
        u8Regist = new bool[Define.MONO_IDX_MAX + 1];
        monoVolume = new float[Define.MONO_IDX_MAX + 1];
        objMono = new GameObject[Define.MONO_IDX_MAX + 1];
        strMonoMotion1 = new string[Define.MONO_IDX_MAX + 1];
        strMonoMotion2 = new string[Define.MONO_IDX_MAX + 1];
        // The asset bundle simulator is initialised before LoadAsset is used in the loop below.
        AssetBundleSimulator.Instance.Init();
        // 39 slots are created for stage numbers 1 to 38; slot 0 stays null.
        monoData = new byte[39][];
        for (int i = 1; i <= 38; i++)
        {
            string resourcesName = string.Empty;
            switch (i)
            {
                // The names follow the stage number. 28 gives M_TUTO and 29 gives M_ENDING. 31 to
                // 38 give V_00 to V_07, since 31 gives "V_0" + 0. All others are zero-padded under
                // 10: 5 gives M_05, 12 gives M_12 and 30 gives M_30.
                case 29:
                    resourcesName = "M_ENDING";
                    break;
                case 28:
                    resourcesName = "M_TUTO";
                    break;
                case 31:
				case 32:
				case 33:
				case 34:
				case 35:
				case 36:
				case 37:
				case 38:
                    resourcesName = "V_0" + (i - 31);
                    break;
                default:
                    resourcesName = "M_" + ((i >= 10) ? string.Empty : "0") + i;
                    break;
            }
            string path = resourcesName + ".mono";
            TextAsset textAsset = AssetBundleSimulator.Instance.LoadAsset<TextAsset>("mission", path);
            // A missing asset leaves the slot null, with no error raised.
            if (textAsset != null)
            {
                monoData[i] = textAsset.bytes;
            }
        }
    }

    /// <summary>
    /// For versus missions VS_00 to VS_07, replaces playMission with the next entry from a fixed
    /// 25-step cycle; any other mission is left unchanged.
    /// </summary>
    public void SetRandomMission()
    {
        if (this.playMission == GAMEINFO_MIS.GAMEINFO_VS_00 || this.playMission == GAMEINFO_MIS.GAMEINFO_VS_01 || this.playMission == GAMEINFO_MIS.GAMEINFO_VS_02 || this.playMission == GAMEINFO_MIS.GAMEINFO_VS_03 || this.playMission == GAMEINFO_MIS.GAMEINFO_VS_04 || this.playMission == GAMEINFO_MIS.GAMEINFO_VS_05 || this.playMission == GAMEINFO_MIS.GAMEINFO_VS_06 || this.playMission == GAMEINFO_MIS.GAMEINFO_VS_07)
		{
			// Each table value is 0 to 4, so the chosen mission is always one of enum values 31 to
			// 35.
			int[] array = new int[]
			{
				3,
				0,
				4,
				1,
				2,
				4,
				0,
				2,
				3,
				1,
				1,
				4,
				3,
				0,
				2,
				4,
				3,
				0,
				2,
				1,
				0,
				3,
				2,
				4,
				1
			};
			// Example: with su8TblNo at 0, the table gives 3, so playMission becomes enum value 34
			// and the cursor moves to 1.
			this.playMission = (GAMEINFO_MIS)(31 + array[this.su8TblNo]);
			this.su8TblNo++;
			// After the 25th entry, at index 24, the cursor wraps to 0 and the cycle repeats.
			if (this.su8TblNo >= array.Length)
			{
				this.su8TblNo = 0;
			}
		}
    }

    /// <summary>
    /// Copies the row for playMission into working fields. Per-play counters are reset every call,
    /// while the table reads run only when the mission differs from loadMission.
    /// </summary>
    public void LoadMissionData()
    {
        // These two resets run on every call, even when the same mission is replayed.
        this.u16CatchCountB = 0;
        this.su32TypeE_ClearType = GAMEINFO_CLEAR.GAMEINFO_CLEAR_PLAY;
        // When the mission is unchanged, every copied field below keeps its earlier value.
        if (this.loadMission != this.playMission)
        {
            this.loadMission = this.playMission;
            // The flag is cleared but tvMaterial is not released here, so the cached copy survives
            // a mission change.
            this.isActiveTvMaterial = false;
            // The bundle and the three tables are loaded lazily on first use and then kept.
            if (this.assetPatchMono == null)
            {
                this.assetPatchMono = AssetBundleSimulator.Instance.GetAssetBundle("patchmono");
            }
            if (stageData == null)
            {
                this.stageData = Resources.Load<Entity_stage>("stage");
            }
            if (this.aoignoreData == null)
            {
                this.aoignoreData = Resources.Load<Entity_aoignore>("stageaoignore");
            }
            // The movement and camera multipliers are read only once, from row 0, on the first
            // table load. Columns FOCUS_DISTANCE, APERTURE, FOCAL_LENGTH and CAMERA_FOV give index
            // 0 for speed, index 1 for acceleration and index 2 for rotation and camera delay.
            if (this.missionData == null)
            {
                this.missionData = Resources.Load<Entity_mission>("mission");
                this.mission = this.missionData.GetMissionParam(0);
                this.fSpeedMulRatioF = this.mission.FOCUS_DISTANCE[0];
                this.fSpeedMulRatioB = this.mission.APERTURE[0];
                this.fSpeedMulRatioS = this.mission.FOCAL_LENGTH[0];
                this.fSpeedMulRatioD = this.mission.CAMERA_FOV[0];
                this.fAccelMulRatioF = this.mission.FOCUS_DISTANCE[1];
                this.fAccelMulRatioB = this.mission.APERTURE[1];
                this.fAccelMulRatioS = this.mission.FOCAL_LENGTH[1];
                this.fAccelMulRatioD = this.mission.CAMERA_FOV[1];
                this.fRotMul = this.mission.FOCUS_DISTANCE[2];
                this.cameraDelayX = this.mission.APERTURE[2];
                this.cameraDelayY = this.mission.FOCAL_LENGTH[2];
                this.cameraDelayZ = this.mission.CAMERA_FOV[2];
            }
            // The row index is the enum value of playMission.
            this.mission = this.missionData.GetMissionParam((int)this.playMission);
            this.stageID = this.mission.STAGE_ID;
            this.areaID = this.mission.AREA_ID;
            // When CLEAR_DIAMETER is empty, all five fields in this block keep the previous
            // mission's values.
            if (!this.mission.CLEAR_DIAMETER.Equals(string.Empty))
            {
                // Floats are parsed with the invariant culture, so "1.5" reads the same under any
                // system locale; the int.Parse calls use the current culture.
                this.f32ClearDiameter = float.Parse(this.mission.CLEAR_DIAMETER, CultureInfo.InvariantCulture);
                this.f32StartDiameter = float.Parse(this.mission.START_DIAMETER, CultureInfo.InvariantCulture);
                this.f32MaxDiameter = float.Parse(this.mission.MAX_DIAMETER, CultureInfo.InvariantCulture);
                this.u16ClearCheckCount = int.Parse(this.mission.CLEAR_CHECK);
                this.areaNum = int.Parse(this.mission.AREA_NUM);
            }
            this.msgMissionStart = this.mission.START_MESSAGE;
            this.msgMissionFinish = this.mission.FINISH_MESSAGE;
            this.msgMissionArrive[0] = this.mission.ARRIVE;
            this.msgMissionArrive[1] = this.mission.ARRIVE_NEW;
            // These parses have no empty check, so an empty START_STAGE, ITEM or METEOR cell
            // throws a FormatException.
            this.startAreaNo = int.Parse(this.mission.START_STAGE);
            this.missionItemNo = int.Parse(this.mission.ITEM);
            this.missionMeteorTime = float.Parse(this.mission.METEOR, CultureInfo.InvariantCulture);
            this.msgMissionUnder[0] = this.mission.UNDER_MESSAGE1;
            this.msgMissionUnder[1] = this.mission.UNDER_MESSAGE2;
            this.msgMissionUnder[2] = this.mission.UNDER_MESSAGE3;
            this.msgMissionUnder[3] = this.mission.UNDER_MESSAGE4;
            this.msgMissionUnder[4] = this.mission.UNDER_MESSAGE5;
            this.msgAreaChange[0] = this.mission.AREA_CHANGE1;
            this.msgAreaChange[1] = this.mission.AREA_CHANGE2;
            this.msgAreaChange[2] = this.mission.AREA_CHANGE3;
            this.msgAreaChange[3] = this.mission.AREA_CHANGE4;
            // This parses CLEAR_DIAMETER again, skipping an empty value in the same way as above.
            if (!this.mission.CLEAR_DIAMETER.Equals(string.Empty))
            {
                this.f32ClearDiameter = float.Parse(this.mission.CLEAR_DIAMETER, CultureInfo.InvariantCulture);
            }
            string clear_TYPE = this.mission.CLEAR_TYPE;
            // An unknown CLEAR_TYPE letter matches no case and leaves u8GameType as it was.
            switch (clear_TYPE)
            {
                case "N":
                    this.u8GameType = GI_GAMETYPE.CLEAR_SIZE;
                    break;
                case "A":
                    this.u8GameType = GI_GAMETYPE.CLEAR_OBJECTS;
                    break;
                case "B":
                    this.u8GameType = GI_GAMETYPE.THEME_OBJECTS;
                    break;
                case "C":
                    this.u8GameType = GI_GAMETYPE.GI_GAMETYPE_C;
                    break;
                case "D":
                    this.u8GameType = GI_GAMETYPE.GI_GAMETYPE_D;
                    break;
                case "E":
                    this.u8GameType = GI_GAMETYPE.NORTH_STAR;
                    break;
                case "F":
                    this.u8GameType = GI_GAMETYPE.GI_GAMETYPE_F;
                    break;
                case "S":
                    this.u8GameType = GI_GAMETYPE.GI_GAMETYPE_S;
                    break;
                case "X":
                    this.u8GameType = GI_GAMETYPE.ETERNAL;
                    break;
            }
            // These loops copy a fixed number of entries, so each source array in the row must
            // hold at least 4, 8, 5, 11 and 10 items.
            for (int i = 0; i < 4; i++)
            {
                this.ratingDiameter[i] = this.mission.RATING_DIAMETER[i];
            }
            for (int i = 0; i < 8; i++)
            {
                this.changeArea[i] = this.mission.AREA_CHANGE[i];
            }
            for (int i = 0; i < 5; i++)
            {
                this.missionPropSceneName[i] = this.mission.PROP_SCENE_NAME[i];
            }
            for (int i = 0; i < 11; i++)
            {
                this.msgMissionResult[i] = this.mission.RESULT[i];
            }
            for (int i = 0; i < 10; i++)
            {
                this.msgMissionPropCatchA[i] = this.mission.PROP_CATCH_A[i];
                this.msgMissionPropCatchB[i] = this.mission.PROP_CATCH_B[i];
            }
            
        }
        // This runs on every call, whether or not the mission changed, so the message object
        // exists before play.
        this.InitObjMessage();
        // The pre-present objective text is used while the mission's u8SwPresent is 0, and the
        // normal one afterwards.
        this.msgMissionKadai = ((siMission[(int)this.playMission].u8SwPresent == 0) ? this.mission.SEL_KADAI_PRE : this.mission.SEL_KADAI);
        // Only VS_00 to VS_04 switch to versus mode and mark the second player as entered.
        if (this.playMission == GAMEINFO_MIS.GAMEINFO_VS_00 || this.playMission == GAMEINFO_MIS.GAMEINFO_VS_01 || this.playMission == GAMEINFO_MIS.GAMEINFO_VS_02 || this.playMission == GAMEINFO_MIS.GAMEINFO_VS_03 || this.playMission == GAMEINFO_MIS.GAMEINFO_VS_04)
        {
            this.u8GameInfoMode = GAMEINFO_MODE.GAMEINFO_MODE_VS;
            this.u8Entry[1] = Define.ON;
        }
        else
        {
            // This branch leaves u8Entry untouched, so a second-player entry from an earlier
            // versus load stays set.
            this.u8GameInfoMode = GAMEINFO_MODE.GAMEINFO_MODE_1P;
        }
    }

    /// <summary>
    /// Creates the message object once and keeps it across scene loads; unlike InitObjMessage it
    /// does not call SetActive.
    /// </summary>
    public void InitObjMessageSwitch()
    {
        if (this.objMessage == null)
        {
            this.objMessage = Instantiate<GameObject>(Resources.Load<GameObject>("GameMessage"));
            DontDestroyOnLoad(this.objMessage);
        }
    }

    /// <summary>
    /// Creates the message object once, kept across scene loads by DontDestroyOnLoad; a later call
    /// does nothing while it exists.
    /// </summary>
    public void InitObjMessage()
    {
        if (this.objMessage == null)
        {
            this.objMessage = Instantiate<GameObject>(Resources.Load<GameObject>("GameMessage"));
            DontDestroyOnLoad(this.objMessage);
            // The object is activated only when created here; an existing one keeps whatever
            // active state it has.
            this.objMessage.SetActive(true);
        }
    }

    /// <summary>
    /// Loads 24 prefabs in one frame, only when the array has not been created.
    /// </summary>
    public void InitItoko()
    {
        if (objItoko == null)
        {
            objItoko = new GameObject[24];
            for (int i = 0; i < objItoko.Length; i++)
            {
                // The D2 format pads the number: i = 0 gives ouji01 and i = 23 gives ouji24.
                string text = string.Format("ouji{0:D2}", i + 1);
                // The bundle name and asset name are the same string.
                GameObject gameObject = AssetBundleSimulator.Instance.LoadAsset<GameObject>(text, text);
                objItoko[i] = gameObject;
            }
        }
    }

    /// <summary>
    /// Coroutine form of InitItoko that loads one prefab per frame, over 24 frames.
    /// </summary>
    public IEnumerator IEInitItoko()
    {
        if (objItoko == null)
        {
            // The array is assigned before loading begins, so an InitItoko call made meanwhile
            // sees it as non-null and returns, leaving entries not yet loaded null.
            objItoko = new GameObject[24];
            for (int i = 0; i < objItoko.Length; i++)
            {
                string text = string.Format("ouji{0:D2}", i + 1);
                GameObject gameObject = AssetBundleSimulator.Instance.LoadAsset<GameObject>(text, text);
                objItoko[i] = gameObject;
                // Yielding null resumes on the next frame, so each load falls in its own frame.
                yield return null;
            }
        }
    }

    /// <summary>
    /// Rewrites the materials of every renderer under obj, including inactive ones. Particle
    /// renderers and the named TV renderers are handled apart; the rest get copies with swapped
    /// shaders where needed.
    /// </summary>
    public void SetNiceShader(GameObject obj, Shader niceShader)
    {
        int num = 3000;
        // Passing true also includes renderers on inactive objects.
        Renderer[] componentsInChildren = obj.GetComponentsInChildren<Renderer>(true);
        Renderer[] array = componentsInChildren;
        foreach (Renderer renderer in array)
        {
            if (renderer == null)
            {
                continue;
            }
            // Renderers on particle systems never reach the material code; only ones named
            // Ef_Light get hierarchy scaling and unscaled time.
            ParticleSystem component = renderer.gameObject.GetComponent<ParticleSystem>();
            if (component != null)
            {
                if (component.gameObject.name.Equals("Ef_Light"))
                {
                    ParticleSystem.MainModule main = component.main;
                    main.scalingMode = ParticleSystemScalingMode.Hierarchy;
                    main.useUnscaledTime = true;
                }
                continue;
            }
            string name = renderer.gameObject.name;
            // Both prefixes replace all of the renderer's materials with the single shared TV
            // material. Since GetTvMaterial returns any cached copy, the second name gets the
            // first loaded material unless it was released.
            if (name.StartsWith("TV01_C_M_a"))
            {
                matTV = GetTvMaterial("TVMaterialCollection");
                renderer.sharedMaterial = matTV;
                continue;
            }
            if(name.StartsWith("SOCCER0302_G_M"))
            {
                matTV = GetTvMaterial("TVMaterialCollectionSoccer");
                renderer.sharedMaterial = matTV;
                continue;
            }
            if (renderer.sharedMaterials == null)
            {
                continue;
            }
            // The new array starts as a copy of the originals, so an unmatched material stays as
            // it was.
            Material[] array2 = new Material[renderer.sharedMaterials.Length];
            for (int j = 0; j < renderer.sharedMaterials.Length; j++)
            {
                // A null slot is kept as null in the new array.
                Material material = array2[j] = renderer.sharedMaterials[j];
                if (!(material != null))
                {
                    continue;
                }
                int mode = 0;
                // A material without a _Mode property counts as mode 0.
                if (material.HasProperty("_Mode"))
                {
                    mode = (int)material.GetFloat("_Mode");
                }
                bool isAdditive = false;
                // The shader name test marks additive materials, which take the additive variant
                // of the transparent shader.
                if (material.shader.name.Equals("CustomParticleAdd") || material.shader.name.StartsWith("Particles/Additive"))
                {
                    isAdditive = true;
                }

                // Mode 3 is the Standard shader's Transparent rendering mode; any shader whose
                // name contains "Transparent" and any additive one take this branch.
                if (mode == 3 || material.shader.name.IndexOf("Transparent") != -1 || isAdditive)
                {
                    // Each match gets its own copy, so the shared original asset and other
                    // renderers using it are not changed.
                    material = new Material(renderer.sharedMaterials[j]);
                    material.shader = ((!isAdditive) ? shaderNiceCollectionMonoTransparent : shaderNiceCollectionMonoTransparentAdd);
                    // Depth writes are turned off for additive copies that expose _ZWrite.
                    if (isAdditive && material.HasProperty("_ZWrite"))
                    {
                        material.SetFloat("_ZWrite", 0f);
                    }
                    // For the SEAJELLY01_C material on the transparent path, a cutoff of 0 keeps
                    // its pixels from being alpha-clipped.
                    if (material.name.IndexOf("SEAJELLY01_C") != -1)
                    {
                        material.SetFloat("_Cutoff", 0f);
                    }
                    num++;
                }
                else if (material.name.IndexOf("SEAJELLY01_C") != -1 || material.name.IndexOf("MIX02_D") != -1 || material.name.IndexOf("RAINBOW_G") != -1 || material.name.IndexOf("OUJI") != -1)
                {
                    // For these four material names on the opaque path, a copy is given the
                    // caller's niceShader.
                    material = new Material(renderer.sharedMaterials[j]);
                    material.shader = niceShader;
                }
                // For unmatched materials this stores the original again, so the slot is
                // unchanged.
                array2[j] = material;
            }
            // The whole array is assigned back in one step, since writing to a single element of
            // the sharedMaterials result would not reach the renderer.
            renderer.sharedMaterials = array2;
        }
    }
}
