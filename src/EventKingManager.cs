/*
 * Runs a title scene that has two flows, chosen by the static _resultMode flag: the result flow
 * hands control to EventKingResult, and the title flow waits for the title animation to finish. In
 * the title flow, Update steps through a counter: step 0 waits for Start and plays the opening
 * movie, step 1 waits for a skip and begins the king's speech, and step 2 fades the king in and
 * then loads the single-player game. While the king is not speaking, StartMovie and
 * _UIMoviePlayWait restart each other as an idle movie loop. UIMoviePlayNow reads _playStartWait
 * and _playing to report whether the movie is playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using MyGame;

/// <summary> イベント「王様」の演出を管理するクラスです。
/// EventKing シーンのゲーム演出全体を管理します。
/// </summary>
public class EventKingManager : MonoBehaviour
{
	private MsgSys sMsgSys;
	private King sKing;

	private GlobalWork gWork;

	private GlobalManager gMan;
	[SerializeField]
	private CriManaMovieControllerForUI scrMovie;

	[SerializeField]
	private Image _image_titleTop;

	[SerializeField]
	private Animator _animator_ouji;
	[SerializeField]
	private Animator _animator_title;

	[SerializeField]
	private EventKingResult _eventKingResult;

	[SerializeField]
	private Text _text_bye;

	[SerializeField]
	private Fade2D _fade2D;

	[SerializeField]
	private GameObject _go_titleButton;
	[SerializeField]
	private GameObject _go_titleCredit;
	[SerializeField]
	private GameObject objKingBody;

	[SerializeField]
	private Sprite _sprite_titleEnglish;
	[SerializeField]
	private Image _image_titleLogoJp;
	[SerializeField]
	private Image _image_titleLogoEn;
	[SerializeField]
	private Image _imageTrialJp;
	[SerializeField]
	private Image _imageTrialEn;
	[SerializeField]
	private GameObject _objEshop;

	[SerializeField]
	private RawImage _rImage_ouji;

	[SerializeField]
	private UIMonoCamera _uiMonoCamera;

	[SerializeField]
	private Text _text_artist;

	private InputController _input;

	private Coroutine _coroutineGameStart;

	private bool _playStartWait;
	private bool _playing;

	private bool _speakingKing;

	/// <summary>
	/// Static, so its value carries across reloads of this scene; Start and Update read it, and
	/// EventKingResult clears it before reloading.
	/// </summary>
	public static bool _resultMode;

	/// <summary>
	/// King fade level from 0 to 1, written only by CheckKingAlpha; EventKingResult reads it to
	/// tell when the fade-in is complete.
	/// </summary>
	public float kingAlphaRatio;

	/// <summary>
	/// Number of 0.0333-second ticks counted by CheckKingAlpha since Start.
	/// </summary>
	private int sTj_lectureFrameCounter;

	/// <summary>
	/// Time left over that is still too short to make a whole tick.
	/// </summary>
	private float deltaFrame;

	/// <summary>
	/// Update handles values 0 to 2; after step 2 it reaches 3, which matches no case, so Update
	/// then does nothing.
	/// </summary>
	private int step;

	private void Awake()
	{
		kingAlphaRatio = 0f;
		step = 0;
		_text_artist.gameObject.SetActive(false);
	}

	/// <summary>
	/// Waits 0.3 s, fades the artist text in over about one second, then keeps it up for up to 3 s,
	/// checking every 0.1 s. If the movie stops during that time, the text is hidden at once.
	/// Otherwise it fades out at 0.6 alpha per second, which takes about 1.7 s from full.
	/// </summary>
	private IEnumerator ShowTextArtist()
	{
		yield return new WaitForSeconds(0.3f);
		_text_artist.gameObject.SetActive(true);
		for (float t = 0f; t < 1f; t += Time.deltaTime)
		{
			_text_artist.canvasRenderer.SetAlpha(t);
			yield return null;
		}
		_text_artist.canvasRenderer.SetAlpha(1);
		
		for (int i = 0; i < 30; i++)
		{
			yield return new WaitForSeconds(0.1f);
			if (!UIMoviePlayNow())
			{
				_text_artist.gameObject.SetActive(false);
				yield break;
			}
		}
		

		float alpha = _text_artist.canvasRenderer.GetAlpha();
		while (alpha > 0f)
		{
			yield return null;
			alpha -= 0.6f * Time.deltaTime;
			_text_artist.canvasRenderer.SetAlpha(alpha);
		}
		_text_artist.gameObject.SetActive(false);
	}

	private IEnumerator Start()
	{
		// A 128x128 texture with a 16-bit depth buffer; the camera renders into it and
		// _rImage_ouji displays it.
		RenderTexture renderTexture = new RenderTexture(128, 128, 16);
		_uiMonoCamera.SetTargetTextureDonotAddCamera(renderTexture);
		_rImage_ouji.texture = renderTexture;
		_uiMonoCamera.SetOuji();
		if (_objEshop != null)
		{
			_objEshop.SetActive(false);
		}
		SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, 9);
		_fade2D.gameObject.SetActive(true);
		_speakingKing = false;
		sTj_lectureFrameCounter = 0;
		deltaFrame = 0f;
		AssetBundleSimulator.Instance.Init();
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
		_input = SingletonMonoBehaviour<InputController>.Instance;
		// Resets the progress of mission 1 and selects MAS1 before LoadMissionData, so each visit
		// starts from zero counts.
		gWork.siMission[1].u16ClearCount = 0;
		gWork.siMission[1].u32FallenStarTime = 0;
		gWork.playMission = DefineEnum.GAMEINFO_MIS.MAS1;
		gWork.LoadMissionData();
		gWork.u8Sw1stMakikomi = 0;
		gWork.u8Sw1stRest = 0;
		gWork.u8Sw1stKuzure = 0;
		gWork.u8Sw1stMvMonoSuccess = 0;
		gWork.u8Sw1stMvMonoFailure = 0;
		_imageTrialJp.gameObject.SetActive(false);
		_imageTrialEn.gameObject.SetActive(false);
		// A language value of 0 keeps only the Japanese logo; any other value keeps only the
		// English one.
		if (gWork.language != 0)
		{
			_image_titleLogoJp.gameObject.SetActive(false);
		}
		else
		{
			_image_titleLogoEn.gameObject.SetActive(false);
		}
		sMsgSys = gWork.objMessage.GetComponent<MsgSys>();
		sKing = gWork.objMessage.GetComponent<King>();
		_text_bye.gameObject.SetActive(false);
		if (_resultMode)
		{
			_animator_title.gameObject.SetActive(false);
			_eventKingResult.StartResult();
		}
		else
		{
			_go_titleButton.SetActive(false);
			_go_titleCredit.SetActive(false);
			// Polls layer 0 each frame until normalizedTime reaches 1, so the button and credit
			// stay hidden until the title state has played through once.
			AnimatorStateInfo currentAnimatorStateInfo = _animator_title.GetCurrentAnimatorStateInfo(0);
			while (currentAnimatorStateInfo.normalizedTime < 1f)
			{
				yield return null;
				currentAnimatorStateInfo = _animator_title.GetCurrentAnimatorStateInfo(0);
			}
			_go_titleButton.SetActive(true);
			_go_titleCredit.SetActive(true);
			StartCoroutine(StartMovie());
			yield return null;
		}
	}

	/// <summary>
	/// Idle timer: after 10 s, plays the movie only if the king is not speaking and no movie is
	/// already running.
	/// </summary>
	private IEnumerator StartMovie()
	{
		yield return new WaitForSeconds(10f);
		if (!_speakingKing && !UIMoviePlayNow())
		{
			SingletonMonoBehaviour<SoundController>.Instance.Stop(SoundController.eChannel.BGM);
			PlayMove();
		}
	}

	private void PlayMove()
	{
		scrMovie.player.SetFile(null, "Movies/event_op.usm");
		scrMovie.player.SetVolume(1f);
		scrMovie.Play();
		// Makes UIMoviePlayNow report true during the frame before _UIMoviePlayWait reads the
		// player status, so callers that poll in that gap don't see the movie as stopped.
		_playStartWait = true;
		StartCoroutine(_UIMoviePlayWait());
	}

	private IEnumerator _UIMoviePlayWait()
	{
		yield return null;
		_playStartWait = false;
		// If the player reports Error, the wait is skipped and the code goes straight to stopping
		// the player.
		if (scrMovie.player.status != CriMana.Player.Status.Error)
		{
			_playing = true;
			yield return new WaitWhile(new System.Func<bool>(UIMoviePlayNow));
			_playing = false;
		}
		scrMovie.Stop();
		// Once SpeakKing has run, the BGM and the idle timer are not restarted.
		if (!_speakingKing)
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, 9);
			StartCoroutine(StartMovie());
		}
	}

	/// <summary>
	/// Returns true during the start wait, false when not playing, and otherwise true unless the
	/// status is PlayEnd or Stop.
	/// </summary>
	public bool UIMoviePlayNow()
	{
		if (_playStartWait)
		{
			return true;
		}
		if (!_playing)
		{
			return false;
		}
		if (scrMovie.player.status != CriMana.Player.Status.PlayEnd)
		{
			return scrMovie.player.status != CriMana.Player.Status.Stop;
		}
		return false;
	}

	/// <summary>
	/// Turns real time into fixed ticks of 0.0333 s. The first 40 ticks keep alpha at 0; after
	/// that, alpha rises by 1/60 per tick and is clamped at 1 from tick 100. Example: a delta of
	/// 0.1 from zero gives 3 ticks and leaves 0.0001. The body object is enabled on every tick,
	/// even while alpha is still 0.
	/// </summary>
	public void CheckKingAlpha(float delta)
	{
		deltaFrame += delta;
		while (deltaFrame > 0.0333f)
		{
			deltaFrame -= 0.0333f;
			sTj_lectureFrameCounter++;
			if (sTj_lectureFrameCounter < 40)
			{
				kingAlphaRatio = 0f;
			}
			else
			{
				kingAlphaRatio = 0.016666668f * (float)(sTj_lectureFrameCounter - 40);
			}
			if (kingAlphaRatio > 1f)
			{
				kingAlphaRatio = 1f;
			}
			if (kingAlphaRatio < 0f)
			{
				kingAlphaRatio = 0f;
			}
			if (!objKingBody.activeSelf)
			{
				objKingBody.SetActive(true);
			}
			objKingBody.GetComponent<Image>().color = new Color(1f, 1f, 1f, kingAlphaRatio);
			objKingBody.GetComponent<CanvasGroup>().alpha = kingAlphaRatio;
		}
	}

	private void Update()
	{
		if (_resultMode)
		{
			return;
		}
		switch (step)
		{
		case 0:
			if (_input.Pad(0).IsDown(InputStatus.KeyMap.Start))
			{
				step++;
				SingletonMonoBehaviour<SoundController>.Instance.Stop(SoundController.eChannel.BGM);
				PlayMove();
				if (gWork.language == DefineEnum.LANGUAGE.JAPANESE)
				{
					StartCoroutine("ShowTextArtist");
				}
			}
			break;
		case 1:
			// Start always skips the movie; Select skips it only while the player status is
			// Playing.
			if (_input.Pad(0).IsDown(InputStatus.KeyMap.Start) || (_input.IsSelectDown(0) && scrMovie.player.status == CriMana.Player.Status.Playing))
			{
				scrMovie.Stop();
				SpeakKing("@SEL_EVENT_01");
				// Stopping by name works because ShowTextArtist was started with its string name
				// in step 0.
				StopCoroutine("ShowTextArtist");
				_text_artist.gameObject.SetActive(false);
				step++;
			}
			break;
		case 2:
			if (_speakingKing)
			{
				CheckKingAlpha(Time.deltaTime);
				// When the message check returns 0 and no load has started, the screen is set to
				// opaque black and the game load begins once.
				if (sMsgSys.gYm_MessageCheckJob() == 0 && _coroutineGameStart == null)
				{
					gMan.gYm_SoundBgmStop();
					sMsgSys.objFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
					_coroutineGameStart = StartCoroutine(sChangeGame());
					step++;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Initialises the 2D game at area 0, waits for the single-player load, and then unloads this
	/// scene before setting the map-change and load-end flags.
	/// </summary>
	private IEnumerator sChangeGame()
	{
		gMan.gYm_Game2dInit();
		gWork.playArea = 0;
		yield return StartCoroutine(gMan.LoadSinglePlayerGame());
		yield return SceneManager.UnloadSceneAsync("EventKing");
		gWork.su8SwMapChange = Define.OFF;
		gWork.su8LoadEnd = Define.ON;
	}

	/// <summary>
	/// Used by both flows; EventKingResult passes its own message id. It ends any running message
	/// before requesting messageId, and sets _speakingKing, which stops the idle movie loop.
	/// </summary>
	public void SpeakKing(string messageId)
	{
		_speakingKing = true;
		SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, 1, true, 1f, 0f, 1f, 0uL);
		_image_titleTop.gameObject.SetActive(false);
		gMan.gYm_SoundBgmReq(DefineEnum.BGM_M.BGM_M_KING);
		gMan.gYm_FadeSetColor(0, 0, 0);
		sKing.gYm_KingBackSetScale(1f);
		sKing.gYm_KingBackSetIntensity(1f);
		sMsgSys.objFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		sMsgSys.gYm_MessageForceEnd();
		sMsgSys.gYm_MessageRequest(messageId);
		sMsgSys.u8DelMsg = Define.ON;
		sKing.gYm_KingSetPosiMouth(1);
		sKing.gYm_KingBackSetPosiMouth(1);
		sMsgSys.sSetWndPosi(sMsgSys._BASE_X, sMsgSys._BASE_Y);
	}
}
