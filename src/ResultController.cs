/*
 * Runs the result screen after a mission as a queue of small steps that implement IUpdater. Setup
 * fills _list according to whether the mission is a constellation, the mission's clear count, the
 * fallen-star state and the static choseToCreateAStarDust, and it keeps a movie step and an ending
 * step aside. The owner calls UpdateStar once per frame: it runs each queued step until that
 * step's CanUpdating turns false, then the movie, then the ending scene load, and finally a fade
 * to black, after which it returns false. The steps reach the controller's serialized UI, the
 * shared Fade2D overlay and GlobalWork through their 'result' field, so Start must have filled
 * _gWork before Setup runs. The star or star-dust choice runs separately through UpdateDialogStar
 * before Setup, because Setup reads that choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MyGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Awake calls SetActive or sets properties on many of the serialized references below, so each one
/// it touches must be assigned in the scene or Awake throws before any result step can run.
/// </summary>
public class ResultController : MonoBehaviour
{
	[SerializeField]
	public Image imgKatamari;

	[SerializeField]
	public GameObject objResultCanvas;

	[SerializeField]
	public CanvasGroup[] groupAlpha;

	[SerializeField]
	public GameObject objKingBase;

	[SerializeField]
	public GameObject objKingBody;

	[SerializeField]
	public GameObject objKingFace;

	[SerializeField]
	public GameObject objKingEye;

	[SerializeField]
	public GameObject objKingMouth;

	[SerializeField]
	public GameObject[] objKingFacePattern;

	[SerializeField]
	public GameObject objDataWindow1;

	[SerializeField]
	public GameObject objDataWindow2;

	[SerializeField]
	public GameObject objDataWindow3;

	[SerializeField]
	public GameObject objSizeText;

	[SerializeField]
	public GameObject objTimeTarget;

	[SerializeField]
	public GameObject objGetMonoNum;

	[SerializeField]
	public GameObject objSizeText2;

	[SerializeField]
	public GameObject objTimeTarget2;

	[SerializeField]
	public GameObject objGetMonoNum2;

	[SerializeField]
	public GameObject objOhter2;

	[SerializeField]
	public GameObject obj1stIcon;

	[SerializeField]
	public GameObject[] objCategoryRank;

	[SerializeField]
	public GameObject[] objCategoryName;

	[SerializeField]
	public Text text_DataWindowLabel1;

	[SerializeField]
	public Text text_DataWindowLabel2;

	[SerializeField]
	public Text text_DataWindowLabel3;

	[SerializeField]
	public Text text_DataWindowLabel4;

	[SerializeField]
	public Text text_DataWindowContent4;

	[SerializeField]
	public GameObject go_monoCollection;

	[SerializeField]
	public GameObject go_lineOfSight;

	[SerializeField]
	public Camera _camera_3DModel;

	[SerializeField]
	public GameObject go_oldStarWindow;

	[SerializeField]
	public GameObject go_oldConstellationWindow;

	[SerializeField]
	private GameObject _go_prince;

	[SerializeField]
	public CanvasGroup[] cg_categoryRanking;

	[SerializeField]
	public Image image_present;

	/// <summary>
	/// Kept hidden until MoviePlayerUpdater.Setup finds a movie for the mission and activates it
	/// just before playback.
	/// </summary>
	[SerializeField]
	private RawImage _rImage_movie;

	/// <summary>
	/// Start begins its Init coroutine. MoviePlayerUpdater uses PlayMove, PlayingMovie and IsEnd,
	/// and UpdateStar uses IsSkiped to decide whether to play the one-second sound before leaving
	/// the movie phase.
	/// </summary>
	[SerializeField]
	private UIMoviePlayer _uiMoviePlayer;

	/// <summary>
	/// Its parent object is the template that CopyPresentTexture clones under another canvas. The
	/// template itself stays hidden, and its RectTransform only supplies the clone's position and
	/// scale.
	/// </summary>
	public Animator _animator_present;

	/// <summary>
	/// Plays its "present" state once, when StartPresentAnimation is first called.
	/// </summary>
	public Animator _animator_ouji;

	/// <summary>
	/// CopyPresentTexture indexes this by mission, with indices up to 16, so it needs at least 17
	/// entries for the listed missions.
	/// </summary>
	[SerializeField]
	private Sprite[] _sp_present;

	/// <summary>
	/// Indexed 0 to 3 together with _sp_presentPattern2, one pair for each of four collected-prop
	/// checks in CopyPresentTexture.
	/// </summary>
	[SerializeField]
	private Sprite[] _sp_presentPattern1;

	[SerializeField]
	private Sprite[] _sp_presentPattern2;

	[SerializeField]
	public Texture2D _texture_hokkyoku;

	public Texture2D _texture_kani;

	public Texture2D _texture_hakutyou;

	public Texture2D _texture_kanmuri;

	public Texture2D _texture_uo;

	public Texture2D _texture_otome;

	public Texture2D _texture_futago;

	public Texture2D[] _textureArray_ooguma;

	public Texture2D[] _textureArray_usi;

	/// <summary>
	/// All new-record icons are hidden in Awake. Of them, only image_newRecordRyuusei is turned on
	/// here, by MeteorOverWriteUpdater.
	/// </summary>
	[SerializeField]
	public Image image_newRecordIconKatamariSizeBig;


	[SerializeField]
	public Image image_newRecordIconKatamariSizeSmall;

	[SerializeField]
	public Image image_newRecordIconClearTimeBig;

	[SerializeField]
	public Image image_newRecordIconClearTimeSmall;

	[SerializeField]
	public Image image_newRecordRyuusei;

	/// <summary>
	/// DialogStarUpdater shows this panel in its Setup and hides it again only once a choice has
	/// been made and confirmed.
	/// </summary>
	[SerializeField]
	private GameObject _objDialogStar;

	/// <summary>
	/// ChangeScale moves this parent onto the world position of imgKatamari, so the animated copy
	/// starts exactly where the source image was.
	/// </summary>
	[SerializeField]
	private GameObject _go_parentKatamariAnimator;

	[SerializeField]
	private GameObject _go_guideDialog;

	/// <summary>
	/// Takes over from imgKatamari. ChangeScale copies its sprite or texture, size and scale, then
	/// enables the Animator that the katamari steps poll for completion.
	/// </summary>
	[SerializeField]
	private Image _image_katamariDest;

	/// <summary>
	/// Shows the star from the previous record in DiaplayBeforeStar. Later steps hide it when they
	/// take over the centre of the screen.
	/// </summary>
	[SerializeField]
	private Image _image_star;

	/// <summary>
	/// Also acts as a switch: UpdateStar honours the Start button only while this image is active,
	/// and the steps activate it once they reach a point that may be skipped.
	/// </summary>
	[SerializeField]
	private Image _image_skip;

	/// <summary>
	/// Shows the newly made star, sized by StarDetailUpdater from the current clear level.
	/// </summary>
	[SerializeField]
	private Image _image_defaultStar;

	[SerializeField]
	private Image _image_defaultShine;

	[SerializeField]
	private Image _image_shine;

	[SerializeField]
	private Sprite _sprite_bigStar;

	[SerializeField]
	private Sprite _sprite_bigMoon;

	[SerializeField]
	private Sprite _sprite_bigMoon800;

	[SerializeField]
	private Sprite _sprite_eternal;

	/// <summary>
	/// Disabled in Awake. The ChangeScale callback in KatamariUpUpdater or KatamariOutDoorsUpdater
	/// enables it at speed 0.28, and those steps end only once its state has also reached
	/// normalized time 1.
	/// </summary>
	[SerializeField]
	private Animator _animator_kingRankingOuji;

	[SerializeField]
	private Animator _animator_flashStar;

	/// <summary>
	/// Its normalized time drives KingCrashUpdater and KingCrashAndKatamari: effects fire at 0.35
	/// or 0.55, and the step ends at 1.
	/// </summary>
	[SerializeField]
	private Animator _animator_kingCrash;

	/// <summary>
	/// MeteorUpdater ends when this animator reaches normalized time 1, and MeteorOverWriteUpdater
	/// ends when it reaches 0.8.
	/// </summary>
	[SerializeField]
	private Animator _animator_meteor;

	[SerializeField]
	private Animator _animator_starDust;

	[SerializeField]
	private Animator _animator_meteorOverWrite;

	[SerializeField]
	private Text _text_starName;

	[SerializeField]
	private Text _text_starSize;

	/// <summary>
	/// Its UIControllerTextLocalizer is given the key from GetMeteorButton while a meteor step is
	/// running.
	/// </summary>
	[SerializeField]
	private Text _text_buttonInfo;

	[SerializeField]
	private Text _text_dialogStarYes;

	[SerializeField]
	private Text _text_dialogStarNo;

	/// <summary>
	/// Colour of the option that is not selected in the star dialog. DialogStarUpdater works out
	/// the selection by comparing text colours with this value and with Color.white, so it must
	/// differ from white.
	/// </summary>
	[SerializeField]
	private Color _color_disable;

	/// <summary>
	/// Full-screen overlay shared by every step. Each user sets startColor and endColor, then calls
	/// Reset, and the steps poll IsEnd to sequence themselves. Awake leaves it opaque black so the
	/// screen stays covered until StartFade.
	/// </summary>
	[SerializeField]
	private Fade2D _fade2D;

	[SerializeField]
	private RectTransform _rect_kingCrachParticle;

	[SerializeField]
	private RectTransform _rect_particleMeteor;

	/// <summary>
	/// ConstellationUpdater and BeforeConstellationUpdater both read entries 0 to 7, one per
	/// constellation mission, so eight entries are needed.
	/// </summary>
	[SerializeField]
	private GameObject[] _obj_seiza;

	[SerializeField]
	public RawImage rImage_mono;

    /// <summary>
    /// Step currently being run by UpdateStar. It is always one of the entries in _list.
    /// </summary>
    private IUpdater _iUpdater;

	/// <summary>
	/// Set by Setup only when a movie is due. It is kept out of _list and runs after the queue has
	/// finished or been skipped.
	/// </summary>
	private MoviePlayerUpdater moviePlayerUpdater;

    /// <summary>
    /// When not null, UpdateStar reaches it after the movie and never gets past it, because its
    /// CanUpdating returns true on every call.
    /// </summary>
    private GoToEndingUpdater goToEndingUpdater;

	/// <summary>
	/// Cleared while the katamari or present animations run and set again when the present has
	/// settled. Outside code reads it through PlayingKingAnimation.
	/// </summary>
	private bool _playingKingAnimation = true;

	private GlobalManager _gManager;

	private GlobalWork _gWork;

	private InputController _input;

	/// <summary>
	/// Static, so the value outlives this instance. Awake resets it to false, DialogStarUpdater
	/// sets it from the player's choice, and Setup and MoviePlayerUpdater read it to pick steps and
	/// movies.
	/// </summary>
	[HideInInspector]
	public static bool choseToCreateAStarDust;

	/// <summary>
	/// A single instance per controller, so the dialog runs once. Awake fills its back-reference
	/// before anything else can use it.
	/// </summary>
	private DialogStarUpdater _dialogStarUpdater = new DialogStarUpdater();

    /// <summary>
    /// Read inside Setup by SetStarName and by the meteor SetupBefore calls, so it has to be
    /// assigned before Setup. An empty value falls back to category 2 in GetFallingStarName.
    /// </summary>
    public string rankingTopCategoryId = string.Empty;

    /// <summary>
    /// Kept as a field, not only in _list, so that SetupBeforeMovie can hide the constellation copy
    /// it instantiates.
    /// </summary>
    private BeforeConstellationUpdater _beforeConstellationUpdater;

	/// <summary>
	/// Pool of dust images. StarDustUpdater hides all of them, then activates a mission-dependent
	/// number of them picked at random.
	/// </summary>
	[SerializeField]
	private Image[] _image_starDustArray;

	[SerializeField]
	private Sprite _sprite_starShine;

	[SerializeField]
	private Sprite _sprite_starDoNotShine;

	/// <summary>
	/// UpdateConstellation picks one of these arrays for the mission and lights the first entries
	/// in array order, according to the rating.
	/// </summary>
	[SerializeField]
	private SpriteRenderer[] _spriteR_kani;

	[SerializeField]
	private SpriteRenderer[] _spriteR_hakutyou;

	[SerializeField]
	private SpriteRenderer[] _spriteR_kanmuri;

	[SerializeField]
	private SpriteRenderer[] _spriteR_uo;

	[SerializeField]
	private SpriteRenderer[] _spriteR_ooguma;

	[SerializeField]
	private SpriteRenderer[] _spriteR_otomeza;

	[SerializeField]
	private SpriteRenderer[] _spriteR_ousi;

	[SerializeField]
	private SpriteRenderer[] _spriteR_futago;

	/// <summary>
	/// The meteor steps switch on the KeyImageCheck and whiten the RawImage for MAS5, MAS7, MAS9 or
	/// MTM.
	/// </summary>
	[SerializeField]
	private KeyImageCheck _kic_mission5;

	[SerializeField]
	private KeyImageCheck _kic_mission7;

	[SerializeField]
	private KeyImageCheck _kic_mission9;

	[SerializeField]
	private KeyImageCheck _kic_mission10;

	[SerializeField]
	private RawImage _kic_mission5_kb;

	[SerializeField]
	private RawImage _kic_mission7_kb;

	[SerializeField]
	private RawImage _kic_mission9_kb;

	[SerializeField]
	private RawImage _kic_mission10_kb;

	[SerializeField]
	private GameObject _obj_meteor_guide;

	/// <summary>
	/// Queue of steps built by Setup and run in order. It is cleared at the start of each Setup.
	/// </summary>
	private List<IUpdater> _list = new List<IUpdater>();

	/// <summary>
	/// True while UpdateStar is still working through _list. It turns false when the last step
	/// finishes or when Start skips the queue.
	/// </summary>
	private bool _canFirstProcess = true;

	/// <summary>
	/// The dialog reads its ClickIndex and resets it to -1 after handling it, so each click is
	/// handled only once.
	/// </summary>
	private VSButtonClick btnClick;

	/// <summary>
	/// Shown only for the MAS8 movie, with subtitle ID "109". MoviePlayerUpdater hides it for every
	/// other movie and again when playback ends.
	/// </summary>
	[SerializeField]
	public UISubtitle uiSubtitle;

	public Text _text_subTitle;

	/// <summary>
	/// Set by ShowDialog. EndDialog reports the dialog as finished only after this has been set.
	/// </summary>
	private bool _canShowDialog;

	/// <summary>
	/// Handle for the DisplayOldStarWindow coroutine. Its null check in UpdateDialogStar makes sure
	/// the window coroutine starts only once.
	/// </summary>
	private Coroutine _coroutine;

	/// <summary>
	/// Position in _list of the step being run. It is only ever increased, so steps are never
	/// repeated.
	/// </summary>
	private int index;

	/// <summary>
	/// Makes sure SetupBeforeMovie runs only once, on the first frame of the movie phase.
	/// </summary>
	private bool _stopedEffect;

	/// <summary>
	/// Set once PlayedSE has started after a skipped movie. It stops UpdateStar from starting that
	/// sound twice.
	/// </summary>
	private bool _startedMovieSE;

	/// <summary>
	/// Becomes true one second after PlayedSE starts. Until then UpdateStar keeps returning true so
	/// the sound can finish.
	/// </summary>
	private bool _isEndMovieSE;

	/// <summary>
	/// Clone made by CopyPresentTexture. StartDisablePresent destroys it.
	/// </summary>
	private GameObject go_present;

	/// <summary>
	/// Guard that lets StartPresentAnimation start the present sequence only once per controller.
	/// </summary>
	private bool calledPresent;

	/// <summary>
	/// Set false when CopyPresentTexture starts and true when the present has reached its place.
	/// IsEndPresentProcess and StartDisablePresent wait on it.
	/// </summary>
	private bool isEndPresent;

	/// <summary>
	/// Puts the scene into its starting state before the result begins. The overlay is opaque black
	/// at both ends so nothing shows until StartFade, every optional widget is hidden, the static
	/// choice is reset, and the prince model gets a fixed pose.
	/// </summary>
	private void Awake()
	{
		btnClick = GetComponent<VSButtonClick>();
		// The dialog step needs its back-reference before UpdateDialogStar can first be called.
		_dialogStarUpdater.result = this;
		_objDialogStar.SetActive(false);
		_animator_flashStar.gameObject.SetActive(false);
		_image_katamariDest.gameObject.SetActive(false);
		_animator_kingRankingOuji.enabled = false;
		_fade2D.startColor = new Color(Color.black.r, Color.black.g, Color.black.b, 1f);
		_fade2D.endColor = new Color(Color.black.r, Color.black.g, Color.black.b, 1f);
		// Reset restarts the fade from startColor. With equal start and end colours the screen
		// simply stays black.
		_fade2D.Reset();
		_fade2D.gameObject.SetActive(true);
		_image_skip.gameObject.SetActive(false);
		_text_buttonInfo.gameObject.SetActive(false);
		_obj_meteor_guide.gameObject.SetActive(false);
		_go_prince.transform.localPosition = new Vector3(448.3f, -300f, -140f);
		_go_prince.transform.localRotation = Quaternion.Euler(0f, -24.14f, 0f);
		_go_prince.transform.localScale = new Vector3(100f, 100f, 100f);
		go_oldStarWindow.SetActive(false);
		go_oldConstellationWindow.SetActive(false);
		_rImage_movie.gameObject.SetActive(false);
		_animator_present.gameObject.SetActive(false);
		image_present.gameObject.SetActive(false);
		_go_guideDialog.SetActive(false);
		// Reset here because the static field would otherwise keep the choice made on an earlier
		// result screen.
		choseToCreateAStarDust = false;
		image_newRecordIconClearTimeBig.gameObject.SetActive(false);
		image_newRecordIconClearTimeSmall.gameObject.SetActive(false);
		image_newRecordIconKatamariSizeBig.gameObject.SetActive(false);
		image_newRecordIconKatamariSizeSmall.gameObject.SetActive(false);
		image_newRecordRyuusei.gameObject.SetActive(false);
		rImage_mono.gameObject.SetActive(false);
		_image_defaultShine.gameObject.SetActive(false);
		_image_shine.gameObject.SetActive(false);
	}

	/// <summary>
	/// Starts the reveal: the overlay fades from opaque black to transparent.
	/// </summary>
	public void StartFade()
	{
		_fade2D.startColor = new Color(Color.black.r, Color.black.g, Color.black.b, 1f);
		_fade2D.endColor = new Color(Color.black.r, Color.black.g, Color.black.b, 0f);
		_fade2D.Reset();
	}

    /// <summary>
    /// Clears the result visuals before a movie or the final fade. It stops BGM and SE at once,
    /// hides every star, meteor, constellation and text element, and hides the constellation copy
    /// if BeforeConstellationUpdater made one.
    /// </summary>
    private void SetupBeforeMovie()
    {
        SingletonMonoBehaviour<SoundController>.Instance.Stop(SoundController.eChannel.BGM, 0f, false);
		SingletonMonoBehaviour<SoundController>.Instance.Stop(SoundController.eChannel.SE, 0f, false);
		GameObject[] seizaArray = _obj_seiza;
		foreach (GameObject seiza in seizaArray)
		{
			seiza.SetActive(false);
		}
		_animator_kingRankingOuji.gameObject.SetActive(false);
		_animator_flashStar.gameObject.SetActive(false);
		_animator_kingCrash.gameObject.SetActive(false);
		_animator_meteor.gameObject.SetActive(false);
		_animator_starDust.gameObject.SetActive(false);
		_animator_meteorOverWrite.gameObject.SetActive(false);
		_image_katamariDest.gameObject.SetActive(false);
		_image_star.gameObject.SetActive(false);
		_image_skip.gameObject.SetActive(false);
		_image_defaultShine.gameObject.SetActive(false);
		_image_shine.gameObject.SetActive(false);
		_text_starName.gameObject.SetActive(false);
		_text_starSize.gameObject.SetActive(false);
		_text_buttonInfo.gameObject.SetActive(false);
		_obj_meteor_guide.gameObject.SetActive(false);
		_rect_kingCrachParticle.gameObject.SetActive(false);
		// The field is null unless the repeat-clear constellation path created the step, and its
		// _go stays null until that step's Setup runs; HideConstellation checks for that.
		if (_beforeConstellationUpdater != null)
		{
			_beforeConstellationUpdater.HideConstellation();
		}
	}

	/// <summary>
	/// Builds the step queue. Non-constellation missions get a katamari animation, then either the
	/// star-dust sequence, a first-clear star or a repeat-clear sequence (old star, king crash, new
	/// star), and possibly a meteor step. Constellation missions follow the same pattern with
	/// constellation steps instead. The movie and ending steps are stored separately. _gWork must
	/// already be set by Start, and the dialog's choice must already be final.
	/// </summary>
	public void Setup()
	{
		_list.Clear();
		// All-clear triggers the ending only once: the save switch is set here, so later results
		// skip this branch.
		if (GlobalManager.IsAllClear(_gWork) && _gWork.siGame.u8SwAllClear == 0)
		{
			_gWork.siGame.u8SwAllClear = 1;
			goToEndingUpdater = new GoToEndingUpdater(this);
		}
		bool isConstellation = IsConstellationMission();


		if (!isConstellation)
		{
			if (choseToCreateAStarDust)
			{
				KatamariUpUpdater katamariUpUpdater = new KatamariUpUpdater();
				katamariUpUpdater.result = this;
				_list.Add(katamariUpUpdater);
				KingCrashAndKatamari kingCrashAndKatamari = new KingCrashAndKatamari();
				kingCrashAndKatamari.result = this;
				_list.Add(kingCrashAndKatamari);
				StarDustUpdater starDustUpdater = new StarDustUpdater();
				starDustUpdater.result = this;
				_list.Add(starDustUpdater);
			}
			if (!choseToCreateAStarDust && _gWork.siMission[(int)_gWork.playMission].u16ClearCount == 1)
			{
				KatamariUpUpdater katamariUpUpdater2 = new KatamariUpUpdater();
				katamariUpUpdater2.result = this;
				_list.Add(katamariUpUpdater2);
				StarDetailUpdater starDetailUpdater = new StarDetailUpdater();
				starDetailUpdater.result = this;
				starDetailUpdater.SetStarName();
				_list.Add(starDetailUpdater);
			}
			if (!choseToCreateAStarDust && _gWork.siMission[(int)_gWork.playMission].u16ClearCount > 1)
			{
				KatamariOutDoorsUpdater katamariOutDoorsUpdater = new KatamariOutDoorsUpdater();
				katamariOutDoorsUpdater.result = this;
				_list.Add(katamariOutDoorsUpdater);
				DiaplayBeforeStar diaplayBeforeStar = new DiaplayBeforeStar();
				diaplayBeforeStar.result = this;
				diaplayBeforeStar.SetupBefore();
				_list.Add(diaplayBeforeStar);
				KingCrashUpdater kingCrashUpdater = new KingCrashUpdater();
				kingCrashUpdater.result = this;
				_list.Add(kingCrashUpdater);
				StarDetailUpdater starDetailUpdater2 = new StarDetailUpdater();
				starDetailUpdater2.result = this;
				starDetailUpdater2.SetStarName();
				_list.Add(starDetailUpdater2);
			}
			// A meteor appears only when a fallen star happened in this run, outside tutorial mode
			// B, and outside the north star and eternal missions.
			if (_gWork.u8SwFallenStar != 0 && _gWork.u8GameMode != DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL_B && _gWork.playMission != DefineEnum.GAMEINFO_MIS.NORTH_STAR && _gWork.playMission != DefineEnum.GAMEINFO_MIS.ETERNAL1 && _gWork.playMission != DefineEnum.GAMEINFO_MIS.ETERNAL2 && _gWork.playMission != DefineEnum.GAMEINFO_MIS.ETERNAL3)
			{
				// Both times are integer-divided by 30 before being compared. Example: a stored
				// 119 and a current 95 both give 3, so no overwrite step is added. A stored 150
				// and a current 95 give 5 against 3, so the overwrite step is added.
				int fallenStarSeconds = _gWork.siMission[(int)_gWork.playMission].u32FallenStarTime / 30;
				int arriveSeconds = _gWork.u32CurrentArriveTime / 30;
				// A stored time of 0 means no earlier fallen-star time, so the plain meteor step
				// is used. Otherwise the overwrite step is used only when the old time, in whole
				// blocks, is strictly greater than the new one.
				if (_gWork.siMission[(int)_gWork.playMission].u32FallenStarTime == 0)
				{
					MeteorUpdater meteorUpdater = new MeteorUpdater();
					meteorUpdater.result = this;
					// SetupBefore picks the falling-star name and writes its ID into GlobalWork
					// straight away, before the step runs.
					meteorUpdater.SetupBefore();
					_list.Add(meteorUpdater);
				}
				else if (fallenStarSeconds > arriveSeconds)
				{
					MeteorOverWriteUpdater meteorOverWriteUpdater = new MeteorOverWriteUpdater();
					meteorOverWriteUpdater.result = this;
					meteorOverWriteUpdater.SetupBefore();
					_list.Add(meteorOverWriteUpdater);
				}
			}
			// && binds tighter than ||. So a movie plays on the first clear of any mission except
			// MAS1, and also on MTM whenever mission slot 10 has been cleared more than once.
			if (_gWork.siMission[(int)_gWork.playMission].u16ClearCount == 1 && _gWork.playMission != DefineEnum.GAMEINFO_MIS.MAS1 || (_gWork.playMission == DefineEnum.GAMEINFO_MIS.MTM && _gWork.siMission[10].u16ClearCount > 1))
			{
				MoviePlayerUpdater moviePlayerUpdater = new MoviePlayerUpdater();
				moviePlayerUpdater.result = this;
				moviePlayerUpdater.SetupBefore();
				this.moviePlayerUpdater = moviePlayerUpdater;
			}
			if (_gWork.playMission == DefineEnum.GAMEINFO_MIS.MTM && _gWork.siMission[(int)_gWork.playMission].u16ClearCount == 1)
			{
				goToEndingUpdater = new GoToEndingUpdater(this);
			}
			// Needs at least one step in _list; indexing an empty list throws.
			_iUpdater = _list[0];
		}
		else
		{
			if (choseToCreateAStarDust)
			{
				KatamariUpUpdater katamariUpUpdater3 = new KatamariUpUpdater();
				katamariUpUpdater3.result = this;
				_list.Add(katamariUpUpdater3);
				KingCrashAndKatamari kingCrashAndKatamari2 = new KingCrashAndKatamari();
				kingCrashAndKatamari2.result = this;
				_list.Add(kingCrashAndKatamari2);
				StarDustUpdater starDustUpdater2 = new StarDustUpdater();
				starDustUpdater2.result = this;
				_list.Add(starDustUpdater2);
			}
			if (!choseToCreateAStarDust && _gWork.siMission[(int)_gWork.playMission].u16ClearCount == 1)
			{
				KatamariUpUpdater katamariUpUpdater4 = new KatamariUpUpdater();
				katamariUpUpdater4.result = this;
				_list.Add(katamariUpUpdater4);
				ConstellationUpdater constellationUpdater = new ConstellationUpdater();
				constellationUpdater.result = this;
				_list.Add(constellationUpdater);
				// This check repeats the enclosing condition, so every first constellation clear
				// without star dust prepares a movie.
				if (_gWork.siMission[(int)_gWork.playMission].u16ClearCount == 1)
				{
					MoviePlayerUpdater moviePlayerUpdater = new MoviePlayerUpdater();
					moviePlayerUpdater.result = this;
					moviePlayerUpdater.SetupBefore();
					this.moviePlayerUpdater = moviePlayerUpdater;
				}
			}
			if (!choseToCreateAStarDust && _gWork.siMission[(int)_gWork.playMission].u16ClearCount >= 2)
			{
				KatamariOutDoorsUpdater katamariOutDoorsUpdater2 = new KatamariOutDoorsUpdater();
				katamariOutDoorsUpdater2.result = this;
				_list.Add(katamariOutDoorsUpdater2);
				// The step is stored in a field as well as in the queue, so SetupBeforeMovie can
				// hide its constellation copy.
				_beforeConstellationUpdater = new BeforeConstellationUpdater();
				_beforeConstellationUpdater.result = this;
				// Captures the previous count, rating and, for URSA and TAURUS, the previous
				// result name and size before this run's figures take over.
				_beforeConstellationUpdater.SetUpBefore();
				_list.Add(_beforeConstellationUpdater);
				KingCrashUpdater kingCrashUpdater2 = new KingCrashUpdater();
				kingCrashUpdater2.result = this;
				// Passing the step to KingCrashUpdater selects its constellation timing, 0.55
				// instead of 0.35, and lets it hide the copied constellation.
				kingCrashUpdater2.Set(_beforeConstellationUpdater);
				_list.Add(kingCrashUpdater2);
				ConstellationUpdater constellationUpdater2 = new ConstellationUpdater();
				constellationUpdater2.result = this;
				_list.Add(constellationUpdater2);
			}
			_iUpdater = _list[0];
		}
	}

	/// <summary>
	/// Returns a square star size for a clear level in the given mission, looked up in fixed
	/// tables. Unlisted missions and unlisted levels keep the 30 default. ETERNAL1 shares the MAS4
	/// table and ETERNAL2 the MAS8 table. Example: MAS3 at level C gives (75, 75).
	/// </summary>
	public static Vector2 GetNormalStarSize(DefineEnum.GI_CLEVEL level, GlobalWork gWork)
	{
		DefineEnum.GAMEINFO_MIS playMission = gWork.playMission;
		float size = 30f;
		if (playMission == DefineEnum.GAMEINFO_MIS.MAS1)
		{
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_A)
			{
				size = 30f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
			{
				size = 35f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
			{
				size = 40f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
			{
				size = 45f;
			}
		}
		if (playMission == DefineEnum.GAMEINFO_MIS.MAS2)
		{
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_A)
			{
				size = 40f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
			{
				size = 45f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
			{
				size = 50f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
			{
				size = 55f;
			}
		}
		if (playMission == DefineEnum.GAMEINFO_MIS.MAS3)
		{
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_A)
			{
				size = 45f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
			{
				size = 50f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
			{
				size = 75f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
			{
				size = 100f;
			}
		}
		if (playMission == DefineEnum.GAMEINFO_MIS.MAS4 || playMission == DefineEnum.GAMEINFO_MIS.ETERNAL1)
		{
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_A)
			{
				size = 75f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
			{
				size = 100f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
			{
				size = 150f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
			{
				size = 200f;
			}
		}
		if (playMission == DefineEnum.GAMEINFO_MIS.MAS5)
		{
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_A)
			{
				size = 150f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
			{
				size = 200f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
			{
				size = 250f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
			{
				size = 300f;
			}
		}
		if (playMission == DefineEnum.GAMEINFO_MIS.MAS6)
		{
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_A)
			{
				size = 250f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
			{
				size = 300f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
			{
				size = 350f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
			{
				size = 400f;
			}
		}
		if (playMission == DefineEnum.GAMEINFO_MIS.MAS7)
		{
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_A)
			{
				size = 350f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
			{
				size = 400f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
			{
				size = 450f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
			{
				size = 500f;
			}
		}
		if (playMission == DefineEnum.GAMEINFO_MIS.MAS8 || playMission == DefineEnum.GAMEINFO_MIS.ETERNAL2)
		{
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_A)
			{
				size = 450f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
			{
				size = 500f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
			{
				size = 550f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
			{
				size = 600f;
			}
		}
		if (playMission == DefineEnum.GAMEINFO_MIS.MAS9)
		{
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_A)
			{
				size = 550f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
			{
				size = 600f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
			{
				size = 650f;
			}
			if (level == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
			{
				size = 700f;
			}
		}
		// Width and height are both set from the single size, so the star stays square.
		Vector2 result = new Vector2(size, size);
		return result;
	}

	/// <summary>
	/// Star size for the north star mission at levels A to C. Any other level returns Vector2.one,
	/// so callers handle level D on their own.
	/// </summary>
	public static Vector2 GetHokkyokuStarSize(DefineEnum.GI_CLEVEL level)
	{
		Vector2 result = Vector2.one;
		switch (level)
		{
		case DefineEnum.GI_CLEVEL.GI_CLEVEL_A:
			result = new Vector2(280f, 280f);
			break;
		case DefineEnum.GI_CLEVEL.GI_CLEVEL_B:
			result = new Vector2(330f, 330f);
			break;
		case DefineEnum.GI_CLEVEL.GI_CLEVEL_C:
			result = new Vector2(380f, 380f);
			break;
		}
		return result;
	}

	/// <summary>
	/// Lights the constellation's star sprites according to a rating: the explicit levelRating when
	/// one is given, otherwise the saved rating of the mission. It requires a mission covered by
	/// the first switch, because renderers stays null otherwise.
	/// </summary>
	private void UpdateConstellation(DefineEnum.GAMEINFO_MIS missionNo, DefineEnum.GI_CLEVEL? levelRating = null)
	{
		SpriteRenderer[] renderers = null;
		switch (missionNo)
		{
		case DefineEnum.GAMEINFO_MIS.CANCER:
			renderers = _spriteR_kani;
			break;
		case DefineEnum.GAMEINFO_MIS.CYGNUS:
			renderers = _spriteR_hakutyou;
			break;
		case DefineEnum.GAMEINFO_MIS.CORONA:
			renderers = _spriteR_kanmuri;
			break;
		case DefineEnum.GAMEINFO_MIS.PISCES:
			renderers = _spriteR_uo;
			break;
		case DefineEnum.GAMEINFO_MIS.VIRGO:
			renderers = _spriteR_otomeza;
			break;
		case DefineEnum.GAMEINFO_MIS.URSA:
			renderers = _spriteR_ooguma;
			break;
		case DefineEnum.GAMEINFO_MIS.GEMINI:
			renderers = _spriteR_futago;
			break;
		case DefineEnum.GAMEINFO_MIS.TAURUS:
			renderers = _spriteR_ousi;
			break;
		}
		int shineCount = 0;
		// URSA and TAURUS use ratings 2 to 6 in fifths, the others use ratings 2 to 5 in quarters.
		// Ratings outside those ranges light nothing. Example: 10 renderers at rating 3 give 4 lit
		// stars for URSA, and 5 for CANCER.
		if (missionNo == DefineEnum.GAMEINFO_MIS.URSA || missionNo == DefineEnum.GAMEINFO_MIS.TAURUS)
		{
			switch (levelRating.HasValue ? ((int)levelRating.Value) : _gWork.siMission[(int)missionNo].u8Rating)
			{
			case 2:
				// The float product is truncated, so 7 renderers at 0.2 light (int)1.4 = 1 star.
				shineCount = (int)((float)renderers.Length * 0.2f);
				break;
			case 3:
				shineCount = (int)((float)renderers.Length * 0.4f);
				break;
			case 4:
				shineCount = (int)((float)renderers.Length * 0.6f);
				break;
			case 5:
				shineCount = (int)((float)renderers.Length * 0.8f);
				break;
			case 6:
				shineCount = (int)((float)renderers.Length * 1f);
				break;
			}
		}
		else
		{
			switch (levelRating.HasValue ? ((int)levelRating.Value) : _gWork.siMission[(int)missionNo].u8Rating)
			{
			case 2:
				shineCount = (int)((float)renderers.Length * 0.25f);
				break;
			case 3:
				shineCount = (int)((float)renderers.Length * 0.5f);
				break;
			case 4:
				shineCount = (int)((float)renderers.Length * 0.75f);
				break;
			case 5:
				shineCount = (int)((float)renderers.Length * 1f);
				break;
			}
		}
		// Every star is reset to the unlit sprite first, so a lower rating also dims stars lit by
		// an earlier call.
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].sprite = _sprite_starDoNotShine;
		}
		// Stars are lit in array order, so the inspector order of each array decides which stars
		// shine. The length check keeps the loop inside the array.
		for (int j = 0; j < shineCount && j < renderers.Length; j++)
		{
			renderers[j].sprite = _sprite_starShine;
		}
	}

	/// <summary>
	/// Gets the global singletons that Setup and every step rely on, makes the message system's
	/// fade image transparent, and starts the movie player's initialisation ahead of any playback.
	/// </summary>
	private void Start()
	{
		_gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		_input = SingletonMonoBehaviour<InputController>.Instance;
		_gManager = SingletonMonoBehaviour<GlobalManager>.Instance;
		_gManager.sMsgSys.objFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		StartCoroutine(_uiMoviePlayer.Init());
	}

	/// <summary>
	/// Hands the katamari from imgKatamari over to _image_katamariDest. The animated image is
	/// hidden with its Animator off, its look, size, scale and parent position are copied across a
	/// frame boundary, and then the source is hidden, the copy is shown and animated, and func
	/// runs.
	/// </summary>
	private IEnumerator ChangeScale(Action func)
	{
		_image_katamariDest.GetComponent<Animator>().enabled = false;
		_image_katamariDest.gameObject.SetActive(false);
		yield return null;
		// The source is shown either by a sprite or by a material texture. Whichever is present is
		// copied, so the animated image matches the source.
		if (imgKatamari.sprite != null)
		{
			_image_katamariDest.sprite = imgKatamari.sprite;
		}
		else
		{
			_image_katamariDest.material.mainTexture = imgKatamari.material.mainTexture;
		}
		_image_katamariDest.rectTransform.sizeDelta = imgKatamari.rectTransform.sizeDelta;
		_image_katamariDest.rectTransform.localScale = imgKatamari.rectTransform.localScale;
		_go_parentKatamariAnimator.transform.position = imgKatamari.transform.position;
		// One more frame passes before the swap, so the copied transform values are applied before
		// the image becomes visible.
		yield return null;
		imgKatamari.gameObject.SetActive(false);
		_image_katamariDest.gameObject.SetActive(true);
		_image_katamariDest.GetComponent<Animator>().enabled = true;
		if (func != null)
		{
			func();
		}
	}

    /// <summary>
    /// Fills the window that shows the previous record, then fades it in. URSA and TAURUS are
    /// tested first and use bear or cow data, other constellations show their rate and catch count,
    /// the north star shows its size out of 10 m, and the remaining missions use the star window
    /// with name, size, time and object count.
    /// </summary>
    private IEnumerator DisplayOldStarWindow()
	{
		SI_MISSION mission = _gWork.siMission[(int)_gWork.playMission];
		// Splits the stored clear size into unit parts; the "m" and "cm" keys are read below for
		// the north star.
		Dictionary<string, int> sizeUnit = StringHelper.GetDiplayKatariSizeUnit(mission.u32ClearSize);
		GameObject window;
		// URSA and TAURUS are checked before IsConstellationMission, so they take their own branch
		// even if that method would also accept them.
		if (_gWork.playMission == DefineEnum.GAMEINFO_MIS.URSA)
		{
			window = go_oldConstellationWindow;
			SelectManager.BearData bearData = SelectManager.GetBearData(mission.u8Name_A);
			go_oldConstellationWindow.transform.Find("Text_size").GetComponent<Text>().fontSize = 38;
			go_oldConstellationWindow.transform.Find("Text_size").GetComponent<Text>().text = _gWork.localKingText.GetLocaliseText(bearData.resultName, (int)_gWork.language);
			go_oldConstellationWindow.transform.Find("Text_line").GetComponent<Text>().text = _gManager.GetDisplayTime(mission.u32ClearTime);
			go_oldConstellationWindow.transform.Find("Text_objects").GetComponent<Text>().text = StringHelper.ConvertSizeToStringResult(sizeUnit, "30");
		}
		else if (_gWork.playMission == DefineEnum.GAMEINFO_MIS.TAURUS)
		{
			window = go_oldConstellationWindow;
			SelectManager.CowData cowData = SelectManager.GetCowData(mission.u8Name_A);
			go_oldConstellationWindow.transform.Find("Text_size").GetComponent<Text>().fontSize = 38;
			go_oldConstellationWindow.transform.Find("Text_size").GetComponent<Text>().text = _gWork.localKingText.GetLocaliseText(cowData.resultName, (int)_gWork.language);
			go_oldConstellationWindow.transform.Find("Text_line").GetComponent<Text>().text = _gManager.GetDisplayTime(mission.u32ClearTime);
			go_oldConstellationWindow.transform.Find("Text_objects").GetComponent<Text>().text = StringHelper.ConvertSizeToStringResult(sizeUnit, "30");
		}
		else if (IsConstellationMission())
		{
			window = go_oldConstellationWindow;
			go_oldConstellationWindow.transform.Find("Text_size").GetComponent<Text>().text = SelectManager.GetConstellationRate(_gWork.playMission, _gWork, mission.u16CatchCount_B, false);
			go_oldConstellationWindow.transform.Find("Text_line").GetComponent<Text>().text = mission.u32ClearCatchCount + _gWork.localKingText.GetLocaliseText("UI_SYS_056", (int)_gWork.language);
			go_oldConstellationWindow.transform.Find("Text_objects").GetComponent<Text>().text = StringHelper.ConvertSizeToStringResult(sizeUnit, "30");
		}
		else if (_gWork.playMission == DefineEnum.GAMEINFO_MIS.NORTH_STAR)
		{
			window = go_oldConstellationWindow;
			go_oldConstellationWindow.transform.Find("Text_size").GetComponent<Text>().text = string.Empty;
			// Exactly 10 m and 0 cm is written without a cm part; any other size shows both parts
			// before "/10m".
			if (sizeUnit["m"] == 10 && sizeUnit["cm"] == 0)
			{
				go_oldConstellationWindow.transform.Find("Text_line").GetComponent<Text>().text = sizeUnit["m"] + "<size=\"35\">m</size><size=\"35\">/10m</size>";
			}
			else
			{
				go_oldConstellationWindow.transform.Find("Text_line").GetComponent<Text>().text = sizeUnit["m"] + "<size=\"35\">m</size>" + sizeUnit["cm"] + "<size=\"35\">cm/10m</size>";
			}
			go_oldConstellationWindow.transform.Find("Text_objects").GetComponent<Text>().text = string.Empty;
		}
		else
		{
			window = go_oldStarWindow;
			Text nameText = go_oldStarWindow.transform.Find("Text_name").GetComponent<Text>();
			nameText.text = _gWork.localKingText.GetLocaliseText("OT_STR_" + mission.u32CatchRanking[0].ToString("000"), (int)_gWork.language);
			if (_gWork.language == DefineEnum.LANGUAGE.JAPANESE)
			{
				// The suffix is appended to the name set just above.
				nameText.text += "星";
			}
			// For MTM the whole name is replaced, including any suffix added above.
			if (_gWork.playMission == DefineEnum.GAMEINFO_MIS.MTM)
			{
				nameText.text = _gWork.localKingText.GetLocaliseText("UI_SYS_124", (int)_gWork.language);
			}
			else if (_gWork.playMission == DefineEnum.GAMEINFO_MIS.NORTH_STAR)
			{
				nameText.text = _gWork.localKingText.GetLocaliseText("OT_CNS_009", (int)_gWork.language);
			}
			go_oldStarWindow.transform.Find("Text_size").GetComponent<Text>().text = StringHelper.ConvertSizeToStringResult(sizeUnit, "30");
			go_oldStarWindow.transform.Find("Text_line").GetComponent<Text>().text = _gManager.GetDisplayTime(mission.u32ClearTime);
			go_oldStarWindow.transform.Find("Text_objects").GetComponent<Text>().text = mission.u32ClearCatchCount + _gWork.localKingText.GetLocaliseText("UI_SYS_056", (int)_gWork.language);
		}
		// The chosen window needs a CanvasGroup. Alpha rises by 5 per second, so the fade-in takes
		// about 0.2 s.
		CanvasGroup canvasGroup = window.GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0f;
		window.SetActive(true);
		while (canvasGroup.alpha < 1f)
		{
			canvasGroup.alpha += 5f * Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// Whether ShowDialog has been called, that is, whether the star dialog has been requested.
	/// </summary>
	public bool CanShowDialog()
	{
		return _canShowDialog;
	}

	public void ShowDialog()
	{
		_canShowDialog = true;
	}

	/// <summary>
	/// True once the dialog has been requested and its step has confirmed a choice.
	/// </summary>
	public bool EndDialog()
	{
		return !_dialogStarUpdater.CanUpdating() && _canShowDialog;
	}

	/// <summary>
	/// Called each frame while the dialog is open. The first call starts the previous-record
	/// window, and every call advances the dialog step.
	/// </summary>
	public void UpdateDialogStar()
	{
		if (_coroutine == null)
		{
			_coroutine = StartCoroutine(DisplayOldStarWindow());
		}
		_dialogStarUpdater.UpdateInner();
	}

	/// <summary>
	/// Per-frame driver that returns true while the result screen is still busy. It runs the queued
	/// steps in order, then the movie, then the ending step, and finally starts the fade-out and
	/// returns false. An empty queue returns false at once without fading.
	/// </summary>
	public bool UpdateStar()
	{
		if (_list.Count == 0)
		{
			return false;
		}
		if (_canFirstProcess)
		{
			_iUpdater.UpdateInner();
			// A finished step hands over to the next one, which first runs on the following frame.
			// Running off the end leaves the queue phase, and the movie phase starts on the next
			// call.
			if (!_iUpdater.CanUpdating())
			{
				index++;
                if (index >= _list.Count)
                {
                    _canFirstProcess = false;
                    return true;
                }

                _iUpdater = _list[index];
			}
			// Start skips all the remaining queued steps, but only while the skip image is shown.
			if (_image_skip.gameObject.activeSelf && _input.Pad(0).IsDown(InputStatus.KeyMap.Start))
			{
				_canFirstProcess = false;
			}
			return true;
		}
		if (moviePlayerUpdater != null)
		{
			// The first movie-phase frame clears the step visuals and sound before playback,
			// whether the queue finished or was skipped.
			if (!_stopedEffect)
			{
				_stopedEffect = true;
				SetupBeforeMovie();
			}
			moviePlayerUpdater.UpdateInner();
			if (moviePlayerUpdater.CanUpdating())
			{
				return true;
			}
			// When the movie was skipped, the sound is started once and the screen is held for its
			// one second before moving on.
			if (_uiMoviePlayer.IsSkiped() && !_startedMovieSE)
			{
				StartCoroutine(PlayedSE());
				return true;
			}
			if (_startedMovieSE && !_isEndMovieSE)
			{
				return true;
			}
		}
		// The ending step keeps this method returning true; its UpdateInner loads the ending
		// scene.
		if (goToEndingUpdater != null)
		{
			goToEndingUpdater.UpdateInner();
			if (goToEndingUpdater.CanUpdating())
			{
				return true;
			}
		}
		// Each call that reaches this line starts another fade-out coroutine, so the caller should
		// stop calling once false is returned.
		StartCoroutine(StartFadeOut());
		return false;
	}

	/// <summary>
	/// Plays the common sound used after a skipped movie and marks the end one second later, which
	/// releases UpdateStar.
	/// </summary>
	private IEnumerator PlayedSE()
	{
		_startedMovieSE = true;
		SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1);
		yield return new WaitForSeconds(1f);
		_isEndMovieSE = true;
	}

	/// <summary>
	/// Fades to black for the exit. The overlay is turned off for a frame, the visuals are cleared,
	/// and then the overlay fades from transparent to opaque black at speed 0.01.
	/// </summary>
	private IEnumerator StartFadeOut()
	{
		_fade2D.gameObject.SetActive(false);
		yield return null;
		SetupBeforeMovie();
		_fade2D.startColor = new Color(Color.black.r, Color.black.g, Color.black.b, 0f);
		_fade2D.endColor = new Color(Color.black.r, Color.black.g, Color.black.b, 1f);
		_fade2D.speed = 0.01f;
		_fade2D.Reset();
		_fade2D.gameObject.SetActive(true);
	}

	public bool PlayingKingAnimation()
	{
		return _playingKingAnimation;
	}

	/// <summary>
	/// Runs func after the given number of seconds, 2 by default. The steps use this to hold the
	/// last frame before they report completion.
	/// </summary>
	private IEnumerator StartWait(Action func, float time = 2f)
	{
		yield return new WaitForSeconds(time);
		func();
	}

	/// <summary>
	/// Fades objDataWindow3 at speed alpha units per second. A positive speed fades in until alpha
	/// reaches 1 and a negative speed fades out until it reaches 0, so 0.6 takes about 1.7 s to
	/// reach full.
	/// </summary>
	private IEnumerator DrawStarDetail(float speed)
	{
		CanvasGroup cGroup = objDataWindow3.GetComponent<CanvasGroup>();
		Func<bool> isFading = () => cGroup.alpha < 1f;
		if (speed < 0f)
		{
			isFading = () => cGroup.alpha > 0f;
		}
		while (isFading())
		{
			cGroup.alpha += speed * Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// A mission counts as a constellation when its integer value is one of these eight fixed
	/// values.
	/// </summary>
	private bool IsConstellationMission()
	{
		int[] array = new int[8] { 11, 12, 14, 15, 16, 17, 18, 19 };
		return Array.IndexOf(array, (int)_gWork.playMission) != -1;
	}

	/// <summary>
	/// Button shown in the meteor prompt for each mission. Missions not listed get A.
	/// </summary>
	private InputStatus.KeyMap GetMeteorButton()
	{
		switch (_gWork.playMission)
		{
		case DefineEnum.GAMEINFO_MIS.MAS1:
			return InputStatus.KeyMap.L1;
		case DefineEnum.GAMEINFO_MIS.MAS2:
			return InputStatus.KeyMap.R1;
		case DefineEnum.GAMEINFO_MIS.MAS3:
			return InputStatus.KeyMap.L2;
		case DefineEnum.GAMEINFO_MIS.MAS4:
			return InputStatus.KeyMap.R2;
		case DefineEnum.GAMEINFO_MIS.MAS5:
			return InputStatus.KeyMap.Up;
		case DefineEnum.GAMEINFO_MIS.MAS6:
			return InputStatus.KeyMap.Y;
		case DefineEnum.GAMEINFO_MIS.MAS7:
			return InputStatus.KeyMap.Left;
		case DefineEnum.GAMEINFO_MIS.MAS8:
			return InputStatus.KeyMap.X;
		case DefineEnum.GAMEINFO_MIS.MAS9:
			return InputStatus.KeyMap.Down;
		case DefineEnum.GAMEINFO_MIS.MTM:
			return InputStatus.KeyMap.Right;
		default:
			return InputStatus.KeyMap.A;
		}
	}

	/// <summary>
	/// Picks a random star name for the ranking category and writes the chosen ID into r_id. The
	/// ENDING mission returns an empty string and leaves r_id unchanged.
	/// </summary>
	public static string GetFallingStarName(ref int r_id, GlobalWork gWork, string rankingTopCategoryId)
	{
		if (gWork.playMission == DefineEnum.GAMEINFO_MIS.ENDING)
		{
			return "";
		}
		string categoryText = "2";

        if (rankingTopCategoryId != string.Empty)
		{
			// Takes the last three characters, so "…012" parses as 12. Shorter strings make
			// Substring throw, and non-digit text makes int.Parse throw.
			categoryText = rankingTopCategoryId.Substring(rankingTopCategoryId.Length - 1 - 2);
		}
		int category = int.Parse(categoryText);
		int minId = 0;
		int maxId = 0;
		// Each category maps to a contiguous inclusive ID range; together the ranges cover 2 to
		// 453 without gaps or overlaps. A category outside 2 to 81 leaves both bounds at 0, so the
		// ID is 0.
		switch (category)
		{
		case 2:
			minId = 2;
			maxId = 11;
			break;
		case 3:
			minId = 12;
			maxId = 21;
			break;
		case 4:
			minId = 22;
			maxId = 31;
			break;
		case 5:
			minId = 32;
			maxId = 41;
			break;
		case 6:
			minId = 42;
			maxId = 51;
			break;
		case 7:
			minId = 52;
			maxId = 56;
			break;
		case 8:
			minId = 57;
			maxId = 66;
			break;
		case 9:
			minId = 67;
			maxId = 73;
			break;
		case 10:
			minId = 74;
			maxId = 77;
			break;
		case 11:
			minId = 78;
			maxId = 85;
			break;
		case 12:
			minId = 86;
			maxId = 92;
			break;
		case 13:
			minId = 93;
			maxId = 99;
			break;
		case 14:
			minId = 100;
			maxId = 106;
			break;
		case 15:
			minId = 107;
			maxId = 111;
			break;
		case 16:
			minId = 112;
			maxId = 116;
			break;
		case 17:
			minId = 117;
			maxId = 122;
			break;
		case 18:
			minId = 123;
			maxId = 129;
			break;
		case 19:
			minId = 130;
			maxId = 133;
			break;
		case 20:
			minId = 134;
			maxId = 137;
			break;
		case 21:
			minId = 138;
			maxId = 144;
			break;
		case 22:
			minId = 145;
			maxId = 151;
			break;
		case 23:
			minId = 152;
			maxId = 156;
			break;
		case 24:
			minId = 157;
			maxId = 160;
			break;
		case 25:
			minId = 161;
			maxId = 168;
			break;
		case 26:
			minId = 169;
			maxId = 172;
			break;
		case 27:
			minId = 173;
			maxId = 177;
			break;
		case 28:
			minId = 178;
			maxId = 186;
			break;
		case 29:
			minId = 187;
			maxId = 191;
			break;
		case 30:
			minId = 192;
			maxId = 199;
			break;
		case 31:
			minId = 200;
			maxId = 206;
			break;
		case 32:
			minId = 207;
			maxId = 213;
			break;
		case 33:
			minId = 214;
			maxId = 219;
			break;
		case 34:
			minId = 220;
			maxId = 226;
			break;
		case 35:
			minId = 227;
			maxId = 233;
			break;
		case 36:
			minId = 234;
			maxId = 240;
			break;
		case 37:
			minId = 241;
			maxId = 245;
			break;
		case 38:
			minId = 246;
			maxId = 251;
			break;
		case 39:
			minId = 252;
			maxId = 258;
			break;
		case 40:
			minId = 259;
			maxId = 265;
			break;
		case 41:
			minId = 266;
			maxId = 269;
			break;
		case 42:
			minId = 270;
			maxId = 277;
			break;
		case 43:
			minId = 278;
			maxId = 279;
			break;
		case 44:
			minId = 280;
			maxId = 287;
			break;
		case 45:
			minId = 288;
			maxId = 293;
			break;
		case 46:
			minId = 294;
			maxId = 298;
			break;
		case 47:
			minId = 299;
			maxId = 300;
			break;
		case 48:
			minId = 301;
			maxId = 301;
			break;
		case 49:
			minId = 302;
			maxId = 307;
			break;
		case 50:
			minId = 308;
			maxId = 308;
			break;
		case 51:
			minId = 309;
			maxId = 311;
			break;
		case 52:
			minId = 312;
			maxId = 316;
			break;
		case 53:
			minId = 317;
			maxId = 320;
			break;
		case 54:
			minId = 321;
			maxId = 324;
			break;
		case 55:
			minId = 325;
			maxId = 331;
			break;
		case 56:
			minId = 332;
			maxId = 335;
			break;
		case 57:
			minId = 336;
			maxId = 336;
			break;
		case 58:
			minId = 337;
			maxId = 341;
			break;
		case 59:
			minId = 342;
			maxId = 347;
			break;
		case 60:
			minId = 348;
			maxId = 352;
			break;
		case 61:
			minId = 353;
			maxId = 354;
			break;
		case 62:
			minId = 355;
			maxId = 360;
			break;
		case 63:
			minId = 361;
			maxId = 365;
			break;
		case 64:
			minId = 366;
			maxId = 375;
			break;
		case 65:
			minId = 376;
			maxId = 385;
			break;
		case 66:
			minId = 386;
			maxId = 390;
			break;
		case 67:
			minId = 391;
			maxId = 396;
			break;
		case 68:
			minId = 397;
			maxId = 398;
			break;
		case 69:
			minId = 399;
			maxId = 401;
			break;
		case 70:
			minId = 402;
			maxId = 406;
			break;
		case 71:
			minId = 407;
			maxId = 412;
			break;
		case 72:
			minId = 413;
			maxId = 415;
			break;
		case 73:
			minId = 416;
			maxId = 420;
			break;
		case 74:
			minId = 421;
			maxId = 423;
			break;
		case 75:
			minId = 424;
			maxId = 424;
			break;
		case 76:
			minId = 425;
			maxId = 433;
			break;
		case 77:
			minId = 434;
			maxId = 435;
			break;
		case 78:
			minId = 436;
			maxId = 440;
			break;
		case 79:
			minId = 441;
			maxId = 445;
			break;
		case 80:
			minId = 446;
			maxId = 450;
			break;
		case 81:
			minId = 451;
			maxId = 453;
			break;
		}
		// The integer overload of Random.Range excludes its upper bound, so maxId + 1 makes maxId
		// reachable. Example: category 12 draws from 86 to 92.
		int starId = (r_id = UnityEngine.Random.Range(minId, maxId + 1));
		// The ID is padded to three digits to form the localisation key, for example 86 becomes
		// "OT_STR_086".
		string starName = gWork.localKingText.GetLocaliseText("OT_STR_" + starId.ToString("000"), (int)gWork.language);
		return starName;
	}

	/// <summary>
	/// Starts the present sequence once per controller. Later calls do nothing because of
	/// calledPresent.
	/// </summary>
	public void StartPresentAnimation(MsgSys sMsgSys, Func<int> funcGetKingY)
	{
		if (!calledPresent)
		{
			calledPresent = true;
			_animator_ouji.Play("present");
			StartCoroutine(CopyPresentTexture(sMsgSys, funcGetKingY));
		}
	}

	/// <summary>
	/// Clones the present template into the message canvas, chooses pattern and item sprites, plays
	/// the clone's animation, and then slides the item image from a point set by the king's Y into
	/// its place for the mission. _playingKingAnimation is false while the clone animates and true
	/// again once the slide has ended.
	/// </summary>
	private IEnumerator CopyPresentTexture(MsgSys sMsgSys, Func<int> funcGetKingY)
	{
		isEndPresent = false;
		_animator_present.gameObject.SetActive(false);
		go_present = Instantiate(_animator_present.gameObject.transform.parent.gameObject);
		go_present.transform.SetParent(sMsgSys.objCanvas3.transform);
		yield return null;
		// A prop counts as collected only if its key exists and its stored value is nonzero.
		Func<int, GlobalWork, bool> isCollected = (int midx, GlobalWork gWork) => gWork.dicCollectedProps[0].ContainsKey(midx) && gWork.dicCollectedProps[0][midx] != 0;
		Transform presentRoot = go_present.transform.GetChild(0);
		Animator presentAnimator = presentRoot.GetComponent<Animator>();
		Image pattern1 = presentAnimator.transform.Find("01").GetComponent<Image>();
		Image pattern2 = presentAnimator.transform.Find("02").GetComponent<Image>();
		// These checks run in order and each one overwrites the last, so the highest-listed prop
		// that is collected decides the pattern.
		if (isCollected(1469, _gWork))
		{
			pattern1.sprite = _sp_presentPattern1[0];
			pattern2.sprite = _sp_presentPattern2[0];
		}
		if (isCollected(1470, _gWork))
		{
			pattern1.sprite = _sp_presentPattern1[1];
			pattern2.sprite = _sp_presentPattern2[1];
		}
		if (isCollected(1471, _gWork))
		{
			pattern1.sprite = _sp_presentPattern1[2];
			pattern2.sprite = _sp_presentPattern2[2];
		}
		if (isCollected(1472, _gWork))
		{
			pattern1.sprite = _sp_presentPattern1[3];
			pattern2.sprite = _sp_presentPattern2[3];
		}
		// Missions not listed leave the item sprite null.
		Sprite presentSprite = null;
		switch (_gWork.playMission)
		{
		case DefineEnum.GAMEINFO_MIS.MAS2:
			presentSprite = _sp_present[14];
			break;
		case DefineEnum.GAMEINFO_MIS.MAS4:
			presentSprite = _sp_present[6];
			break;
		case DefineEnum.GAMEINFO_MIS.MAS3:
			presentSprite = _sp_present[4];
			break;
		case DefineEnum.GAMEINFO_MIS.MAS5:
			presentSprite = _sp_present[16];
			break;
		case DefineEnum.GAMEINFO_MIS.MAS6:
			presentSprite = _sp_present[5];
			break;
		case DefineEnum.GAMEINFO_MIS.MAS7:
			presentSprite = _sp_present[0];
			break;
		case DefineEnum.GAMEINFO_MIS.MAS8:
			presentSprite = _sp_present[7];
			break;
		case DefineEnum.GAMEINFO_MIS.MAS9:
			presentSprite = _sp_present[8];
			break;
		case DefineEnum.GAMEINFO_MIS.MTM:
			presentSprite = _sp_present[3];
			break;
		case DefineEnum.GAMEINFO_MIS.CYGNUS:
			presentSprite = _sp_present[13];
			break;
		case DefineEnum.GAMEINFO_MIS.CORONA:
			presentSprite = _sp_present[10];
			break;
		case DefineEnum.GAMEINFO_MIS.VIRGO:
			presentSprite = _sp_present[1];
			break;
		case DefineEnum.GAMEINFO_MIS.URSA:
			presentSprite = _sp_present[9];
			break;
		case DefineEnum.GAMEINFO_MIS.TAURUS:
			presentSprite = _sp_present[2];
			break;
		case DefineEnum.GAMEINFO_MIS.NORTH_STAR:
			presentSprite = _sp_present[11];
			break;
		}
		Image itemImage = presentAnimator.transform.Find("3D_ItemImage").GetComponent<Image>();
		itemImage.sprite = presentSprite;
		yield return null;
		// The clone takes the template's local position and scale after reparenting, so it appears
		// where the template would.
		RectTransform presentRect = go_present.GetComponent<RectTransform>();
		presentRect.localPosition = _animator_present.gameObject.transform.parent.gameObject.GetComponent<RectTransform>().localPosition;
		presentRect.localScale = _animator_present.gameObject.transform.parent.gameObject.GetComponent<RectTransform>().localScale;
		yield return null;
		presentAnimator.gameObject.SetActive(true);
		_playingKingAnimation = false;
		AnimatorStateInfo stateInfo = presentAnimator.GetCurrentAnimatorStateInfo(0);
		// Waits until the first layer's current state reaches normalized time 1, sampling once per
		// frame.
		while (stateInfo.normalizedTime < 1f)
		{
			yield return null;
			stateInfo = presentAnimator.GetCurrentAnimatorStateInfo(0);
		}
		itemImage.enabled = false;
		image_present.gameObject.SetActive(true);
		image_present.sprite = itemImage.sprite;
		// Each group of missions gets its own resting height for the item. Missions not listed
		// keep the image's existing height as the target.
		if (_gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS2 || _gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS4 || _gWork.playMission == DefineEnum.GAMEINFO_MIS.URSA || _gWork.playMission == DefineEnum.GAMEINFO_MIS.NORTH_STAR)
		{
			Vector3 position = image_present.rectTransform.localPosition;
			position.y = -140f;
			image_present.rectTransform.localPosition = position;
		}
		if (_gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS7 || _gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS5)
		{
			Vector3 position = image_present.rectTransform.localPosition;
			position.y = -110f;
			image_present.rectTransform.localPosition = position;
		}
		if (_gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS3 || _gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS6 || _gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS8 || _gWork.playMission == DefineEnum.GAMEINFO_MIS.CYGNUS)
		{
			Vector3 position = image_present.rectTransform.localPosition;
			position.y = -100f;
			image_present.rectTransform.localPosition = position;
		}
		Vector3 targetPosition = image_present.rectTransform.localPosition;
		int kingY = funcGetKingY();
		// Start point of the slide. Example: kingY = 3 gives (13 − 3) × 8.2 = 82, so the slide
		// starts at (988, 141).
		float offsetY = (13 - kingY) * 8.2f;
		image_present.rectTransform.localPosition = new Vector2(988f, 223f - offsetY);
		Vector3 startPosition = image_present.rectTransform.localPosition;
		float rate = 0f;
		while (rate < 1f)
		{
			yield return null;
			// The rate rises by 12 per second, so the slide lasts about 1/12 s.
			rate += 12f * Time.deltaTime;
			image_present.rectTransform.localPosition = Vector3.Lerp(startPosition, targetPosition, rate);
		}
		_playingKingAnimation = true;
		// The clone's animator is frozen on its final pose instead of looping.
		presentAnimator.speed = 0f;
		isEndPresent = true;
	}

	public bool IsEndPresentProcess()
	{
		return isEndPresent;
	}

	/// <summary>
	/// Destroys the present clone once the present sequence has finished. It waits on isEndPresent,
	/// so it can be called while the sequence is still running.
	/// </summary>
	public void DisablePresent()
	{
		StartCoroutine(StartDisablePresent());
	}

	private IEnumerator StartDisablePresent()
	{
		while (!isEndPresent)
		{
			yield return null;
		}
		if (go_present != null)
		{
			Destroy(go_present);
		}
	}

	/// <summary>
	/// Despite its name, writes into rect: a 16:9 size for the result katamari image chosen by
	/// mission, and for some missions a fixed Y position. Where a threshold is given it compares
	/// player 0's diameter, for example MAS1 with 120 gives 480 × 270 and with 100 gives 448 × 252.
	/// Missions not listed get 448 × 252.
	/// </summary>
	public static void GetResultKatamariSize(GlobalWork gWork, RectTransform rect)
	{
		if (gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS1)
		{
			Vector3 position = rect.localPosition;
			position.y = 118.12f;
			rect.localPosition = position;
			if (gWork.katamariDiameterInt[0] <= 100)
			{
				rect.sizeDelta = new Vector2(448f, 252f);
			}
			else
			{
				rect.sizeDelta = new Vector2(480f, 270f);
			}
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS2)
		{
			if (gWork.katamariDiameterInt[0] <= 100)
			{
				rect.sizeDelta = new Vector2(448f, 252f);
			}
			else
			{
				rect.sizeDelta = new Vector2(480f, 270f);
			}
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS4 || gWork.playMission == DefineEnum.GAMEINFO_MIS.ETERNAL1)
		{
			Vector3 position = rect.localPosition;
			position.y = 173.8f;
			rect.localPosition = position;
			if (gWork.katamariDiameterInt[0] <= 200)
			{
				rect.sizeDelta = new Vector2(480f, 270f);
			}
			else
			{
				rect.sizeDelta = new Vector2(512f, 288f);
			}
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS3)
		{
			Vector3 position = rect.localPosition;
			position.y = 173.8f;
			rect.localPosition = position;
			if (gWork.katamariDiameterInt[0] <= 1000)
			{
				rect.sizeDelta = new Vector2(512f, 288f);
			}
			else
			{
				rect.sizeDelta = new Vector2(544f, 306f);
			}
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS5)
		{
			Vector3 position = rect.localPosition;
			position.y = 211.2f;
			rect.localPosition = position;
			if (gWork.katamariDiameterInt[0] <= 500)
			{
				rect.sizeDelta = new Vector2(512f, 288f);
			}
			else
			{
				rect.sizeDelta = new Vector2(544f, 306f);
			}
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS6)
		{
			if (gWork.katamariDiameterInt[0] <= 1500)
			{
				rect.sizeDelta = new Vector2(160f, 90f);
			}
			else
			{
				rect.sizeDelta = new Vector2(224f, 126f);
			}
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS7)
		{
			if (gWork.katamariDiameterInt[0] <= 3000)
			{
				rect.sizeDelta = new Vector2(160f, 90f);
			}
			else
			{
				rect.sizeDelta = new Vector2(224f, 126f);
			}
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS8 || gWork.playMission == DefineEnum.GAMEINFO_MIS.ETERNAL2)
		{
			Vector3 position = rect.localPosition;
			position.y = 262.4f;
			rect.localPosition = position;
			if (gWork.katamariDiameterInt[0] <= 6000)
			{
				rect.sizeDelta = new Vector2(320f, 180f);
			}
			else
			{
				rect.sizeDelta = new Vector2(352f, 198f);
			}
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS9)
		{
			rect.sizeDelta = new Vector2(736f, 414f);
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.MTM || gWork.playMission == DefineEnum.GAMEINFO_MIS.ETERNAL3)
		{
			rect.sizeDelta = new Vector2(800f, 450f);
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.CANCER)
		{
			rect.sizeDelta = new Vector2(320f, 180f);
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.CYGNUS)
		{
			Vector3 position = rect.localPosition;
			position.y = 166.3f;
			rect.localPosition = position;
			rect.sizeDelta = new Vector2(416f, 234f);
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.CORONA)
		{
			rect.sizeDelta = new Vector2(352f, 198f);
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.PISCES)
		{
			rect.sizeDelta = new Vector2(352f, 198f);
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.VIRGO)
		{
			Vector3 position = rect.localPosition;
			position.y = 170.02f;
			rect.localPosition = position;
			rect.sizeDelta = new Vector2(544f, 306f);
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.URSA)
		{
			Vector3 position = rect.localPosition;
			position.y = 186.35f;
			rect.localPosition = position;
			rect.sizeDelta = new Vector2(192f, 108f);
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.GEMINI)
		{
			rect.sizeDelta = new Vector2(544f, 306f);
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.TAURUS)
		{
			rect.sizeDelta = new Vector2(192f, 108f);
		}
		else if (gWork.playMission == DefineEnum.GAMEINFO_MIS.NORTH_STAR)
		{
			rect.sizeDelta = new Vector2(320f, 180f);
		}
        else
        {
			rect.sizeDelta = new Vector2(448f, 252f);
        }
	}
	/// <summary>
	/// First-clear katamari step. It plays BGM 5, hands the katamari to the animated image at speed
	/// 0.4, starts the king ranking animation at 0.28, and finishes when both animations have
	/// reached normalized time 1.
	/// </summary>
	private class KatamariUpUpdater : IUpdater
	{
		public ResultController result;

		private bool _canSetup = true;

		private bool _canUpdating = true;

		private Animator _animator;

		/// <summary>
		/// _animator is read from the component straight away, so UpdateInner can poll it on the
		/// same frame, before ChangeScale's callback has run.
		/// </summary>
		private void Setup()
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, 5);
			result._playingKingAnimation = false;
			_animator = result._image_katamariDest.GetComponent<Animator>();
			result.StartCoroutine(result.ChangeScale(delegate
			{
				_animator.speed = 0.4f;
				result._animator_kingRankingOuji.enabled = true;
				result._animator_kingRankingOuji.speed = 0.28f;
			}));
			_canSetup = false;
		}

		/// <summary>
		/// Every step follows the same pattern: Setup runs once on the first call, and the later
		/// calls poll animation, fade or input state until CanUpdating turns false.
		/// </summary>
		public void UpdateInner()
		{
			if (_canSetup)
			{
				Setup();
			}
			AnimatorStateInfo currentAnimatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
			AnimatorStateInfo currentAnimatorStateInfo2 = result._animator_kingRankingOuji.GetCurrentAnimatorStateInfo(0);
			if (currentAnimatorStateInfo.normalizedTime >= 1f && currentAnimatorStateInfo2.normalizedTime >= 1f)
			{
				_canUpdating = false;
			}
		}

		public bool CanUpdating()
		{
			return _canUpdating;
		}
	}

	/// <summary>
	/// Repeat-clear katamari step. It matches KatamariUpUpdater but plays the "result_katamariOut"
	/// state at speed 0.28.
	/// </summary>
	private class KatamariOutDoorsUpdater : IUpdater
	{
		public ResultController result;

		private bool _canSetup = true;

		private bool _canUpdating = true;

		private Animator _animator;

		private void Setup()
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, 5);
			result._playingKingAnimation = false;
			_animator = result._image_katamariDest.GetComponent<Animator>();
			result.StartCoroutine(result.ChangeScale(delegate
			{
				_animator.Play("result_katamariOut");
				_animator.speed = 0.28f;
				result._animator_kingRankingOuji.enabled = true;
				result._animator_kingRankingOuji.speed = 0.28f;
			}));
			_canSetup = false;
		}

		public void UpdateInner()
		{
			if (_canSetup)
			{
				Setup();
			}
			AnimatorStateInfo currentAnimatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
			AnimatorStateInfo currentAnimatorStateInfo2 = result._animator_kingRankingOuji.GetCurrentAnimatorStateInfo(0);
			if (currentAnimatorStateInfo.normalizedTime >= 1f && currentAnimatorStateInfo2.normalizedTime >= 1f)
			{
				_canUpdating = false;
			}
		}

		public bool CanUpdating()
		{
			return _canUpdating;
		}
	}

	/// <summary>
	/// Shows the star from the previous record before the king crash. The window and star are sized
	/// from the rating captured in SetupBefore, and the step finishes once the window has faded
	/// fully in.
	/// </summary>
	private class DiaplayBeforeStar : IUpdater
	{
		public ResultController result;

		private bool _canSetup = true;

		private bool _canUpdating = true;

		private CanvasGroup _cGroup;

		private int _beforeStarID;

		private int _beforeClearSize;

		private DefineEnum.GI_CLEVEL _beforeLevel;

		/// <summary>
		/// Called from ResultController.Setup, so it captures the saved star ID, size and rating at
		/// that moment, before the step runs.
		/// </summary>
		public void SetupBefore()
		{
			SI_MISSION mission = result._gWork.siMission[(int)result._gWork.playMission];
			_beforeStarID = mission.u32CatchRanking[0];
			_beforeClearSize = mission.u32ClearSize;
			_beforeLevel = (DefineEnum.GI_CLEVEL)result._gWork.siMission[(int)result._gWork.playMission].u8Rating;
		}

		private void Setup()
		{
			result.objDataWindow3.SetActive(true);
			_cGroup = result.objDataWindow3.GetComponent<CanvasGroup>();
			_cGroup.alpha = 0f;
			if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MTM)
			{
				result._image_star.sprite = result._sprite_bigMoon;
				result._image_star.rectTransform.sizeDelta = new Vector3(600f, 600f);
				// For MTM, level D replaces the moon sprite and size set just above. Levels A to C
				// add a shine sized 700, 800 or 900.
				if (_beforeLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
				{
					result._image_star.sprite = result._sprite_bigMoon800;
					result._image_star.rectTransform.sizeDelta = new Vector3(725f, 725f);
				}
				if (_beforeLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_A)
				{
					result._image_shine.gameObject.SetActive(true);
					result._image_shine.rectTransform.sizeDelta = new Vector2(700f, 700f);
				}
				if (_beforeLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
				{
					result._image_shine.gameObject.SetActive(true);
					result._image_shine.rectTransform.sizeDelta = new Vector2(800f, 800f);
				}
				if (_beforeLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
				{
					result._image_shine.gameObject.SetActive(true);
					result._image_shine.rectTransform.sizeDelta = new Vector2(900f, 900f);
				}
			}
			else if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.NORTH_STAR)
			{
				if (_beforeLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
				{
					result._image_star.sprite = result._sprite_bigStar;
					result._image_star.rectTransform.sizeDelta = new Vector2(340f, 340f);
				}
                else
                {
					Vector2 hokkyokuStarSize = GetHokkyokuStarSize(_beforeLevel);
					result._image_star.rectTransform.sizeDelta = hokkyokuStarSize;
				}
			}
			else if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.ETERNAL1 || result._gWork.playMission == DefineEnum.GAMEINFO_MIS.ETERNAL2 || result._gWork.playMission == DefineEnum.GAMEINFO_MIS.ETERNAL3)
			{
				result._image_star.sprite = result._sprite_eternal;
				result._image_star.rectTransform.localScale = new Vector3(2f, 2f, 2f);
			}
            else
            {
				Vector2 normalStarSize = GetNormalStarSize(_beforeLevel, result._gWork);
				result._image_star.rectTransform.sizeDelta = normalStarSize;
				result._image_shine.gameObject.SetActive(true);
				result._image_shine.rectTransform.sizeDelta = normalStarSize;
				// Within this else branch the NORTH_STAR test cannot match; MAS4 or MAS8 at level
				// D get the big star sprite.
				if ((result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS4 || result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS8 || result._gWork.playMission == DefineEnum.GAMEINFO_MIS.NORTH_STAR) && _beforeLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
				{
					result._image_star.sprite = result._sprite_bigStar;
				}
			}
			// Fades in at 0.6 alpha per second. UpdateInner finishes the step once that fade has
			// reached 1.
			result.StartCoroutine(result.DrawStarDetail(0.6f));
			result.objDataWindow3.SetActive(true);
			result._text_starName.text = result._gWork.localKingText.GetLocaliseText("OT_STR_" + _beforeStarID.ToString("000"), (int)result._gWork.language);
			if (result._gWork.language == DefineEnum.LANGUAGE.JAPANESE)
			{
				result._text_starName.text += "星";
			}
			if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MTM)
			{
				result._text_starName.text = result._gWork.localKingText.GetLocaliseText("UI_SYS_124", (int)result._gWork.language);
			}
			else if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.NORTH_STAR)
			{
				result._text_starName.text = result._gWork.localKingText.GetLocaliseText("OT_CNS_009", (int)result._gWork.language);
			}
			Dictionary<string, int> diplayKatariSizeUnit = StringHelper.GetDiplayKatariSizeUnit(_beforeClearSize);
			string sizeText = StringHelper.ConvertSizeToString(diplayKatariSizeUnit);
			if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.NORTH_STAR)
			{
				// Exactly 10 m with 0 cm gets a fixed string; any other size is shown as m, cm and
				// "/10m".
				sizeText = ((diplayKatariSizeUnit["m"] != 10 || diplayKatariSizeUnit["cm"] != 0) ? ("<size=40>" + diplayKatariSizeUnit["m"] + "m" + diplayKatariSizeUnit["cm"] + "cm/10m</size>") : "<size=40>10m/10m</size>");
			}
			result._text_starSize.text = sizeText;
			result._image_skip.gameObject.SetActive(true);
			_canSetup = false;
		}

		public void UpdateInner()
		{
			if (_canSetup)
			{
				Setup();
			}
			if (_cGroup.alpha >= 1f)
			{
				_canUpdating = false;
			}
		}

		public bool CanUpdating()
		{
			return _canUpdating;
		}
	}

	/// <summary>
	/// Runs the king crash animation. For an ordinary repeat clear it plays sound 22 at 35%, hides
	/// the data window and shows particles. For a constellation repeat clear, with Set called, it
	/// does the same at 55% but hides the copied constellation instead. It finishes at normalized
	/// time 1.
	/// </summary>
	private class KingCrashUpdater : IUpdater
	{
		public ResultController result;

		private bool _canSetup = true;

		private bool _canUpdating = true;

		private bool _playSE;

		private bool _isConstellation;

		private BeforeConstellationUpdater _beforeUpdater;

		public void Set(BeforeConstellationUpdater beforeUpdater)
		{
			_beforeUpdater = beforeUpdater;
		}

		private void Setup()
		{
			result._animator_kingCrash.gameObject.SetActive(true);
			result._image_skip.gameObject.SetActive(true);
			_isConstellation = result.IsConstellationMission();
			_canSetup = false;
		}

		public void UpdateInner()
		{
			if (_canSetup)
			{
				Setup();
			}
			AnimatorStateInfo currentAnimatorStateInfo = result._animator_kingCrash.GetCurrentAnimatorStateInfo(0);
			// Both effect blocks need _beforeUpdater and the mission type to agree, so a call
			// without Set on a constellation mission fires neither block.
			if (currentAnimatorStateInfo.normalizedTime > 0.35f && _beforeUpdater == null && !_isConstellation && !_playSE)
			{
				_playSE = true;
				SoundController.eChannel channel = SoundController.eChannel.SE;
				SoundData.eClipGroup clipGroup = SoundData.eClipGroup.SELECT;
				int seIndex = 22;
				SingletonMonoBehaviour<SoundController>.Instance.Play(channel, clipGroup, seIndex);
				result.objDataWindow3.SetActive(false);
				result._rect_kingCrachParticle.gameObject.SetActive(true);
			}
			if (currentAnimatorStateInfo.normalizedTime > 0.55f && _beforeUpdater != null && _isConstellation && !_playSE)
			{
				_playSE = true;
				SoundController.eChannel channel = SoundController.eChannel.SE;
				SoundData.eClipGroup clipGroup = SoundData.eClipGroup.SELECT;
				int seIndex = 22;
				SingletonMonoBehaviour<SoundController>.Instance.Play(channel, clipGroup, seIndex);
				_beforeUpdater.HideConstellation();
				result._rect_kingCrachParticle.gameObject.SetActive(true);
			}
			if (currentAnimatorStateInfo.normalizedTime >= 1f)
			{
				_canUpdating = false;
			}
		}

		public bool CanUpdating()
		{
			return _canUpdating;
		}
	}

	/// <summary>
	/// King crash used for the star-dust path. At 35% it plays two select sounds, clears and hides
	/// the animated katamari, and shows the crash particles; it finishes at normalized time 1.
	/// </summary>
	private class KingCrashAndKatamari : IUpdater
	{
		public ResultController result;

		private bool _canSetup = true;

		private bool _canUpdating = true;

		private bool _playedSE;

		private void Setup()
		{
			result._animator_kingCrash.gameObject.SetActive(true);
			result._image_skip.gameObject.SetActive(true);
			_canSetup = false;
		}

		public void UpdateInner()
		{
			if (_canSetup)
			{
				Setup();
			}
			AnimatorStateInfo currentAnimatorStateInfo = result._animator_kingCrash.GetCurrentAnimatorStateInfo(0);
			if (currentAnimatorStateInfo.normalizedTime > 0.35f && !_playedSE)
			{
				_playedSE = true;
				SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 1);
				SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 22);
				// The texture is cleared before hiding, so the image keeps no reference to the
				// copied katamari texture.
				result._image_katamariDest.material.mainTexture = null;
				result._image_katamariDest.enabled = false;
				result._image_katamariDest.gameObject.SetActive(false);
				result._rect_kingCrachParticle.gameObject.SetActive(true);
			}
			if (currentAnimatorStateInfo.normalizedTime >= 1f)
			{
				_canUpdating = false;
			}
		}

		public bool CanUpdating()
		{
			return _canUpdating;
		}
	}

	/// <summary>
	/// Reveals the new star. It plays the flash at half speed, sizes the star for the current clear
	/// level, hides the katamari on its first update, fills the name and size text once the flash
	/// passes 50%, and finishes two seconds after the flash ends.
	/// </summary>
	private class StarDetailUpdater : IUpdater
	{
		public ResultController result;

		private bool _canSetup = true;

		private bool _canUpdating = true;

		private bool _canSetupText = true;

		private bool _disabled;

		private Animator _animator;

		private Coroutine _coroutine;

		private IUpdater _nextUpdater;

		private string _starName;

		private void Setup()
		{
			_animator = result._animator_flashStar;
			_animator.speed = 0.5f;
			_animator.gameObject.SetActive(true);
			if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MTM)
			{
				UIAlphaChanger alphaChanger = result._image_defaultStar.GetComponent<UIAlphaChanger>();
				if (alphaChanger != null)
				{
					alphaChanger.enabled = false;
				}
				result._image_defaultStar.sprite = result._sprite_bigMoon;
				result._image_defaultStar.rectTransform.sizeDelta = new Vector3(600f, 600f);
				if (result._gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
				{
					result._image_defaultStar.sprite = result._sprite_bigMoon800;
					result._image_defaultStar.rectTransform.sizeDelta = new Vector3(725f, 725f);
				}
				if (result._gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_A)
				{
					result._image_defaultShine.gameObject.SetActive(true);
					result._image_defaultShine.rectTransform.sizeDelta = new Vector2(700f, 700f);
				}
				if (result._gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
				{
					result._image_defaultShine.gameObject.SetActive(true);
					result._image_defaultShine.rectTransform.sizeDelta = new Vector2(800f, 800f);
				}
				if (result._gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
				{
					result._image_defaultShine.gameObject.SetActive(true);
					result._image_defaultShine.rectTransform.sizeDelta = new Vector2(900f, 900f);
				}
			}
			else if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.NORTH_STAR)
			{
				if (result._gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
				{
					result._image_defaultStar.sprite = result._sprite_bigStar;
					result._image_defaultStar.rectTransform.sizeDelta = new Vector2(340f, 340f);
				}
                else
                {
					Vector2 hokkyokuStarSize = ResultController.GetHokkyokuStarSize(result._gWork.u8CurrentClearLevel);
					result._image_defaultStar.rectTransform.sizeDelta = hokkyokuStarSize;
				}
			}
			else if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.ETERNAL1 || result._gWork.playMission == DefineEnum.GAMEINFO_MIS.ETERNAL2 || result._gWork.playMission == DefineEnum.GAMEINFO_MIS.ETERNAL3)
			{
				result._image_defaultStar.sprite = result._sprite_eternal;
				result._image_defaultStar.rectTransform.localScale = new Vector3(2f, 2f, 2f);
			}
            else
            {
				Vector2 normalStarSize = ResultController.GetNormalStarSize(result._gWork.u8CurrentClearLevel, result._gWork);
				result._image_defaultStar.rectTransform.sizeDelta = normalStarSize;
				result._image_defaultShine.gameObject.SetActive(true);
				result._image_defaultShine.rectTransform.sizeDelta = normalStarSize;
				if ((result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS4 || result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS8 || result._gWork.playMission == DefineEnum.GAMEINFO_MIS.NORTH_STAR) && result._gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
				{
					result._image_defaultStar.sprite = result._sprite_bigStar;
				}
			}
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 20);
			_canSetup = false;
		}

		private void Disable()
		{
			result._image_katamariDest.material.mainTexture = null;
			result._image_katamariDest.enabled = false;
			result._image_katamariDest.gameObject.SetActive(false);
			_disabled = true;
		}

		/// <summary>
		/// Called from Setup so the star ID is chosen before the step runs. The ID also goes to
		/// GlobalWork.otStrID, which stays 2 for ENDING because GetFallingStarName then leaves r_id
		/// untouched.
		/// </summary>
		public void SetStarName()
		{
			int r_id = 2;
			_starName = GetFallingStarName(ref r_id, result._gWork, result.rankingTopCategoryId);
			result._gWork.otStrID = r_id;
		}

		private void SetupText()
		{
			result._image_star.gameObject.SetActive(false);
			result._image_shine.gameObject.SetActive(false);
			result.objDataWindow3.SetActive(true);
			result.objDataWindow3.GetComponent<CanvasGroup>().alpha = 1f;
			result._text_starName.text = _starName;
			if (result._gWork.language == DefineEnum.LANGUAGE.JAPANESE)
			{
				result._text_starName.text += "星";
			}
			if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MTM)
			{
				result._text_starName.text = result._gWork.localKingText.GetLocaliseText("UI_SYS_124", (int)result._gWork.language);
			}
			else if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.NORTH_STAR)
			{
				result._text_starName.text = result._gWork.localKingText.GetLocaliseText("OT_CNS_009", (int)result._gWork.language);
			}
			// The size comes from player 0's radius × 10, truncated. Example: a radius of 12.34
			// gives 123.
			Dictionary<string, int> diplayKatariSizeUnit = StringHelper.GetDiplayKatariSizeUnit((int)(result._gWork.katamariRadius[0] * 10f));
			string sizeText = StringHelper.ConvertSizeToString(diplayKatariSizeUnit);
			if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.NORTH_STAR)
			{
				sizeText = ((diplayKatariSizeUnit["m"] != 10 || diplayKatariSizeUnit["cm"] != 0) ? ("<size=40>" + diplayKatariSizeUnit["m"] + "m" + diplayKatariSizeUnit["cm"] + "cm/10m</size>") : "<size=40>10m/10m</size>");
			}
			result._text_starSize.text = sizeText;
			result._image_skip.gameObject.SetActive(true);
			_canSetupText = false;
		}

		public void UpdateInner()
		{
			if (_canSetup)
			{
				Setup();
			}
			if (!_disabled)
			{
				Disable();
			}
			AnimatorStateInfo currentAnimatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
			if (currentAnimatorStateInfo.normalizedTime > 0.5f && _canSetupText)
			{
				SetupText();
			}
			// The null check starts the two-second wait only once, even though this block is
			// reached on every later frame.
			if (currentAnimatorStateInfo.normalizedTime >= 1f && _coroutine == null)
			{
				_coroutine = result.StartCoroutine(result.StartWait(delegate
				{
					result._image_shine.gameObject.SetActive(false);
					_canUpdating = false;
				}));
			}
		}

		public bool CanUpdating()
		{
			return _canUpdating;
		}
	}

	/// <summary>
	/// Star-dust sequence. It fades to white at speed 2.2 while a mission-dependent number of
	/// random dust images appears, then fades back and shows the star-dust label, and finishes two
	/// seconds after the second fade ends.
	/// </summary>
	private class StarDustUpdater : IUpdater
	{
		public ResultController result;

		private bool _canSetup = true;

		private bool _secondFaded;

		private bool _canUpdating = true;

		private Coroutine _coroutine;

		private void Setup()
		{
			Color color = Color.white;
			color.a = 0f;
			result._fade2D.startColor = color;
			result._fade2D.endColor = Color.white;
			result._fade2D.speed = 2.2f;
			result._fade2D.Reset();
			result._fade2D.gameObject.SetActive(true);
			// Dust count by mission: 4 for MAS1–2, 6 for MAS3–5, 8 for MAS6–9, 10 for MTM and 6
			// otherwise.
			int dustCount = 6;
			switch (result._gWork.playMission)
			{
			case DefineEnum.GAMEINFO_MIS.MAS1:
			case DefineEnum.GAMEINFO_MIS.MAS2:
				dustCount = 4;
				break;
			case DefineEnum.GAMEINFO_MIS.MAS3:
			case DefineEnum.GAMEINFO_MIS.MAS4:
			case DefineEnum.GAMEINFO_MIS.MAS5:
				dustCount = 6;
				break;
			case DefineEnum.GAMEINFO_MIS.MAS6:
			case DefineEnum.GAMEINFO_MIS.MAS7:
			case DefineEnum.GAMEINFO_MIS.MAS8:
			case DefineEnum.GAMEINFO_MIS.MAS9:
				dustCount = 8;
				break;
			case DefineEnum.GAMEINFO_MIS.MTM:
				dustCount = 10;
				break;
			default:
				dustCount = 6;
				break;
			}
			Image[] image_starDustArray = result._image_starDustArray;
			foreach (Image image in image_starDustArray)
			{
				image.gameObject.SetActive(false);
			}
			for (int k = 0; k < dustCount; k++)
			{
				// Up to 100 random picks per dust image look for one that is not active yet. If
				// every pick hits an active image, that dust image is skipped, so fewer appear
				// when the pool is small.
				for (int l = 0; l < 100; l++)
				{
					int randomIndex = UnityEngine.Random.Range(0, result._image_starDustArray.Length);
					Image dustImage = result._image_starDustArray[randomIndex];
					if (!dustImage.gameObject.activeSelf)
					{
						dustImage.gameObject.SetActive(true);
						Vector3 localPosition = dustImage.rectTransform.localPosition;
						// Each shown image is moved by up to ±100 on both axes from its current
						// position, so the offsets add up across runs.
						localPosition.x += UnityEngine.Random.Range(-100f, 100f);
						localPosition.y += UnityEngine.Random.Range(-100f, 100f);
						dustImage.rectTransform.localPosition = localPosition;
						break;
					}
				}
			}
			result._animator_starDust.gameObject.SetActive(true);
			result._image_star.gameObject.SetActive(false);
			_canSetup = false;
		}

		public void UpdateInner()
		{
			if (_canSetup)
			{
				Setup();
			}
			// Nothing else happens until the white fade-in has finished. After the second Reset
			// this also holds the step until the fade-out has ended.
			if (!result._fade2D.IsEnd())
			{
				return;
			}
			if (result._fade2D.IsEnd() && !_secondFaded)
			{
				result._fade2D.startColor = Color.white;
				Color color = Color.white;
				color.a = 0f;
				result._fade2D.endColor = color;
				result._fade2D.Reset();
				_secondFaded = true;
				result.objDataWindow3.SetActive(true);
				result.objDataWindow3.GetComponent<CanvasGroup>().alpha = 1f;
				result._text_starName.text = result._gWork.localKingText.GetLocaliseText("UI_SYS_122", (int)result._gWork.language);
				result._text_starSize.text = string.Empty;
			}
			else if (_coroutine == null)
			{
				_coroutine = result.StartCoroutine(result.StartWait(delegate
				{
					_canUpdating = false;
				}));
			}
		}

		public bool CanUpdating()
		{
			return _canUpdating;
		}
	}

	/// <summary>
	/// Shows the fallen star for a first-time record. The screen flashes white, and when the flash
	/// clears the name, arrival time and button prompt appear with the meteor animation at double
	/// speed. It finishes at the animation's normalized time 1.
	/// </summary>
	private class MeteorUpdater : IUpdater
	{
		public ResultController result;

		private bool _canSetup = true;

		private bool _canUpdating = true;

		private Coroutine _coroutine;

		private bool _secondFaded;

		private bool _canSetupMeteor;

		private string _starName;

		/// <summary>
		/// Resets the meteor ID to 0 before picking, so ENDING, where no ID is drawn, leaves 0.
		/// </summary>
		public void SetupBefore()
		{
			result._gWork.otStrID_meteor = 0;
			_starName = ResultController.GetFallingStarName(ref result._gWork.otStrID_meteor, result._gWork, result.rankingTopCategoryId);
		}

		private void Setup()
		{
			result._image_star.gameObject.SetActive(false);
			result._animator_flashStar.gameObject.SetActive(false);
			result._animator_starDust.gameObject.SetActive(false);
			result._text_starName.text = string.Empty;
			result._text_starSize.text = string.Empty;
			Color color = Color.white;
			color.a = 0f;
			result._fade2D.startColor = color;
			result._fade2D.endColor = Color.white;
			result._fade2D.speed = 2.2f;
			result._fade2D.Reset();
			result._fade2D.gameObject.SetActive(true);
			_canSetup = false;
		}

		private void SetupMeteor()
		{
			result._animator_meteor.speed = 2f;
			_canSetupMeteor = false;
		}

		public void UpdateInner()
		{
			if (_canSetup)
			{
				Setup();
			}
			// _canSetupMeteor is set at the end of the second-fade block, so the speed change runs
			// on the next frame, while the fade back out is still under way.
			if (_canSetupMeteor)
			{
				SetupMeteor();
			}
			if (!result._fade2D.IsEnd())
			{
				return;
			}
			if (result._fade2D.IsEnd() && !_secondFaded)
			{
				result._fade2D.startColor = Color.white;
				Color color = Color.white;
				color.a = 0f;
				result._fade2D.endColor = color;
				result._fade2D.Reset();
				_secondFaded = true;
				result._text_starName.text = _starName;
				if (result._gWork.language == DefineEnum.LANGUAGE.JAPANESE)
				{
					result._text_starName.text += result._gWork.localKingText.GetLocaliseText("UI_SYS_125", (int)result._gWork.language);
				}
				result._text_starSize.text = result._gManager.GetDisplayTime(result._gWork.u32CurrentArriveTime);
				if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS5)
				{
					result._obj_meteor_guide.SetActive(true);
					result._kic_mission5.OnOff = true;
					result._kic_mission5_kb.color = Color.white;
				}
				else if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS7)
				{
					result._obj_meteor_guide.SetActive(true);
					result._kic_mission7.OnOff = true;
					result._kic_mission7_kb.color = Color.white;
				}
				else if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS9)
				{
					result._obj_meteor_guide.SetActive(true);
					result._kic_mission9.OnOff = true;
					result._kic_mission9_kb.color = Color.white;
				}
				else if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MTM)
				{
					result._obj_meteor_guide.SetActive(true);
					result._kic_mission10.OnOff = true;
					result._kic_mission10_kb.color = Color.white;
				}
				result._text_buttonInfo.GetComponent<UIControllerTextLocalizer>().SetKeyMap(result.GetMeteorButton());
				result._text_buttonInfo.gameObject.SetActive(true);
				result._image_skip.gameObject.SetActive(true);
				result._animator_meteor.gameObject.SetActive(true);
				_canSetupMeteor = true;
				SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 21);
			}
			else if (result._animator_meteor.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
			{
				_canUpdating = false;
				result.objDataWindow3.GetComponent<CanvasGroup>().alpha += 1f * Time.deltaTime;
			}
		}

		public bool CanUpdating()
		{
			return _canUpdating;
		}
	}

	/// <summary>
	/// Like MeteorUpdater, but used when the new fallen-star time beats the saved one. It also
	/// shows the new-record mark and runs the overwrite animation alongside the meteor at normal
	/// speed, plays sound 3 past 30%, and finishes at 80%.
	/// </summary>
	private class MeteorOverWriteUpdater : IUpdater
	{
		public ResultController result;

		private bool _canSetup = true;

		private bool _canUpdating = true;

		private Coroutine _coroutine;

		private bool _secondFaded;

		private bool _canSetupMeteor;

		private bool _playedSE;

		private string _starName;

		public void SetupBefore()
		{
			result._gWork.otStrID_meteor = 0;
			_starName = ResultController.GetFallingStarName(ref result._gWork.otStrID_meteor, result._gWork, result.rankingTopCategoryId);
		}

		private void Setup()
		{
			result._image_star.gameObject.SetActive(false);
			result._animator_flashStar.gameObject.SetActive(false);
			result._animator_starDust.gameObject.SetActive(false);
			result._text_starName.text = string.Empty;
			result._text_starSize.text = string.Empty;
			Color color = Color.white;
			color.a = 0f;
			result._fade2D.startColor = color;
			result._fade2D.endColor = Color.white;
			result._fade2D.speed = 2.2f;
			result._fade2D.Reset();
			result._fade2D.gameObject.SetActive(true);
			_canSetup = false;
		}

		private void SetupMeteor()
		{
			_canSetupMeteor = false;
		}

		public void UpdateInner()
		{
			if (_canSetup)
			{
				Setup();
			}
			if (_canSetupMeteor)
			{
				SetupMeteor();
			}
			if (!result._fade2D.IsEnd())
			{
				return;
			}
			if (result._fade2D.IsEnd() && !_secondFaded)
			{
				result._fade2D.startColor = Color.white;
				Color color = Color.white;
				color.a = 0f;
				result._fade2D.endColor = color;
				result._fade2D.Reset();
				_secondFaded = true;
				result._text_starName.text = _starName;
				if (result._gWork.language == DefineEnum.LANGUAGE.JAPANESE)
				{
					result._text_starName.text += result._gWork.localKingText.GetLocaliseText("UI_SYS_125", (int)result._gWork.language);
				}
				result._text_starSize.text = result._gManager.GetDisplayTime(result._gWork.u32CurrentArriveTime);
				if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS5)
				{
					result._obj_meteor_guide.SetActive(true);
					result._kic_mission5.OnOff = true;
					result._kic_mission5_kb.color = Color.white;
				}
				else if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS7)
				{
					result._obj_meteor_guide.SetActive(true);
					result._kic_mission7.OnOff = true;
					result._kic_mission7_kb.color = Color.white;
				}
				else if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS9)
				{
					result._obj_meteor_guide.SetActive(true);
					result._kic_mission9.OnOff = true;
					result._kic_mission9_kb.color = Color.white;
				}
				else if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MTM)
				{
					result._obj_meteor_guide.SetActive(true);
					result._kic_mission10.OnOff = true;
					result._kic_mission10_kb.color = Color.white;
				}
				result._text_buttonInfo.GetComponent<UIControllerTextLocalizer>().SetKeyMap(result.GetMeteorButton());
				result._text_buttonInfo.gameObject.SetActive(true);
				result.image_newRecordRyuusei.gameObject.SetActive(true);
				result._image_skip.gameObject.SetActive(true);
				result._animator_meteor.gameObject.SetActive(true);
				result._animator_meteor.speed = 1f;
				result._animator_meteorOverWrite.gameObject.SetActive(true);
				result._animator_meteorOverWrite.speed = 1f;
				_canSetupMeteor = true;
			}
			else
			{
				AnimatorStateInfo currentAnimatorStateInfo = result._animator_meteor.GetCurrentAnimatorStateInfo(0);
				if (currentAnimatorStateInfo.normalizedTime > 0.3f && !_playedSE)
				{
					_playedSE = true;
					SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 3);
				}
				if (currentAnimatorStateInfo.normalizedTime >= 0.8f)
				{
					_canUpdating = false;
					result.objDataWindow3.GetComponent<CanvasGroup>().alpha += 1f * Time.deltaTime;
				}
			}
		}

		public bool CanUpdating()
		{
			return _canUpdating;
		}
	}

	/// <summary>
	/// Yes/No dialog that decides whether a star or star dust is made. Left, Right or a click
	/// changes the selection, and Select or a second click on the highlighted option confirms it.
	/// The selection is held in the text colours: white marks the selected option and
	/// _color_disable the other.
	/// </summary>
	private class DialogStarUpdater : IUpdater
	{
		public ResultController result;

		private bool _canUpdating = true;

		private bool _canSetup = true;

		private InputController _input;

		private bool _movedInput;

		private void Setup()
		{
			result._objDialogStar.SetActive(true);
			result._text_dialogStarYes.color = result._color_disable;
			result._text_dialogStarNo.color = result._color_disable;
			_input = result._input;
			if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MTM)
			{
				result._text_dialogStarYes.text = result._gWork.localKingText.GetLocaliseText("UI_SYS_120", (int)result._gWork.language);
			}
			else if (result.IsConstellationMission())
			{
				result._text_dialogStarYes.text = result._gWork.localKingText.GetLocaliseText("UI_SYS_119", (int)result._gWork.language);
			}
            else
            {
				result._text_dialogStarYes.text = result._gWork.localKingText.GetLocaliseText("UI_SYS_117", (int)result._gWork.language);
            }
			result._go_guideDialog.SetActive(true);
			_canSetup = false;
		}

		public void UpdateInner()
		{
			if (_canSetup)
			{
				Setup();
			}
			// flag means the selection should change this frame; flag2 means a click confirmed the
			// option already selected.
			bool flag = false;
			if (_input.Pad(0).IsDown(InputStatus.KeyMap.Right))
			{
				SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2);
				flag = true;
			}
			if (_input.Pad(0).IsDown(InputStatus.KeyMap.Left))
			{
				SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2);
				flag = true;
			}
			bool flag2 = false;
			if (result.btnClick.ClickIndex >= 0)
			{
				Color color = result._text_dialogStarYes.color;
				// b is the colour that Yes shows when the clicked option is the selected one:
				// white for index 0 and _color_disable for index 1.
				Color b = ((result.btnClick.ClickIndex != 0) ? result._color_disable : Color.white);
				if (color == b && _movedInput)
				{
					flag2 = true;
				}
				else
				{
					// On the first interaction the colours are set to the opposite of the clicked
					// option, because the toggle below then flips them onto it. Example: clicking
					// index 1 sets Yes white and No disabled, and the toggle turns No white.
					if (!_movedInput)
					{
						result._text_dialogStarYes.color = ((result.btnClick.ClickIndex != 0) ? Color.white : result._color_disable);
						result._text_dialogStarNo.color = ((result.btnClick.ClickIndex != 0) ? result._color_disable : Color.white);
					}
					_movedInput = true;
					flag = true;
					SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2);
				}
				result.btnClick.ClickIndex = -1;
			}
			if (_movedInput && flag)
			{
				// Yes is flipped first, then No is set from Yes's new colour, so exactly one
				// option ends up white.
				result._text_dialogStarYes.color = ((!result._text_dialogStarYes.color.Equals(Color.white)) ? Color.white : result._color_disable);
				result._text_dialogStarNo.color = ((!result._text_dialogStarYes.color.Equals(Color.white)) ? Color.white : result._color_disable);
				// Picking No means star dust. otStrID is then set to -1, replacing the star ID
				// chosen by SetStarName.
				ResultController.choseToCreateAStarDust = result._text_dialogStarNo.color.Equals(Color.white);
				if (ResultController.choseToCreateAStarDust)
				{
					result._gWork.otStrID = -1;
				}
			}
			else if (!_movedInput && flag)
			{
				// The first Left or Right press only selects Yes; later presses toggle.
				result._text_dialogStarYes.color = Color.white;
				result._text_dialogStarNo.color = result._color_disable;
				_movedInput = true;
				ResultController.choseToCreateAStarDust = result._text_dialogStarNo.color.Equals(Color.white);
				if (ResultController.choseToCreateAStarDust)
				{
					result._gWork.otStrID = -1;
				}
			}
			if (_input.IsSelectDown(0, false) || flag2)
			{
				SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1);
				// Select before any selection plays the sound but keeps the dialog open.
				if (_movedInput)
				{
					result._objDialogStar.SetActive(false);
					result._go_guideDialog.SetActive(false);
					_canUpdating = false;
				}
			}
		}

		public bool CanUpdating()
		{
			return _canUpdating;
		}
	}

	/// <summary>
	/// Shows the constellation after this run. It lights the stars for the saved rating, fades to
	/// white and back, and then shows the constellation with its name and rate while its star lines
	/// draw. It finishes two seconds after every StarLine reports IsEnd.
	/// </summary>
	private class ConstellationUpdater : IUpdater
	{
		public ResultController result;

		private bool _canSetup = true;

		private bool _canUpdating = true;

		private bool _secondFaded;

		private List<StarLine> _list = new List<StarLine>();

		private GameObject _go;

		private void Setup()
		{
			switch (result._gWork.playMission)
			{
			case DefineEnum.GAMEINFO_MIS.CANCER:
				_go = result._obj_seiza[0];
				break;
			case DefineEnum.GAMEINFO_MIS.CYGNUS:
				_go = result._obj_seiza[1];
				break;
			case DefineEnum.GAMEINFO_MIS.CORONA:
				_go = result._obj_seiza[2];
				break;
			case DefineEnum.GAMEINFO_MIS.PISCES:
				_go = result._obj_seiza[3];
				break;
			case DefineEnum.GAMEINFO_MIS.VIRGO:
				_go = result._obj_seiza[4];
				break;
			case DefineEnum.GAMEINFO_MIS.URSA:
				_go = result._obj_seiza[5];
				break;
			case DefineEnum.GAMEINFO_MIS.GEMINI:
				_go = result._obj_seiza[6];
				break;
			case DefineEnum.GAMEINFO_MIS.TAURUS:
				_go = result._obj_seiza[7];
				break;
			}
			// On a full-screen 4:3 display PISCES and URSA are scaled down to 0.75 and 0.85.
			if (UIScreenHelper.IsSameAspectFullScreen(UIScreenHelper.ASPECT._4_3))
			{
				if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.PISCES)
				{
					_go.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
				}
				if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.URSA)
				{
					_go.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
				}
			}
			result.UpdateConstellation(result._gWork.playMission, (DefineEnum.GI_CLEVEL)result._gWork.siMission[(int)result._gWork.playMission].u8Rating);
			// Collects every StarLine in the hierarchy. At least one must exist, because entry 0
			// is disabled until the fade ends.
			GetStarLine(_go.transform, _list);
			_list[0].enabled = false;
			Color color = Color.white;
			color.a = 0f;
			result._fade2D.startColor = color;
			result._fade2D.endColor = Color.white;
			result._fade2D.speed = 2.2f;
			result._fade2D.Reset();
			result._fade2D.gameObject.SetActive(true);
			result._image_katamariDest.material.mainTexture = null;
			result._image_katamariDest.enabled = false;
			result._image_katamariDest.gameObject.SetActive(false);
			_canSetup = false;
		}

		public void UpdateInner()
		{
			if (_canSetup)
			{
				Setup();
			}
			// Nothing proceeds until a constellation object has been found and the current fade
			// has ended.
			if (!(_go == null) && result._fade2D.IsEnd())
			{
				if (result._fade2D.IsEnd() && !_secondFaded)
				{
					result._fade2D.startColor = Color.white;
					Color color = Color.white;
					color.a = 0f;
					result._fade2D.endColor = color;
					result._fade2D.Reset();
					result._image_skip.gameObject.SetActive(true);
					_list[0].enabled = true;
					_go.SetActive(true);
					result.objDataWindow3.SetActive(true);
					result._image_star.gameObject.SetActive(false);
					result._text_starName.text = SelectManager.GetConstellationName(result._gWork, result._gWork.playMission);
					result._text_starSize.text = SelectManager.GetConstellationRate(result._gWork.playMission, result._gWork, SimulationNativeMethods.GetKatamariCatchCountB(), true);
					_secondFaded = true;
				}
				else
				{
					foreach (StarLine item in _list)
					{
						if (!item.IsEnd())
						{
							return;
						}
					}
					result.StartCoroutine(result.StartWait(delegate
					{
						_canUpdating = false;
					}));
				}
			}
		}

		public bool CanUpdating()
		{
			return _canUpdating;
		}

		/// <summary>
		/// Depth-first walk that adds the parent's StarLine before those of its children, so the
		/// root's line is entry 0.
		/// </summary>
		private static void GetStarLine(Transform tranParent, List<StarLine> list)
		{
			StarLine component = tranParent.GetComponent<StarLine>();
			if (component != null)
			{
				list.Add(component);
			}
			foreach (Transform child in tranParent)
			{
				GetStarLine(child, list);
			}
		}
	}

	/// <summary>
	/// Plays the clear movie chosen by mission and covers the screen with opaque black behind it.
	/// When the mission has no movie the step finishes at once. For MTM it also picks among several
	/// movies by the star-dust choice, past flags, clear level and size, and updates four catch
	/// flags in the save.
	/// </summary>
	private class MoviePlayerUpdater : IUpdater
	{
		public ResultController result;

		private bool _canSetup = true;

		private bool _canUpdate = true;

		private int _beforeKatamariSize;

		private string fileName;

		/// <summary>
		/// Captures mission slot 10's previous clear size while ResultController.Setup runs, for
		/// the MTM size comparison in Setup.
		/// </summary>
		public void SetupBefore()
		{
			_beforeKatamariSize = result._gWork.siMission[10].u32ClearSize;
		}

		private void Setup()
		{
			fileName = null;
			DefineEnum.GAMEINFO_MIS playMission = result._gWork.playMission;
			if (playMission == DefineEnum.GAMEINFO_MIS.MAS2)
			{
				fileName = "03";
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.MAS4)
			{
				fileName = "05";
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.MAS3)
			{
				fileName = "04";
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.MAS5)
			{
				fileName = "06";
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.MAS6)
			{
				fileName = "07";
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.MAS7)
			{
				fileName = "08";
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.MAS8)
			{
				fileName = "09";
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.MAS9)
			{
				fileName = "10";
			}
			GlobalWork gWork = result._gWork;
			if (playMission == DefineEnum.GAMEINFO_MIS.MTM)
			{
				if (result._gWork.siMission[10].u16ClearCount > 1)
				{
					// The movie depends on whether any of four catch flags is still 0. The flags
					// are updated only further down, so this run's choice uses their earlier
					// values.
					if (gWork.siGame.u8SwMonoCatch[563] == 0 || gWork.siGame.u8SwMonoCatch[580] == 0 || gWork.siGame.u8SwMonoCatch[590] == 0 || gWork.siGame.u8SwMonoCatch[592] == 0)
					{
						if (ResultController.choseToCreateAStarDust)
						{
							fileName = "30";
						}
						else if (gWork.u32MoonMaxSize >= 500000u)
						{
							fileName = "26";
						}
						else
						{
							fileName = "25";
						}
					}
					else if (ResultController.choseToCreateAStarDust)
					{
						fileName = "30";
					}
					else if (gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
					{
						fileName = "29";
					}
					else if (_beforeKatamariSize <= gWork.katamariDiameterInt[Define.PLAYER_1])
					{
						fileName = "28";
					}
					else
					{
						fileName = "27";
					}
				}
				// 300000 or more sets two flags. 500000 or more sets the other two, on the first
				// clear or when star dust was not chosen.
				if (gWork.u32MoonMaxSize >= 300000)
				{
					gWork.siGame.u8SwMonoCatch[563] = 1;
					gWork.siGame.u8SwMonoCatch[580] = 1;
				}
				if (gWork.u32MoonMaxSize >= 500000 && result._gWork.siMission[10].u16ClearCount == 0 || gWork.u32MoonMaxSize >= 500000 && result._gWork.siMission[10].u16ClearCount >= 1 && !ResultController.choseToCreateAStarDust)
				{
					gWork.siGame.u8SwMonoCatch[590] = 1;
					gWork.siGame.u8SwMonoCatch[592] = 1;
				}
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.CANCER)
			{
				fileName = "11";
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.CYGNUS)
			{
				fileName = "12";
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.CORONA)
			{
				fileName = "13";
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.PISCES)
			{
				fileName = "14";
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.VIRGO)
			{
				fileName = "15";
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.URSA)
			{
				fileName = "16";
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.GEMINI)
			{
				fileName = "17";
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.TAURUS)
			{
				fileName = "18";
			}
			if (playMission == DefineEnum.GAMEINFO_MIS.NORTH_STAR)
			{
				fileName = "19";
			}
			// No movie for this mission: the step is marked finished, nothing is shown, and
			// UpdateStar moves on the same frame.
			if (fileName == null)
			{
				_canUpdate = false;
				return;
			}
			result._rImage_movie.gameObject.SetActive(true);
			result._uiMoviePlayer.PlayMove(fileName, SingletonMonoBehaviour<GlobalWork>.Instance.bgmVolume);
			result._fade2D.startColor = new Color(Color.black.r, Color.black.g, Color.black.b, 1f);
			result._fade2D.endColor = new Color(Color.black.r, Color.black.g, Color.black.b, 1f);
			result._fade2D.Reset();
			result._fade2D.gameObject.SetActive(true);
			if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS8)
			{
				if (result.uiSubtitle != null)
				{
					SubTitleVisible(true);
					result.uiSubtitle.subTitleID = "109";
					result.uiSubtitle.Init();
				}
			}
			else
			{
				SubTitleVisible(false);
			}
			_canSetup = false;
		}

		public void UpdateInner()
		{
			if (_canSetup)
			{
				Setup();
			}
			// Finished only when the player reports both not playing and ended.
			if (!result._uiMoviePlayer.PlayingMovie() && result._uiMoviePlayer.IsEnd())
			{
				SubTitleVisible(false);
				_canUpdate = false;
			}
		}

		public bool CanUpdating()
		{
			return _canUpdate;
		}

		/// <summary>
		/// Changes the active state only when it differs, for both subtitle objects, and tolerates
		/// either one being unassigned.
		/// </summary>
		private void SubTitleVisible(bool flag)
		{
			if (result.uiSubtitle != null && flag != result.uiSubtitle.gameObject.activeSelf)
			{
				result.uiSubtitle.gameObject.SetActive(flag);
			}
			if (result._text_subTitle != null && flag != result._text_subTitle.gameObject.activeSelf)
			{
				result._text_subTitle.gameObject.SetActive(flag);
			}
		}
	}

	/// <summary>
	/// Moves to the ending. Because CanUpdating returns true, UpdateStar calls UpdateInner on every
	/// frame until the scene changes.
	/// </summary>
	private class GoToEndingUpdater : IUpdater
	{
		private ResultController _result;

		private bool _canSetup = true;

		public GoToEndingUpdater(ResultController result)
		{
			_result = result;
		}

		/// <summary>
		/// Runs once: puts the king into mode 0 and clears all his objects before the scene load.
		/// </summary>
		private void Setup()
		{
			King king = _result._gWork.objMessage.GetComponent<King>();
			king.gYm_KingSetMode(0);
			king.gYm_KingAllKill();
			_canSetup = false;
		}

		public bool CanUpdating()
		{
			return true;
		}

		public void UpdateInner()
		{
			if (_canSetup)
			{
				Setup();
			}
			// Sets the static flag before the load, so the star scene starts in ending mode.
			StarSky.endingMode = true;
			SceneManager.LoadScene("UI_Star");
		}
	}

	/// <summary>
	/// Shows the constellation as it was before this run for a repeat clear. It works on an
	/// instantiated copy lit with the earlier rating and shows the earlier rate text.
	/// KingCrashUpdater and SetupBeforeMovie hide the copy through HideConstellation.
	/// </summary>
	private class BeforeConstellationUpdater : IUpdater
	{
		public ResultController result;

		private bool _canSetup = true;

		private bool _canUpdating = true;

		private bool _secondFaded;

		private GameObject _go;

		private List<StarLine> _list = new List<StarLine>();

		private int _beforeCount;

		private string _beforeResultName;

		private string _beforeResultSize;

		private DefineEnum.GI_CLEVEL _beforeLevel;

		/// <summary>
		/// Captures the saved count, rating and, for URSA and TAURUS, the result name and size
		/// while ResultController.Setup runs, before the step runs.
		/// </summary>
		public void SetUpBefore()
		{
			_beforeCount = result._gWork.siMission[(int)result._gWork.playMission].u16CatchCount_B;
			_beforeLevel = (DefineEnum.GI_CLEVEL)result._gWork.siMission[(int)result._gWork.playMission].u8Rating;
			if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.URSA)
			{
				SelectManager.BearData bearData = SelectManager.GetBearData(result._gWork.siMission[(int)result._gWork.playMission].u8Name_A);
				_beforeResultName = bearData.resultName;
				_beforeResultSize = bearData.resultSize;
			}
			if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.TAURUS)
			{
				SelectManager.CowData cowData = SelectManager.GetCowData(result._gWork.siMission[(int)result._gWork.playMission].u8Name_A);
				_beforeResultName = cowData.resultName;
				_beforeResultSize = cowData.resultSize;
			}
		}

		/// <summary>
		/// _go is null until Setup has run, so the copy is hidden only when it exists.
		/// </summary>
		public void HideConstellation()
		{
			if (_go != null)
			{
				_go.SetActive(false);
			}
		}

		private void Setup()
		{
			switch (result._gWork.playMission)
			{
			case DefineEnum.GAMEINFO_MIS.CANCER:
				_go = result._obj_seiza[0];
				break;
			case DefineEnum.GAMEINFO_MIS.CYGNUS:
				_go = result._obj_seiza[1];
				break;
			case DefineEnum.GAMEINFO_MIS.CORONA:
				_go = result._obj_seiza[2];
				break;
			case DefineEnum.GAMEINFO_MIS.PISCES:
				_go = result._obj_seiza[3];
				break;
			case DefineEnum.GAMEINFO_MIS.VIRGO:
				_go = result._obj_seiza[4];
				break;
			case DefineEnum.GAMEINFO_MIS.URSA:
				_go = result._obj_seiza[5];
				break;
			case DefineEnum.GAMEINFO_MIS.GEMINI:
				_go = result._obj_seiza[6];
				break;
			case DefineEnum.GAMEINFO_MIS.TAURUS:
				_go = result._obj_seiza[7];
				break;
			}
			if (UIScreenHelper.IsSameAspectFullScreen(UIScreenHelper.ASPECT._4_3))
			{
				if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.PISCES)
				{
					_go.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
				}
				if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.URSA)
				{
					_go.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
				}
			}
			// The earlier rating is applied before the copy is made, and the copy is what this
			// step shows.
			result.UpdateConstellation(result._gWork.playMission, _beforeLevel);
			_go = UnityEngine.Object.Instantiate(_go);
			GetStarLine(_go.transform, _list);
			_list[0].enabled = false;
			Color color = Color.white;
			color.a = 0f;
			result._fade2D.startColor = color;
			result._fade2D.endColor = Color.white;
			result._fade2D.speed = 2.2f;
			result._fade2D.Reset();
			result._fade2D.gameObject.SetActive(true);
			_canSetup = false;
		}

		public void UpdateInner()
		{
			if (_canSetup)
			{
				Setup();
			}
			if (!(_go == null) && result._fade2D.IsEnd())
			{
				// The copy and its first line are enabled once the fade has ended and reports a
				// time of at least 0.5, and only once, since the line is then enabled.
				if (!(result._fade2D.GetTime() < 0.5f) && !_list[0].enabled)
				{
					_list[0].enabled = true;
					_go.SetActive(true);
				}
				if (result._fade2D.IsEnd() && !_secondFaded)
				{
					result._fade2D.startColor = Color.white;
					Color color = Color.white;
					color.a = 0f;
					result._fade2D.endColor = color;
					result._fade2D.Reset();
					result._image_skip.gameObject.SetActive(true);
					result.objDataWindow3.SetActive(true);
					result._image_star.gameObject.SetActive(false);
					result._text_starName.text = SelectManager.GetConstellationName(result._gWork, result._gWork.playMission);
					// URSA and TAURUS pass the stored name and size so the earlier result text is
					// shown and not the current one.
					if (result._gWork.playMission == DefineEnum.GAMEINFO_MIS.URSA || result._gWork.playMission == DefineEnum.GAMEINFO_MIS.TAURUS)
					{
						result._text_starSize.text = SelectManager.GetConstellationRate(result._gWork.playMission, result._gWork, _beforeCount, true, _beforeResultName, _beforeResultSize);
					}
                    else
                    {
						result._text_starSize.text = SelectManager.GetConstellationRate(result._gWork.playMission, result._gWork, _beforeCount, true);
					}
					_secondFaded = true;
				}
				else
				{
					foreach (StarLine item in _list)
					{
						if (!item.IsEnd())
						{
							return;
						}
					}
					result.StartCoroutine(result.StartWait(delegate
					{
						_canUpdating = false;
					}));
				}
			}
		}

		public bool CanUpdating()
		{
			return _canUpdating;
		}

		/// <summary>
		/// Same walk as in ConstellationUpdater, but it also calls SetBulkDraw on each line found.
		/// </summary>
		private static void GetStarLine(Transform tranParent, List<StarLine> list)
		{
			StarLine component = tranParent.GetComponent<StarLine>();
			if (component != null)
			{
				component.SetBulkDraw();
				list.Add(component);
			}
			foreach (Transform child in tranParent)
			{
				GetStarLine(child, list);
			}
		}
	}

	/// <summary>
	/// Contract for each result step. UpdateInner is called once per frame while the step is
	/// current, and CanUpdating returning false tells UpdateStar to move on.
	/// </summary>
	private interface IUpdater
	{
		void UpdateInner();

		bool CanUpdating();
	}
}
