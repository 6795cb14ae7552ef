/*
 * Runs the game-over sequence after a mission ends: Start unloads the stage scenes, queues the
 * result message and moves the King, then Update drives GameOverTask at a fixed 60 steps per
 * second. Step 0 waits for the King's move, starts one of two rain objects and holds until the
 * message finishes, while thunder and King bodies animate; step 1 waits for the fade and hides the
 * rain; step 2 sets the destination, optionally plays the star-dust crash with a skip, and starts
 * NextScene, which fades to black and loads the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DefineEnum;
using MyGame;

public class GameOverManager : MonoBehaviour {

    /// <summary>ｺﾞｰﾙ後Wait</summary>
    private const int _WAIT = 360;

    /// <summary>背景の暗幕を消すのにかかる時間（フレーム数）</summary>
    private const int _FADE_BG_TIME = 60;
    /// <summary>背景の暗幕を消す際の1フレーム辺りの透過量</summary>
    private const float _FADE_BG_DELTA = 1f / _FADE_BG_TIME;

    /// <summary>
    /// Index 0 is the base body, switched on by gYm_GoKingDisp(0); indices 1 and up are alternates,
    /// of which at most one is active at a time.
    /// </summary>
    [SerializeField] GameObject[] objKingBody;
    /// <summary>
    /// Index 0 is enabled for the DUST clear level and index 1 for every other level; step 1 of
    /// GameOverTask turns both off.
    /// </summary>
    [SerializeField] GameObject[] objRain;   // 0 : spRainSpParticle

    [SerializeField] CanvasGroup canvasThunder;
    [SerializeField] KingCrash _kingCrash;
    [SerializeField] StarDust _starDust;

    [SerializeField] Image _image_skip;
    /// <summary>
    /// Guards step 2 so the crash object and the fade-out coroutine start only once.
    /// </summary>
    private bool startedStarDustAnime;

    PS2KatamariSimulation mSimulation;

    MsgSys sMsgSys;    
    King sKing;    

    GlobalWork gWork;
    GlobalManager gMan;

    /// <summary>
    /// Unconsumed time carried between Update calls, in seconds; each full 1/60 s in it runs one
    /// GameOverTask step.
    /// </summary>
    float deltaFrame;

    /// <summary>
    /// Steps 0, 1 and 2 follow the sequence; after step 2 it becomes 3, which matches no case, so
    /// GameOverTask does nothing more while NextScene runs.
    /// </summary>
    int gameOverStep;

    //******************雷炸裂
    int sThunderSwAct;   
    /// <summary>
    /// Idle ticks left before the next thunder row fires; starting at 1, the first row fires on the
    /// second tick after the rain begins (1 to 0, then 0 to -1).
    /// </summary>
    int sThunderWait;    
    int sThunderTime;    
    /// <summary>
    /// Row of su16data used by the next firing, cycling 0 to 3.
    /// </summary>
    int sThunderPoint;   
    /// <summary>
    /// Set once in step 0 when the rain starts; sThunderDisp returns at once while it is 0.
    /// </summary>
    int u8SwRain;        
    /// <summary>
    /// Column 3 of the last fired su16data row; selects which alternate body sDisp shows and keeps
    /// its value between firings.
    /// </summary>
    int u16KingType;     
    int u16KingRndNo;    
    int sThunderType;
    //*****************

    bool isExecTask;
    /// <summary>
    /// Set when Start is pressed during the star-dust crash; it ends the wait in step 2 and makes
    /// NextScene skip its delay and fade quickly.
    /// </summary>
    bool canSkip;

    void Start () {
        gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
        gWork.LoadMissionData();

        sMsgSys = gWork.objMessage.GetComponent<MsgSys>();
        sKing = gWork.objMessage.GetComponent<King>();

        sMsgSys.gYm_MessageEnableReq();
        gWork.objMessage.SetActive(false);

        gMan.gYm_FadeStop();

        _image_skip.gameObject.SetActive(false);

        canvasThunder.alpha = 1.0f;

        this.isExecTask = true;
        this.gameOverStep = 0;
        this.sThunderSwAct = Define.OFF;
        this.sThunderWait = 1;
        this.sThunderTime = 0;
        this.sThunderPoint = 0;
        this.u8SwRain = Define.OFF;
        this.u16KingType = 0;
        this.u16KingRndNo = 0;
        // The message is queued here so step 0 can wait on gYm_MessageCheckJob, and the King
        // starts moving so step 0 can wait on gYm_KingCheckMove.
        sMessage();
        sKingInitMove();
        
        this.mSimulation = GameObject.FindObjectOfType<PS2KatamariSimulation>();
        this.mSimulation.HUDManager[0].isGameOver = true;

        this.gWork.player[0].CharacterAnimController.PlayAnimation(DefineEnum.OUJI_MOT.OUJI_MOT_SHOCK, 1.0f, 1, false);

        // Starting at one full step makes the first Update run GameOverTask immediately instead of
        // waiting for a frame's worth of time.
        this.deltaFrame = 1f / 60f;

        //舞台シーンをアンロード
        if(this.gWork.mission.COMBINE_NAME.Equals (string.Empty)){
            for(int i = 0;i < 5;i++){
                if(!this.gWork.missionPropSceneName[i].Equals (string.Empty)){
                    SceneManager.UnloadScene (this.gWork.missionPropSceneName[i]);
                    if(this.gWork.u8GameInfoMode != GAMEINFO_MODE.GAMEINFO_MODE_VS){
                        break;
                    }
                }
            }
        }
        else{
            SceneManager.UnloadScene (this.gWork.mission.COMBINE_NAME);
        }
        // The stage scene is named "st" plus the stage ID; after the scenes go, all asset bundles
        // and any assets no longer referenced are released.
        SceneManager.UnloadScene ("st"+gWork.stageID);

        AssetBundleSimulator.Instance.UnloadAllAssetBundle ();

        //使用していないAssetをアンロードしアプリケーションのメモリ使用を軽減させる。
        Resources.UnloadUnusedAssets();
    }
    
    /// <summary>
    /// Fetches a mouth position from the message system and sends both the King and the King's back
    /// there, with _FADE_BG_TIME as the move duration; step 0 waits for this move to end.
    /// </summary>
    void sKingInitMove()
    {
        float x = 0;
        float y = 0;

        sMsgSys.gYm_MessageGetMouthPosi3(ref x, ref y, 1);
        sKing.gYm_KingRequestMove(x,y, _FADE_BG_TIME);
        sKing.gYm_KingBackRequestMove(x,y, _FADE_BG_TIME);

    }

    void sMessage()
    {
        // su16MsgTbl holds two keys per mission: index 2m for the DUST clear level and 2m+1
        // otherwise. For playMission 4 this picks "@GO_ST2_STAR1" (index 8) on DUST and
        // "@GO_ST2_STAR2" (index 9) for any other level.
        string message = (this.gWork.u8CurrentClearLevel != GI_CLEVEL.GI_CLEVEL_DUST) ? su16MsgTbl[((int)this.gWork.playMission * 2) + 1] : su16MsgTbl[((int)this.gWork.playMission) * 2];
        sMsgSys.gYm_MessageRequest(message);
    }

    /// <summary>
    /// Advances the thunder first, so u16KingType reflects a firing on this same tick, then shows
    /// one alternate next to the base body: type 0 shows body 1, type 1 body 2, type 2 the random
    /// body drawn at the firing; other types change nothing.
    /// </summary>
    void sDisp()
    {
        sThunderDisp();
        switch (u16KingType)
        {
            case 0:
                gYm_GoKingDisp(1);
                gYm_GoKingDisp(0);
                break;
            case 1:
                gYm_GoKingDisp(2);
                gYm_GoKingDisp(0);
                break;
            case 2:
                gYm_GoKingDisp(u16KingRndNo);
                gYm_GoKingDisp(0);
                break;
        }
    }

    /// <summary>
    /// For n = 0 only the base body is switched on; for any other n, body n is enabled and every
    /// other alternate from index 1 up is disabled, leaving the base body as it was. SetActive is
    /// called only when the state differs.
    /// </summary>
    void gYm_GoKingDisp(int n)
    {
        if (n == 0)
        {
            if(!objKingBody[0].activeSelf)
            {
                objKingBody[0].SetActive(true);
            }
        }
        else
        {
            for (int i = 1; i < objKingBody.Length; i++)
            {
                bool flg = n == i;

                if (objKingBody[i].activeSelf != flg)
                {
                    objKingBody[i].SetActive(flg);
                }
            }
        }
    }

    /// <summary>
    /// Fixed-step loop: with no carry, a 0.04 s frame runs GameOverTask twice and keeps about
    /// 0.0067 s for the next frame; a long frame runs several steps in a row.
    /// </summary>
    void Update () {

        float deltaTime = Time.deltaTime;

        if (isExecTask)
        {
            this.deltaFrame += deltaTime;

            while (deltaFrame >= (1f / 60f))
            {
                this.deltaFrame -= 1f / 60f;
                GameOverTask();
            }
        }
    }

    void GameOverTask(){

        switch(this.gameOverStep){
        case 0:
            // u8SwRain makes this start the rain only once, and only after the King's move from
            // sKingInitMove has finished.
            if (sKing.gYm_KingCheckMove() == 0 && u8SwRain == 0)
            {
                u8SwRain = Define.ON;
                if (gWork.u8CurrentClearLevel == GI_CLEVEL.GI_CLEVEL_DUST)
                {
                    objRain[0].SetActive(true);
                    gMan.UpdateStarDustCount();
                }
                else
                {
                    objRain[1].SetActive(true);
                }
            }
            // Thunder and King bodies keep updating every tick while the message is still running.
            sDisp();

            // The step advances only once the message job reports 0; until then it repeats each
            // tick.
            if (this.sMsgSys.gYm_MessageCheckJob () != 0) {
                break;
            }
            
            // Only non-DUST levels request a fade-out here; step 1 waits for mYm_FadeEnd before
            // hiding the rain.
            if(this.gWork.u8CurrentClearLevel != GI_CLEVEL.GI_CLEVEL_DUST){
                this.gMan.gYm_FadeOut(15);
            }
            this.gameOverStep++;

            break;

        case 1:
            sDisp();
            if (this.gMan.mYm_FadeEnd () != 0) {
                if (objRain[0].activeSelf)
                {
                    objRain[0].SetActive(false);
                }

                if (objRain[1].activeSelf)
                {
                    objRain[1].SetActive(false);
                }

                this.gameOverStep++;
            }
            break;

        case 2:
            // The destination is set on every tick of this step: FAIL goes to GI_DEST_PHOTOCHECK
            // and every other level, DUST included, to GI_DEST_HOSHIZORA.
            if (this.gWork.u8CurrentClearLevel == GI_CLEVEL.GI_CLEVEL_FAIL)
            {
                this.gWork.u8Destination = GI_DEST.GI_DEST_PHOTOCHECK;
            }
            else
            {
                this.gWork.u8Destination = GI_DEST.GI_DEST_HOSHIZORA;
            }

            // For DUST the step holds until the star dust reports its end or the player skips;
            // other levels go to the scene change on the first tick.
            if (gWork.u8CurrentClearLevel == GI_CLEVEL.GI_CLEVEL_DUST && !_starDust.IsEnd() && !canSkip)
            {
                if (!startedStarDustAnime)
                {
                    startedStarDustAnime = true;

                    _kingCrash.gameObject.SetActive(true);
                    StartCoroutine(StartOujiFadeOut());
                }

                // A skip needs the skip image to be active; it also turns off the crash particles.
                if (_image_skip.gameObject.activeSelf && InputController.Instance.Pad(0).IsDown(InputStatus.KeyMap.Start))
                {
                    _kingCrash.SetCrachParticleActive(false);
                    canSkip = true;
                }
            }
            else
            {
                // Moving past step 2 makes sure NextScene is started only once.
                gameOverStep++;

                StartCoroutine(NextScene(canSkip));
            }

            break;
        }
    }

    /// <summary>
    /// Waits 1.7 s unless skipped, then uses the crash object's fader to go from transparent to
    /// opaque black and loads UI_MainMenu once the fader reports its end.
    /// </summary>
    IEnumerator NextScene(bool skip)
    {
        if (skip == false)
        {
            yield return new WaitForSeconds(1.7f);
        }


        Fade2D fade2d = _kingCrash.GetFade();
        // As the last sibling it is drawn above the other UI under the same parent.
        fade2d.transform.SetAsLastSibling();

        fade2d.startColor = new Color(Color.black.r, Color.black.g, Color.black.b, 0);
        fade2d.endColor = new Color(Color.black.r, Color.black.g, Color.black.b, 1);
        // Speed is 20 after a skip and 1.3 otherwise, but any non-DUST level overrides it with 2.
        fade2d.speed = skip ? 20.0f : 1.3f;

        if (gWork.u8CurrentClearLevel != GI_CLEVEL.GI_CLEVEL_DUST)
        {
            fade2d.speed = 2;
        }
        fade2d.Reset();
        fade2d.gameObject.SetActive(true);


        // Polled once per frame; the menu scene loads on the first frame IsEnd returns true.
        while (!fade2d.IsEnd())
        {
            yield return null;
        }
        SceneManager.LoadScene("UI_MainMenu");
    }

    /// <summary>
    /// Lowers the player's alpha by 6 per second, clamped at 0, so the fade takes about 1/6 s (10
    /// frames at 60 fps). After each yield it reapplies the player's mpb to every skinned mesh
    /// renderer under the HUD character clone, inactive ones included; the loop ends after the pass
    /// where t reached 0, so that final value is applied too.
    /// </summary>
    private IEnumerator StartOujiFadeOut()
    {
        float t = 1.0f;
        while (t > 0.0f)
        {
            t -= 6.0f * Time.deltaTime;
            if (t < 0.0f)
            {
                t = 0.0f;
            }

            gWork.player[0].f32Alpha = t;

            yield return null;

            var renderers = gWork.manHUD.mCharacterClone[0].GetComponentsInChildren<SkinnedMeshRenderer>(true);

            //フェード切ったあとにMaterialPropertyを適用させる。
            foreach (var renderer in renderers)
            {
                if(renderer != null){ renderer.SetPropertyBlock (gWork.player[0].mpb); }
            }
        }
    }

    /// <summary>
    /// Alternates between an idle countdown and an active phase. When sThunderWait drops below 0, a
    /// sound plays and the next su16data row is loaded: column 0 doubled becomes the wait, column 1
    /// doubled the active time, column 2 chooses the alpha table and column 3 the King type.
    /// </summary>
    void sThunderDisp()
    {
        if (u8SwRain == 0)
        {
            return;
        }

        if (sThunderSwAct == 0)
        {
            sThunderWait--;
            if (sThunderWait < 0)
            {
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.GameOverBank, 0, false, 1.0f, 0.0f, 1.0f, 0ul);
                sThunderSwAct = Define.ON;
                sThunderType = su16data[sThunderPoint * 4 + 2];
                sThunderTime = su16data[sThunderPoint * 4 + 1] * 2;
                sThunderWait = su16data[sThunderPoint * 4] * 2;
                u16KingType = su16data[sThunderPoint * 4 + 3];
                if (u16KingType == 2)
                {
                    // Random.Range with int bounds excludes the upper one, so the body index is 2
                    // to 7.
                    u16KingRndNo = 2 + Random.Range(0, 6);
                }
                sThunderPoint++;
                if (sThunderPoint >= 4)
                {
                    sThunderPoint = 0;
                }
            }
        }
        else
        {
            // The table is indexed by half the remaining time. For row 0, time 20 doubles to 40,
            // so the first active tick reads sf32Alpha1[20] = 1.0 and sets the canvas alpha to 0;
            // it climbs back as the index falls to 0, and the phase ends once the time passes
            // below 0.
            float alpha = (sThunderType != 0) ? sf32Alpha2[sThunderTime / 2] : sf32Alpha1[sThunderTime / 2];
            sThunderTime--;
            if (sThunderTime < 0)
            {
                sThunderSwAct = Define.OFF;
            }
            canvasThunder.alpha = 1.0f - alpha;
        }
    }

    /// <summary>
    /// Two message keys per mission, indexed as in sMessage; the table covers mission values 0 to
    /// 49.
    /// </summary>
    private string[] su16MsgTbl = new string[]
    {
		/*0 */	"@GO_ST1_STAR1",    /*0 */	"@GO_ST1_STAR2",    /*1 */	"@GO_ST1_STAR1",    /*1 */	"@GO_ST1_STAR2",    /*2 */	"@GO_ST1_STAR1",    /*2 */	"@GO_ST1_STAR2",    /*3 */	"@GO_ST1_STAR1",    /*3 */	"@GO_ST1_STAR2",
		/*4 */	"@GO_ST2_STAR1",    /*4 */	"@GO_ST2_STAR2",    /*5 */	"@GO_ST2_STAR1",    /*5 */	"@GO_ST2_STAR2",    /*6 */	"@GO_ST3_STAR1",    /*6 */	"@GO_ST3_STAR2",    /*7 */	"@GO_ST3_STAR1",    /*7 */	"@GO_ST3_STAR2",
		/*8 */	"@GO_ST2_STAR1",    /*8 */	"@GO_ST2_STAR2",    /*9 */	"@GO_ST3_STAR1",    /*9 */	"@GO_ST3_STAR2",    /*10*/	"@GO_ST3_STAR1",    /*10*/	"@GO_ST3_STAR2",    /*11*/	"@GO_KANI",         /*11*/	"@GO_KANI",
		/*12*/	"@GO_HAKUCHO",      /*12*/	"@GO_HAKUCHO",      /*13*/	"@GO_ST1_STAR1",    /*13*/	"@GO_ST1_STAR2",    /*14*/	"@GO_KANMURI",      /*14*/	"@GO_KANMURI",      /*15*/	"@GO_UO",           /*15*/	"@GO_UO",
		/*16*/	"@GO_OTOME",        /*16*/	"@GO_OTOME",        /*17*/	"@GO_KADAI_A",      /*17*/	"@GO_KADAI_A",      /*18*/	"@GO_FUTAGO",       /*18*/	"@GO_FUTAGO",       /*19*/	"@GO_KADAI_A",      /*19*/	"@GO_KADAI_A",
		/*20*/	"@GO_KADAI_D",      /*20*/	"@GO_KADAI_D",      /*21*/	"@GO_HOKKYOKUSEI",  /*21*/	"@GO_HOKKYOKUSEI",  /*22*/	"@GO_ST1_STAR1",    /*22*/	"@GO_ST1_STAR2",    /*23*/	"@GO_ST2_STAR1",    /*23*/	"@GO_ST2_STAR2",
		/*24*/	"@GO_ST3_STAR1",    /*24*/	"@GO_ST3_STAR2",    /*25*/	"@GO_ERR1",         /*25*/	"@GO_ERR2",         /*26*/	"@GO_ERR1",         /*26*/	"@GO_ERR2",         /*27*/	"@GO_ERR1",         /*27*/	"@GO_ERR2",
		/*28*/	"@GO_ERR1",         /*28*/	"@GO_ERR2",         /*29*/	"@GO_ERR1",         /*29*/	"@GO_ERR2",         /*30*/	"@GO_ERR1",         /*30*/	"@GO_ERR2",         /*31*/	"@GO_ERR1",         /*31*/	"@GO_ERR2",
		/*32*/	"@GO_ERR1",         /*32*/	"@GO_ERR2",         /*33*/	"@GO_ERR1",         /*33*/	"@GO_ERR2",         /*34*/	"@GO_ERR1",         /*34*/	"@GO_ERR2",         /*35*/	"@GO_ERR1",         /*35*/	"@GO_ERR2",
		/*36*/	"@GO_ERR1",         /*36*/	"@GO_ERR2",         /*37*/	"@GO_ERR1",         /*37*/	"@GO_ERR2",         /*38*/	"@GO_ERR1",         /*38*/	"@GO_ERR2",         /*39*/	"@GO_ERR1",         /*39*/	"@GO_ERR2",
		/*40*/	"@GO_ERR1",         /*40*/	"@GO_ERR2",         /*41*/	"@GO_ERR1",         /*41*/	"@GO_ERR2",         /*42*/	"@GO_ERR1",         /*42*/	"@GO_ERR2",         /*43*/	"@GO_ERR1",         /*43*/	"@GO_ERR2",
		/*44*/	"@GO_ERR1",         /*44*/	"@GO_ERR2",         /*45*/	"@GO_ERR1",         /*45*/	"@GO_ERR2",         /*46*/	"@GO_ERR1",         /*46*/	"@GO_ERR2",         /*47*/	"@GO_ERR1",         /*47*/	"@GO_ERR2",
		/*48*/	"@GO_ERR1",         /*48*/	"@GO_ERR2",         /*49*/	"@GO_ERR1",         /*49*/	"@GO_ERR2",
    };
	/// <summary>
	/// Four rows of four values: wait, active time, alpha-table selector (0 uses sf32Alpha1, any
	/// other value sf32Alpha2) and King type. Waits and times are doubled when read.
	/// </summary>
	private int[] su16data = new int[]{
		/*0 */	90,    20,     0,    0,    /*1 */	120,  20,     0,    0,    /*2 */	5,    5,      1,    0,    /*3 */	120,  20,     0,    2
    };


	/// <summary>
	/// 21 steps, enough for a doubled time of up to 40 (index 20).
	/// </summary>
	private float[] sf32Alpha1 = new float[]{
		0.0f,  0.05f, 0.1f,  0.15f, 0.2f,  0.25f, 0.3f,  0.35f, 0.4f,  0.45f, 0.5f,  0.55f, 0.6f,  0.65f, 0.7f,  0.75f, 0.8f,  0.85f, 0.9f,  0.95f, 1.0f
    };
	/// <summary>
	/// Used when column 2 is non-zero; row 2's doubled time of 10 reads indices 5 down to 0.
	/// </summary>
	private float[] sf32Alpha2 = new float[]{ 	
		0.0f,  0.2f,  0.4f,  0.6f,  0.8f,  1.0f,  0.0f		
	};
}
