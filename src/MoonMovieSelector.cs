/*
 * Runs a menu for picking and playing movies or a staff roll, and for switching over to a music
 * selector. Start builds the cursor render texture, shows or hides images from save flags and
 * locks entries whose mission was never cleared. It then waits for the movie player to initialise
 * before selecting the first entry and enabling input. Each frame Update reads the pad: X returns
 * to the main menu, R1 or a mouse click runs GotoMusicSelector, and a select press runs
 * CheckMovie. The flags _start_end, _processingR1 and isPlay are shared gates that keep these
 * coroutines and MovieClick from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using MyGame;
using DefineEnum;
using KeyMap = MyGame.InputStatus.KeyMap;

public class MoonMovieSelector : MonoBehaviour {
	[SerializeField]
	Selector _selector = null;
	[SerializeField]
	UIMoviePlayer _uiMoviePlayer = null;
	[SerializeField]
	MoonSelectable _firstSelectable = null;
	[SerializeField]
	MoonMusicSelector _moonMusicSelector = null;

	[SerializeField]
	GameObject _go_movieParent = null;
	[SerializeField]
	GameObject _go_musicParent = null;

	[SerializeField]
	Color _color_imageEnable;
	[SerializeField]
	Color _color_imageDisable;
	[SerializeField]
	Color _color_textEnable;
	[SerializeField]
	Color _color_textDisable;
	[SerializeField]
	MoonSelectable[] _selectables = null;
	[SerializeField]
	MoonSelectable[] _selectable_constellation = null;
	[SerializeField]
	Image _image_child1 = null;
	[SerializeField]
	Image _image_child2 = null;
	[SerializeField]
	Image _image_parent1 = null;
	[SerializeField]
	Image _image_parent2 = null;

	[SerializeField]
	GameObject _obj_staffroll = null;
	[SerializeField]
	GameObject _obj_staffroll_en = null;

	/// <summary>
	/// Currently highlighted entry. It is null until Start calls SetMoonSelectable with
	/// _firstSelectable, and Update checks for null before starting CheckMovie.
	/// </summary>
	MoonSelectable _nowMoonSelectable;
	[SerializeField]
	Image[] _image_constellation = null;
	[SerializeField]
	Sprite _sprite_hatena = null;
	[SerializeField]
	RawImage _rImage_cursor;
	[SerializeField]
	UIMonoCamera _uiMonoCamera;
	[SerializeField]
	Animator _animator_ouji;
	/// <summary>
	/// Created in Start at 128x128 with a 16-bit depth buffer. It is shown through _rImage_cursor.
	/// </summary>
	[HideInInspector]
	public RenderTexture rTexture;

	[SerializeField]
	Text _text_artist = null;
	[SerializeField]
	Text _text_subTitle = null;
	[SerializeField]
	UISubtitle _uiSubTitle = null;
	[SerializeField]
	AudioClip _bgmStaff = null;

	[SerializeField]
	LREffector _lrEffector = null;

	InputController _input = null;
	GlobalWork _gWork = null;
	VSButtonClick btnClick;

	/// <summary>
	/// True while GotoMusicSelector runs; Update and MovieClick return early meanwhile.
	/// </summary>
	bool _processingR1 = false;
	/// <summary>
	/// False until Start finishes. It also stops SetMoonSelectable from playing the select sound
	/// for the initial pick.
	/// </summary>
	bool _start_end = false;
	bool isMouseSelect;

	/// <summary>
	/// True while CheckMovie is playing a movie or the staff roll.
	/// </summary>
	bool isPlay;

    IEnumerator Start() {
		btnClick = GetComponent<VSButtonClick>();
		_start_end = false;
		_selector.SetEvent(SetMoonSelectable);

		// The selector stays disabled until the movie player is initialised; the end of Start
		// enables it again.
		_selector.enabled = false;
		rTexture = new RenderTexture(128,128, 16);
		_uiMonoCamera.SetTargetTextureDonotAddCamera(rTexture);
		_uiMonoCamera.SetOuji();
		_uiMonoCamera.SetActiveOuji(true);
		_rImage_cursor.texture = rTexture;
		_animator_ouji.Play("peter_pan");
		// A speed of zero holds the animator on the state's first pose.
		_animator_ouji.speed = 0;
		_uiSubTitle.gameObject.SetActive(false);
		_text_subTitle.gameObject.SetActive(false);

		_gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		_image_child1.gameObject.SetActive(false);
		_image_child2.gameObject.SetActive(false);
		_image_parent1.gameObject.SetActive(false);
		_image_parent2.gameObject.SetActive(false);

		// Each save flag equal to 1 turns on one of the four images, which all start hidden.
		if(_gWork.siGame.u8SwMonoCatch[563] == 1)
		{
			_image_child2.gameObject.SetActive(true);
		}

		if(_gWork.siGame.u8SwMonoCatch[580] == 1)
		{
			_image_child1.gameObject.SetActive(true);
		}

		if(_gWork.siGame.u8SwMonoCatch[590] == 1)
		{
			_image_parent2.gameObject.SetActive(true);
		}

		if(_gWork.siGame.u8SwMonoCatch[592] == 1)
		{
			_image_parent1.gameObject.SetActive(true);
		}

		MoonSelectable[] ar = _selectables;

		// Every entry starts unlocked in disabled colours; the loop below then locks the ones
		// whose mission has no clears.
		foreach (MoonSelectable val in ar) {
			val.isClear = true;
			val.text.color = _color_textDisable;
			val.image_icon.color = _color_imageDisable;
		}


		DefineEnum.GAMEINFO_MIS[] kinds = new DefineEnum.GAMEINFO_MIS[]
		{
			DefineEnum.GAMEINFO_MIS.CANCER,
			DefineEnum.GAMEINFO_MIS.CYGNUS,
			DefineEnum.GAMEINFO_MIS.CORONA,
			DefineEnum.GAMEINFO_MIS.PISCES,
			DefineEnum.GAMEINFO_MIS.VIRGO,
			DefineEnum.GAMEINFO_MIS.URSA,
			DefineEnum.GAMEINFO_MIS.GEMINI,
			DefineEnum.GAMEINFO_MIS.TAURUS,
			DefineEnum.GAMEINFO_MIS.NORTH_STAR,

		};
		// Entries pair by position, so kinds[i] goes with _image_constellation[i] and
		// _selectable_constellation[i]. Both arrays need at least nine entries in this order. A
		// clear count of zero or less swaps in the placeholder sprite and locks the entry.
		for (int i = 0; i < kinds.Length; i++) {
			if(_gWork.siMission[(int)kinds[i]].u16ClearCount <= 0)
			 {
				 _image_constellation[i].sprite = _sprite_hatena;
				 _selectable_constellation[i].isClear = false;
			 }
		}

		_input = SingletonMonoBehaviour<InputController>.Instance;

		yield return StartCoroutine(_uiMoviePlayer.Init());

		// Runs while _start_end is still false, so no select sound plays.
		SetMoonSelectable(_firstSelectable);
		_start_end = true;
		_selector.enabled = true;
	}

	void Update () {
        // Clears the EventSystem selection every frame, so no uGUI element keeps focus while this
        // script reads input.
        EventSystem.current.SetSelectedGameObject(null);
        if (!_start_end || _processingR1 || isPlay)
			return;

		// Counts the inputs active this frame and ignores the frame if two or more are present.
		// For example, X pressed together with Up gives 2, so the cancel is not taken.
		int buttonPush = 0;
		if (_input.Pad(0).IsDown( KeyMap.X))buttonPush++;
		if (_input.Pad(0).IsDown( KeyMap.R1))buttonPush++;
		if (_input.IsSelectPush(0, true))buttonPush++;
		if (_input.Pad(0).IsPush( KeyMap.Up))buttonPush++;
		if (_input.Pad(0).IsPush( KeyMap.Down))buttonPush++;
		if (_input.Pad(0).IsPush( KeyMap.Left))buttonPush++;
		if (_input.Pad(0).IsPush( KeyMap.Right))buttonPush++;
		if (buttonPush >=2) return;

		if ( _input.Pad(0).IsDown(KeyMap.X)) {
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)SoundData.eClip.SE_008_CANCEL, false, 2f);
			StartsMover.firstStarKind = StartsMover.STAR_KIND.EARCH;
			SceneManager.LoadScene("UI_MainMenu");
			return;
		}


		isMouseSelect = false;
		// A ClickIndex of zero or more means a click was registered. It is reset to -1 so the
		// click is used once, and isMouseSelect tells GotoMusicSelector to skip the R1 effect.
		if (btnClick.ClickIndex >= 0) {
			isMouseSelect = true;
			btnClick.ClickIndex = -1;
		}

		// GotoMusicSelector
		if ((_input.Pad(0).IsDown(KeyMap.R1)|| isMouseSelect)  && !_processingR1) {
			SingletonMonoBehaviour<SoundController>.Instance.Stop(SoundController.eChannel.BGM, 0);
			StartCoroutine(GotoMusicSelector());
		}
		//PlayMovie
		else if (!isPlay && _nowMoonSelectable != null && _input.IsSelectDown(0, false)) {
			StartCoroutine(CheckMovie());
		}

	}

	/// <summary>
	/// Activates the music selector and its parent before deactivating this object. _processingR1
	/// is reset after that, with no yield in between, so the flag is clear when this object is
	/// re-enabled.
	/// </summary>
	IEnumerator GotoMusicSelector() {
		_processingR1 = true;
		if (!isMouseSelect) {
			yield return StartCoroutine(_lrEffector.StartEffector(KeyMap.R1));
		}

		_moonMusicSelector.gameObject.SetActive(true);
		_go_musicParent.SetActive(true);
		_go_movieParent.SetActive(false);
		gameObject.SetActive(false);
		_processingR1 = false;

	}

	/// <summary>
	/// A click on a different entry only moves the cursor. A click on the entry that is already
	/// current plays it, which is found by comparing names before and after the change.
	/// </summary>
	public void MovieClick(MoonSelectable index) {
		if (!_start_end || isPlay || _processingR1) return;
		string nowName = _nowMoonSelectable.name;
		_selector.SetSelectable(index);
		_nowMoonSelectable = index;

		if (nowName.Equals(_nowMoonSelectable.name))
		StartCoroutine(CheckMovie());

	}

	IEnumerator CheckMovie() {


        // A locked entry plays the cancel sound and does nothing else.
        if (!_nowMoonSelectable.isClear)
        {
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE,
                SoundData.eClipGroup.CommonBank, (int) SoundData.eClip.SE_008_CANCEL, false, 1f, 0f);
            yield break;
        }

        if (isPlay)
            yield break;

		isPlay = true;

		SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int) SoundData.eClip.SE_001_DICISION, false, 1f, 0f);

		_selector.enabled = false;

		// An entry with an empty fileName shows the staff roll instead of a movie.
		if( string.IsNullOrEmpty( _nowMoonSelectable.fileName ) ) {
			yield return StartCoroutine(Staffroll());
		} else {

			// Returns without playing while a movie is already playing, first clearing isPlay and
			// re-enabling the selector.
			if( _uiMoviePlayer.PlayingMovie() ) {
				isPlay = false;
				_selector.enabled = true;
				yield break;
			}

			string movieName = _nowMoonSelectable.fileName;
			int o;
			// Numeric names are zero-padded to two digits, so "9" becomes "09" and "20" stays
			// "20".
			if( int.TryParse( _nowMoonSelectable.fileName, out o ) ) {
				movieName = o.ToString( "D2" );
			}

			SingletonMonoBehaviour<SoundController>.Instance.Stop(SoundController.eChannel.BGM);

			Coroutine textArtistCoroutine = null;
			// Languages other than JAPANESE get the "_en" variant; JAPANESE instead fades in the
			// artist text over the movie.
			if(movieName.Equals("op_movie_katamari")) {
				if(_gWork.language != DefineEnum.LANGUAGE.JAPANESE)
				{
					movieName += "_en";
				}
				else
				{
					textArtistCoroutine = StartCoroutine(ShowTextArtist());
				}
			}
			// When GlobalManager.IsAllClear returns true, movie "20" is replaced by "21".
			if(movieName.Equals("20") && GlobalManager.IsAllClear(_gWork))
			{
				movieName = "21";
			}

			_uiMoviePlayer.PlayMove(movieName, SingletonMonoBehaviour<GlobalWork>.Instance.bgmVolume);

			yield return null;

			// Waits at most 3 seconds of frame time for playback to report that it has started.
			float tempTime = 0;
			while( !_uiMoviePlayer.PlayingMovie() && tempTime < 3) {
				tempTime += Time.deltaTime;
				yield return null;
			}

			// Movie "09" shows subtitles with id "109" for as long as it plays.
			if(movieName.Equals("09"))
			{
				_uiSubTitle.subTitleID = "109";
				_uiSubTitle.gameObject.SetActive(true);
				_uiSubTitle.Init();
				_text_subTitle.gameObject.SetActive(true);
			}



			// Breaks out with the decision sound once the player reports IsEnd.
			while( _uiMoviePlayer.PlayingMovie() ) {

				if( _uiMoviePlayer.IsEnd() ) {
					SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank,
						(int)SoundData.eClip.SE_001_DICISION, false);
					break;
				}
				yield return null;

			}
			// Stops the artist fade if it is still running and hides its text.
			if(textArtistCoroutine != null)
			{
				StopCoroutine(textArtistCoroutine);
				textArtistCoroutine = null;
				_text_artist.gameObject.SetActive(false);
				yield return null;
			}

			if(movieName.Equals("09"))
			{
				_uiSubTitle.gameObject.SetActive(false);
				_text_subTitle.gameObject.SetActive(false);
			}

			// After playback stops, waits for IsEnd plus 0.2 seconds before stopping the player
			// and hiding its subtitle object.
			while( !_uiMoviePlayer.IsEnd() ) {
				yield return null;
			}
			yield return new WaitForSeconds(.2f);
			_uiMoviePlayer.Stop();
			_uiMoviePlayer.objSubtitle.SetActive( false );
			movieName = null;
			textArtistCoroutine = null;
		}

		// Both branches end here: background music restarts looping, isPlay clears and the
		// selector is re-enabled.
		SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, 3, true);


		isPlay = false;
		_selector.enabled = true;

	}
	/// <summary>
	/// Waits 0.3 s, fades the text in over about 1 s and holds it for up to 3 s (30 × 0.1 s). It
	/// hides the text early if the movie stops. Otherwise it fades out at 0.6 per second, which
	/// takes about 1.67 s from full alpha.
	/// </summary>
	IEnumerator ShowTextArtist()
	{
		yield return new WaitForSeconds(0.3f);
		_text_artist.gameObject.SetActive(true);

		float time = 0;
		while (time < 1)
		{
			_text_artist.canvasRenderer.SetAlpha(time);
			time += Time.deltaTime;
			yield return null;
		}
		_text_artist.canvasRenderer.SetAlpha(1);

		for(int i = 0;i < 30;i++)
		{
			yield return new WaitForSeconds(0.1f);
			if(!_uiMoviePlayer.PlayingMovie())
			{
				_text_artist.gameObject.SetActive(false);
				yield break;
			}
		}

		float time2 = _text_artist.canvasRenderer.GetAlpha();
		while (time2 > 0)
		{
			yield return null;
			time2 -= 0.6f * Time.deltaTime;
			_text_artist.canvasRenderer.SetAlpha(time2);
		}
		_text_artist.gameObject.SetActive(false);
	}

	/// <summary>
	/// Picks the staff roll object by language and plays looping music. It ends when layer 0
	/// reaches a normalizedTime of 1, or when Start or select is pressed after the first 4 seconds.
	/// </summary>
	IEnumerator Staffroll() {
		GameObject obj_staf = null;
		Animator anime = null;

		obj_staf = _gWork.language != DefineEnum.LANGUAGE.JAPANESE ? _obj_staffroll_en : _obj_staffroll ;

		obj_staf.SetActive(true);

		SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, (int)SoundData.eClip.MUSIC_022_OPING_03, true);

		anime = obj_staf.GetComponent<Animator>() ;

		// Waits a frame after activation before the Animator state is read.
		yield return null;

		var time = 4f;

		while (true) {
			time -= Time.deltaTime;

			bool f = anime.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f || (time <= 0 && (_input.Pad(0).IsDown(KeyMap.Start) || _input.IsSelectDown(0, true))) ;
			if (f) break;

			yield return null;
		}

		// Plays the decision sound if a button is down on the exit frame, which is the case when
		// the roll was skipped.
		if (SingletonMonoBehaviour<InputController>.Instance.IsAnyDown(0))
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank,(int)SoundData.eClip.SE_001_DICISION, false);
		}
		// The 0.5 s music fade and the 0.5 s wait match, so the object hides after the music has
		// faded.
		SingletonMonoBehaviour<SoundController>.Instance.Stop(SoundController.eChannel.BGM, .5f);
		yield return new WaitForSeconds(.5f);

		obj_staf.SetActive(false);

		yield return new WaitForSeconds(0.1f);
	}
	/// <summary>
	/// Called by the selector when the cursor moves. The argument is cast to MoonSelectable. The
	/// previous entry gets the disabled colours, the new one the enabled colours, and the cursor
	/// image moves to the new entry's cursor position. The select sound plays only when moving from
	/// an existing entry after Start has finished.
	/// </summary>
	public void SetMoonSelectable(ISelectable iSelectable) {

		if (_nowMoonSelectable != null && _start_end) {
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)SoundData.eClip.SE_002_SELECT, false, 2f);
		}

		if ( _nowMoonSelectable != null ) {
			_nowMoonSelectable.image_icon.color = _color_imageDisable;
			_nowMoonSelectable.text.color = _color_textDisable;
		}

		_nowMoonSelectable = (MoonSelectable)iSelectable;
		_nowMoonSelectable.image_icon.color = _color_imageEnable;
		_nowMoonSelectable.text.color = _color_textEnable;

		_rImage_cursor.rectTransform.position = _nowMoonSelectable.image_cursor.rectTransform.position;

	}
}
