/*
 * Runs a result sequence of queued stages, then returns to the main menu. Start fades the shared
 * overlay in from black and picks the most-collected category. It then fills a queue of stage
 * objects that implement IUpdater. Update drives the current stage each frame and moves on when
 * that stage reports it is done. After the last stage, or when Start is pressed, it fades out and
 * loads the main menu scene. The stages share this behaviour's serialized images, animators and
 * data window through their gameBreak reference. A before-star panel and a crash animation play
 * ahead of the star detail stage only when the gameplay layer returns an overwritten personal-best
 * score.
 */
using DefineEnum;
using MyGame;
using PMod;
using PMod.Gameplay;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameBreak : MonoBehaviour
{
    [SerializeField]
    private Animator _animator_kingCrash;
    [SerializeField]
    private Animator _animator_flashStar;
    [SerializeField]
    private Animator _animator_starDust;
    [SerializeField]
    private Animator _animator_bg;
    [SerializeField]
    private RectTransform _rect_kingCrachParticle;
    [SerializeField]
    private GameObject objDataWindow3;
    [SerializeField]
    private Text _text_starName;
    [SerializeField]
    private Text _text_starSize;
    [SerializeField]
    private Fade2D _fade2D;
    [SerializeField]
    private Image _image_star;
    [SerializeField]
    private Image _image_back;
    [SerializeField]
    private Image _image_defaultStar;
    [SerializeField]
    private Image _image_skip;
    [SerializeField]
    private Sprite _sprite_bigStar;
    [SerializeField]
    private Sprite _sprite_bigMoon;
    [SerializeField]
    private Sprite _sprite_bigMoon800;
    [SerializeField]
    private Sprite _sprite_eternal;
    [SerializeField]
    private Image[] _image_starDustArray;

    private GlobalWork _gWork;
    private InputController _input;
    /// <summary>
    /// While true, Update returns early, so no stage advances and the Start button cannot skip.
    /// MessageProcess clears it when its message ends.
    /// </summary>
    private bool _canProcessMessage;
    /// <summary>
    /// False until Start has finished the fade-in and built _list. StartNextScene sets it false
    /// again so Update stops driving stages and reading input.
    /// </summary>
    private bool _canUpdate;
    private MsgSys _sMsgSys;
    /// <summary>
    /// Stays null when no category was collected, and SetStarName then skips the name lookup.
    /// </summary>
    private string rankingTopCategoryId;
    /// <summary>
    /// Position of _iUpdater in _list. It only grows.
    /// </summary>
    private int index;
    private IUpdater _iUpdater;

    /// <summary>
    /// Read once when the class is first initialized and shared by every instance and nested stage.
    /// </summary>
    private static PModGameplay gameplay= PModGameplay.Instance;

    /// <summary>
    /// Static, so its value carries over between scenes. True hides the back image at start and
    /// skips gYm_GameClearUpdate.
    /// </summary>
    public static bool isStarDust = true;

    /// <summary>
    /// Runs as a coroutine. Update returns early until the last line sets _canUpdate, so no stage
    /// runs during the fade-in.
    /// </summary>
    IEnumerator Start()
    {
        this._gWork = GlobalWork.Instance;
        this._input = InputController.Instance;
        this._sMsgSys = this._gWork.objMessage.GetComponent<MsgSys>();
        this._animator_bg.Play("result_bg_gameBreak");
        this._canUpdate = false;
        this._image_skip.gameObject.SetActive(false);
        this.objDataWindow3.SetActive(false);
        // Forces the shared overlay to opaque black, so the fade-in starts from full cover
        // regardless of how the previous scene left it.
        var fadeOutImage = GlobalManager.Instance.objFade.GetComponent<Image>();
        fadeOutImage.color = Color.black;
        fadeOutImage.canvasRenderer.SetAlpha(1f);
        GlobalManager.Instance.objFade.SetActive(true);
        var fadeAlpha = fadeOutImage.canvasRenderer.GetAlpha();
        var sortedCategoryList = new List<KeyValuePair<int, int>>(this._gWork.dicCollectedCategory);
        // Highest collected count comes first; List.Sort is unstable, so ties have no fixed order.
        // Example: {3:5, 7:9} puts key 7 first and gives "OT_CTG_007".
        sortedCategoryList.Sort((KeyValuePair<int, int> a, KeyValuePair<int, int> b) => b.Value - a.Value);
        if (sortedCategoryList.Count > 0)
        {
            rankingTopCategoryId = $"OT_CTG_{sortedCategoryList[0].Key.ToString("000")}";
        }
        if (isStarDust)
        {
            this._image_back.gameObject.SetActive(false);
        }
        while (fadeAlpha > 0f)
        {
            // Alpha drops by 1.5 per second, so the overlay clears in about 0.67 seconds. The
            // clamp keeps the last step from going negative.
            fadeAlpha -= Time.deltaTime * (2.5f - 1f);
            if (fadeAlpha < 0f)
            {
                fadeAlpha = 0f;
            }
            fadeOutImage.canvasRenderer.SetAlpha(fadeAlpha);
            yield return null;
        }
        this._canProcessMessage = false;
        // A non-null overwritten score queues three stages. Otherwise only the star detail stage
        // is queued.
        if (gameplay.OverwrittenPBScore() != null)
        {
            DiaplayBeforeStar diaplayBeforeStarUpdater = new DiaplayBeforeStar();
            diaplayBeforeStarUpdater.gameBreak = this;
            // SetupBefore reads the mission data now, during Start, before any stage updates.
            diaplayBeforeStarUpdater.SetupBefore();
            this._list.Add(diaplayBeforeStarUpdater);
            KingCrashUpdater kingCrashUpdater = new KingCrashUpdater();
            kingCrashUpdater.gameBreak = this;
            this._list.Add(kingCrashUpdater);
            GlobalManager.Instance.UpdateStarDustCount();
            StarDetailUpdater starDetailUpdater = new StarDetailUpdater();
            starDetailUpdater.gameBreak = this;
            // SetStarName runs during Start on both paths, so otStrID is set before the first
            // frame of stage updates.
            starDetailUpdater.SetStarName();
            this._list.Add(starDetailUpdater);
        }
        else
        {
            StarDetailUpdater starDetailUpdater = new StarDetailUpdater();
            starDetailUpdater.gameBreak = this;
            starDetailUpdater.SetStarName();
            this._list.Add(starDetailUpdater);
        }

        // Both branches add at least one stage, so index 0 exists here.
        this._iUpdater = this._list[0];
        if (!this._canProcessMessage)
        {
            this._image_skip.gameObject.SetActive(true);
        }
        if (!isStarDust)
        {
            GlobalManager.Instance.gYm_GameClearUpdate(true);
        }
        this._canUpdate = true;
    }
    void Update()
    {
        // Nothing runs before Start has finished or while a message is in progress.
        var isCantUpdate = !this._canUpdate || this._canProcessMessage;
        if(isCantUpdate)
        {
            return;
        }

        this._iUpdater.UpdateInner();

        // A finished stage is replaced in this frame, but the new stage's UpdateInner first runs
        // on the next frame.
        if(this._iUpdater.CanUpdating() == false)
        {
            ++this.index;
            // StartNextScene clears _canUpdate before its first yield, so later frames return
            // early and the scene change is not started twice.
            if(this.index >= this._list.Count)
            {
                StartCoroutine(this.StartNextScene());
                return;
            }

            this._iUpdater = this._list[this.index];
        }

        // Pad 0's Start button skips the rest of the sequence from any stage.
        if(this._input.Pad(0).IsDown(InputStatus.KeyMap.Start))
        {
            StartCoroutine(this.StartNextScene());
            return;
        }
        
    }
    /// <summary>
    /// Fades the overlay from clear to black at 1 per second, about one second in all, then loads
    /// the main menu scene.
    /// </summary>
    IEnumerator StartNextScene()
    {
        this._canUpdate = false;
        var fadeOutImage = GlobalManager.Instance.objFade.GetComponent<Image>();
        fadeOutImage.color = Color.black;
        fadeOutImage.canvasRenderer.SetAlpha(0f);
        GlobalManager.Instance.objFade.SetActive(true);
        var fadeAlpha = fadeOutImage.canvasRenderer.GetAlpha();
        while (fadeAlpha < 1f)
        {
            fadeAlpha += Time.deltaTime * 1f;
            if (fadeAlpha > 1f)
            {
                fadeAlpha = 1f;
            }
            fadeOutImage.canvasRenderer.SetAlpha(fadeAlpha);
            yield return null;
        }
        SceneManager.LoadScene("UI_MainMenu");
    }
    
    /// <summary>
    /// Covers the screen with the message system's black fade and requests the message. It polls
    /// every frame until the job check stops returning Define.TRUE. Then it clears the fade, forces
    /// the message closed, shows the back and skip images, and clears _canProcessMessage so Update
    /// resumes.
    /// </summary>
    IEnumerator MessageProcess()
    {
        this._sMsgSys.objFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
        this._sMsgSys.gYm_MessageRequest("@COM_HOSHIKUZU");
        while (this._sMsgSys.gYm_MessageCheckJob() == Define.TRUE)
        {
            yield return null;
        }
        this._sMsgSys.objFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        this._sMsgSys.gYm_MessageForceEnd();
        this._image_back.gameObject.SetActive(true);
        this._image_skip.gameObject.SetActive(true);
        this._canProcessMessage = false;
    }

    /// <summary>
    /// Stages in play order. Update walks it by index.
    /// </summary>
    private List<IUpdater> _list = new List<IUpdater>();
    /// <summary>
    /// First stage on the personal-best path. It fades the data window in with the run name and
    /// overwritten score, and finishes once the window is fully opaque.
    /// </summary>
    class DiaplayBeforeStar : IUpdater
    {
        public GameBreak gameBreak;

        private CanvasGroup _cGroup;
        private int _beforeStarID;
        private int _beforeClearSize;
        private GI_CLEVEL _beforeLevel;

        public void SetupBefore()
        {
            // Indexes siMission by the current mission's enum value and keeps that mission's first
            // catch-ranking entry and clear size.
            SI_MISSION siMission = this.gameBreak._gWork.siMission[(int)this.gameBreak._gWork.playMission];
            this._beforeStarID = siMission.u32CatchRanking[0];
            this._beforeClearSize = siMission.u32ClearSize;
            this._beforeLevel = GI_CLEVEL.GI_CLEVEL_C;

        }
        /// <summary>
        /// Called from the first UpdateInner, so _cGroup is assigned before UpdateInner reads its
        /// alpha.
        /// </summary>
        private void Setup()
        {
            this.gameBreak.objDataWindow3.SetActive(true);
            this._cGroup = this.gameBreak.objDataWindow3.GetComponent<CanvasGroup>();
            this._cGroup.alpha = 0f;
            
            // MTM swaps in the big moon sprite at a fixed 600 by 600. Other missions keep their
            // sprite and take a size computed for level B.
            if (this.gameBreak._gWork.playMission == GAMEINFO_MIS.MTM)
            {
                this.gameBreak._image_defaultStar.sprite = this.gameBreak._sprite_bigMoon;
                this.gameBreak._image_star.sprite = this.gameBreak._sprite_bigMoon;
                this.gameBreak._image_defaultStar.rectTransform.sizeDelta = new Vector3(600f, 600f);
                this.gameBreak._image_star.rectTransform.sizeDelta = new Vector3(600f, 600f);
            }
            else if (this.gameBreak._gWork.playMission == GAMEINFO_MIS.NORTH_STAR)
            {
                var size = ResultController.GetHokkyokuStarSize(GI_CLEVEL.GI_CLEVEL_B);
                this.gameBreak._image_defaultStar.rectTransform.sizeDelta = size;
                this.gameBreak._image_star.rectTransform.sizeDelta = size;
            }
            else
            {
                var size = ResultController.GetNormalStarSize(GI_CLEVEL.GI_CLEVEL_B, this.gameBreak._gWork);
                this.gameBreak._image_defaultStar.rectTransform.sizeDelta = size;
                this.gameBreak._image_star.rectTransform.sizeDelta = size;
            }
            // At 0.6 alpha per second, the fade-in from 0 takes about 1.7 seconds. UpdateInner
            // ends this stage when it reaches 1.
            this.gameBreak.StartCoroutine(this.gameBreak.DrawStarDetail(0.6f));
            this.gameBreak.objDataWindow3.SetActive(true);
            this.gameBreak._text_starName.text = PModStrings.GetLocalRunIDName(gameplay.ActiveRunID());
            // The ?. operator yields null rather than throwing if no overwritten score is
            // returned.
            this.gameBreak._text_starSize.text = gameplay.OverwrittenPBScore()?.ToString();
            this._canSetup = false;
        }

        public void UpdateInner()
        {
            if(this._canSetup)
            {
                this.Setup();
            }

            // The fade runs in its own coroutine; this only watches its progress.
            if(this._cGroup.alpha >= 1f)
            {
                this._canUpdating = false;
            }
        }

        public bool CanUpdating()
        {
            return this._canUpdating;
        }

        private bool _canSetup = true;
        private bool _canUpdating = true;
    }
    /// <summary>
    /// Plays the crash animation. At 35% through, it plays a sound, switches to the result BGM,
    /// hides the data window and shows the particles. It finishes at the end of the clip.
    /// </summary>
    class KingCrashUpdater : IUpdater
    {
        public GameBreak gameBreak;
        
        private bool playedSE;
        private bool canStopAlpha;

        /// <summary>
        /// Calling this keeps the data window's alpha untouched at the crash point.
        /// </summary>
        public void SetupNotAlphaChange()
        {
            this.canStopAlpha = true;
        }
        private void Setup()
        {
            this.gameBreak._animator_kingCrash.gameObject.SetActive(true);
            this._canSetup = false;
        }

        public void UpdateInner()
        {
            if(this._canSetup)
            {
                this.Setup();
            }

            // normalizedTime goes from 0 to 1 over one pass of the layer-0 state and keeps rising
            // past 1 on a looping clip. The >= 1 test therefore ends the stage after the first
            // pass.
            AnimatorStateInfo stateInfo = this.gameBreak._animator_kingCrash.GetCurrentAnimatorStateInfo(0);
            // playedSE makes this block run once rather than on every frame after 0.35.
            if (stateInfo.normalizedTime > 0.35f && !this.playedSE)
            {
                this.playedSE = true;
                SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 22);
                GlobalManager.Instance.gYm_SoundBgmReq(BGM_M.BGM_M_RESULT);
                if (!this.canStopAlpha)
                {
                    // The fade-in coroutine has already stopped, because the previous stage ends
                    // only when alpha reaches 1. This zero therefore stays in place.
                    this.gameBreak.objDataWindow3.GetComponent<CanvasGroup>().alpha = 0f;
                }
                this.gameBreak._rect_kingCrachParticle.gameObject.SetActive(true);
            }
            if (stateInfo.normalizedTime >= 1f)
            {
                this._canUpdating = false;
            }
        }

        public bool CanUpdating()
        {
            return this._canUpdating;
        }

        private bool _canSetup = true;
        private bool _canUpdating = true;
    }
    /// <summary>
    /// Fades a white overlay in, scatters dust images and hides the main star. It then fades the
    /// overlay back out with a localized label in the data window, and finishes 3 seconds later.
    /// </summary>
    class StarDustUpdater : IUpdater
    {
        public GameBreak gameBreak;
        private bool _secondFaded;
        private Coroutine _coroutine;
        private void Setup()
        {
            var curColor = Color.white;
            curColor.a = 0f;
            this.gameBreak._fade2D.startColor = curColor;
            this.gameBreak._fade2D.endColor = Color.white;
            this.gameBreak._fade2D.speed = 2.2f;
            this.gameBreak._fade2D.Reset();
            this.gameBreak._fade2D.gameObject.SetActive(true);

            // Dust images per mission: MAS1-2 give 4, MAS3-5 give 6, MAS6-9 give 8, MTM gives 10,
            // and all others 6.
            int starCount = 6;
            switch (this.gameBreak._gWork.playMission)
            {
                case GAMEINFO_MIS.MAS1:
                case GAMEINFO_MIS.MAS2:
                    starCount = 4;
                    break;
                case GAMEINFO_MIS.MAS3:
                case GAMEINFO_MIS.MAS4:
                case GAMEINFO_MIS.MAS5:
                    starCount = 6;
                    break;
                case GAMEINFO_MIS.MAS6:
                case GAMEINFO_MIS.MAS7:
                case GAMEINFO_MIS.MAS8:
                case GAMEINFO_MIS.MAS9:
                    starCount = 8;
                    break;
                case GAMEINFO_MIS.MTM:
                    starCount = 10;
                    break;
                default:
                    starCount = 6;
                    break;
            }

            // Everything is hidden first, so the inactive check below starts from an empty set.
            foreach (Image image in this.gameBreak._image_starDustArray)
            {
                image.gameObject.SetActive(false);
            }
            for (int i = 0; i < starCount; ++i)
            {
                // Up to 100 random picks look for an image not yet shown. If all of them hit shown
                // images, that star is dropped, and no more than the array length can appear. The
                // array must be non-empty because an element is read from it. Each chosen image is
                // nudged by up to 100 units in x and y from its current spot.
                for (int j = 0; j < 100; ++j)
                {
                    int index = UnityEngine.Random.Range(0, this.gameBreak._image_starDustArray.Length);
                    Image targetImage = this.gameBreak._image_starDustArray[index];
                    if (!targetImage.gameObject.activeSelf)
                    {
                        targetImage.gameObject.SetActive(true);
                        Vector3 targetPos = targetImage.rectTransform.localPosition;
                        targetPos.x += UnityEngine.Random.Range(-100f, 100f);
                        targetPos.y += UnityEngine.Random.Range(-100f, 100f);
                        targetImage.rectTransform.localPosition = targetPos;
                        break;
                    }
                }
            }
            this.gameBreak._animator_starDust.gameObject.SetActive(true);
            this.gameBreak._image_star.gameObject.SetActive(false);
            this._canSetup = false;
        }

        public void UpdateInner()
        {
            if(this._canSetup)
            { 
                this.Setup();
            }
            // Fade2D runs twice. Its first end turns it around to fade white back out and fills
            // the data window with a label and no size. Its second end starts the 3-second wait
            // that finishes the stage.
            if(this.gameBreak._fade2D.IsEnd())
            {
                if(this.gameBreak._fade2D.IsEnd() && !this._secondFaded)
                {
                    this.gameBreak._fade2D.startColor = Color.white;
                    var curColor = Color.white;
                    curColor.a= 0f;
                    this.gameBreak._fade2D.endColor = curColor;
                    this.gameBreak._fade2D.Reset();
                    this._secondFaded = true;
                    this.gameBreak.objDataWindow3.SetActive(true);
                    this.gameBreak.objDataWindow3.GetComponent<CanvasGroup>().alpha = 1f;
                    this.gameBreak._text_starName.text = this.gameBreak._gWork.localKingText.GetLocaliseText("UI_SYS_122",(int)this.gameBreak._gWork.language);
                    this.gameBreak._text_starSize.text = string.Empty;
                }
                else
                {
                    // The null check starts the wait once instead of on every frame the fade stays
                    // ended.
                    if(this._coroutine == null)
                    {
                        this._coroutine = this.gameBreak.StartCoroutine(this.gameBreak.StartWait(() =>
                        {
                            this._canUpdating = false;
                        }));
                    }
                }
            }
        }
        public bool CanUpdating()
        {
            return this._canUpdating;
        }

        private bool _canSetup = true;
        private bool _canUpdating = true;
    }
    /// <summary>
    /// Last stage on both paths. It plays the flash animation, fills in the run name and current
    /// score halfway through, and finishes 3 seconds after the clip ends.
    /// </summary>
    class StarDetailUpdater : IUpdater
    {
        public GameBreak gameBreak;
        private Animator _animator;
        private Coroutine _coroutine;
        private IUpdater _nextUpdater;
        private string _starName;
        private void Setup()
        {
            this._animator = this.gameBreak._animator_flashStar;
            // Half speed makes the clip take twice its length in real time, so the midpoint text
            // and the end also come later.
            this._animator.speed = 0.5f; 
            this._animator.gameObject.SetActive(true);

            // MTM uses the 800 moon sprite at 725 by 725 and NORTH_STAR uses the big star at 340
            // by 340. Others keep their sprite at the size computed for level D.
            if (this.gameBreak._gWork.playMission == GAMEINFO_MIS.MTM)
            {
                this.gameBreak._image_defaultStar.sprite = this.gameBreak._sprite_bigMoon800;
                this.gameBreak._image_star.sprite = this.gameBreak._sprite_bigMoon800;
                this.gameBreak._image_defaultStar.rectTransform.sizeDelta = new Vector3(725f, 725f);
                this.gameBreak._image_star.rectTransform.sizeDelta = new Vector3(725f, 725f);
            }
            else if (this.gameBreak._gWork.playMission == GAMEINFO_MIS.NORTH_STAR)
            {
                this.gameBreak._image_defaultStar.sprite = this.gameBreak._sprite_bigStar;
                this.gameBreak._image_star.sprite = this.gameBreak._sprite_bigStar;
                this.gameBreak._image_defaultStar.rectTransform.sizeDelta = new Vector2(340f, 340f);
                this.gameBreak._image_star.rectTransform.sizeDelta = new Vector2(340f, 340f);
            }
            else
            {
                var size = ResultController.GetNormalStarSize(GI_CLEVEL.GI_CLEVEL_D, this.gameBreak._gWork);
                this.gameBreak._image_defaultStar.rectTransform.sizeDelta = size;
                this.gameBreak._image_star.rectTransform.sizeDelta = size;
            }
            SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 20);
            this._canSetup = false;
        }

        public void SetStarName()
        {
            // i starts at 2 and is passed by ref so GetFallingStarName can change it. With no
            // collected category the call is skipped, and otStrID ends up as 2.
            int i = 2;
            if(this.gameBreak.rankingTopCategoryId != null)
            {
               this._starName = ResultController.GetFallingStarName(ref i,this.gameBreak._gWork, this.gameBreak.rankingTopCategoryId);
            }
            this.gameBreak._gWork.otStrID = i;

        }
        bool _canSetupText = true;
        private void SetupText()
        {
            this.gameBreak.objDataWindow3.SetActive(true);
            this.gameBreak.objDataWindow3.GetComponent<CanvasGroup>().alpha = 1f;
            this.gameBreak._text_starName.text = PModStrings.GetLocalRunIDName(gameplay.ActiveRunID());
            this.gameBreak._text_starSize.text = gameplay.CurrentRunState().score.ToString();
            this._canSetupText = false; 
        }

        public void UpdateInner()
        {
            if(this._canSetup)
            {
                this.Setup();
            }

            AnimatorStateInfo stateInfo = this._animator.GetCurrentAnimatorStateInfo(0);
            // _canSetupText stops the text from being rewritten on every frame after the midpoint.
            if (stateInfo.normalizedTime > 0.5f && this._canSetupText)
            {
                this.SetupText();
            }
            // The null check on _coroutine starts the 3-second wait once, not on every frame the
            // clip stays past its end.
            if (stateInfo.normalizedTime >= 1f && this._coroutine == null)
            {
                this._coroutine = this.gameBreak.StartCoroutine(this.gameBreak.StartWait(() =>
                {
                    this._canUpdating = false;
                }));
            }
        }

        public bool CanUpdating()
        {
            return this._canUpdating;
        }

        private bool _canSetup = true;
        private bool _canUpdating = true;
    }
    /// <summary>
    /// Changes the window's alpha by speed per second. A positive speed raises it until it reaches
    /// 1, and a negative one lowers it until it reaches 0.
    /// </summary>
    IEnumerator DrawStarDetail(float speed)
        {
            CanvasGroup cGroup = this.objDataWindow3.GetComponent<CanvasGroup>();
            Func<bool> pNextFunc = () =>  { return cGroup.alpha < 1f; };
            if (speed < 0f)
            {
                pNextFunc = () => { return cGroup.alpha > 0f; };
            }

            while (pNextFunc())
            {
                cGroup.alpha += speed * Time.deltaTime;
                yield return null;
            }
        }

    /// <summary>
    /// Waits 3 seconds of scaled time and then runs the callback. The stages pass a lambda that
    /// clears their done flag.
    /// </summary>
    IEnumerator StartWait(Action func)
    {
        yield return new WaitForSeconds(3f);
        func();
    }

    /// <summary>
    /// Stage contract: while a stage is current, Update calls UpdateInner once per frame and then
    /// checks CanUpdating. A false result moves the sequence to the next stage.
    /// </summary>
    interface IUpdater
    {
        void UpdateInner();
        bool CanUpdating();
    }
    
}
