/*
 * Shows a detail panel for a clicked sky object. ShowWindow takes the object's name and maps it to
 * a mission; if that mission is cleared, it fills one of four windows from the mission's saved
 * record in the global work data. Star and eternal objects share the star window, the bear and
 * bull pair share another, constellations use a third, and the north star has its own. Opening and
 * closing both run through one fade coroutine on the canvas group, and each new call stops the
 * running fade first. While a window shows, the cursor and meteor maker are hidden, and closing
 * turns the meteors back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DefineEnum;

public class UIStarSky : MonoBehaviour
{
	public Color colorTitle		= new Color( 0.3529f, 0.596f, 0.823f );
	/// <summary>
	/// Colour for the clear-time texts when there is no time to show. It is not assigned in this
	/// class, so it keeps the all-zero default Color unless set from outside.
	/// </summary>
	public Color ColorDisable { get; set; }

	[SerializeField]
	GameObject _go_windowConstellation;
	[SerializeField]
	GameObject _go_windowStar;
	[SerializeField]
	GameObject _go_windowKumaUsi;
	[SerializeField]
	GameObject _go_windowHokkyokusei;

	//	星
	[SerializeField]
	Text _text_missionName;
	[SerializeField]
	Text _text_starName;
	[SerializeField]
	Text _text_katamariSize;
	[SerializeField]
	Text _text_clearTime;
	[SerializeField]
	Text _text_countMono;
	[SerializeField]
	Text _text_rank1;
	[SerializeField]
	Text _text_rank2;
	[SerializeField]
	Text _text_rank3;
	
	//	星座
	[SerializeField]
	Text _text_constellationName;
	[SerializeField]
	Text _text_constellationRate;
	[SerializeField]
	Text _text_katamriSize;
	[SerializeField]
	Text _text_constellationCountMono;

	//	オオグマ座、オオグマ座
	[SerializeField]
	Text _text_kumaUsiName;
	[SerializeField]
	Text _text_kumaUsiMonoName;
	[SerializeField]
	Text _text_kumaUsiMonoSize;
	[SerializeField]
	Text _text_kumaUsiKatamariSize;
	[SerializeField]
	Text _text_kumaUsiCountMono;
	
	//	北極星
	[SerializeField]
	Text _text_hokkyokuKatamariSize;
	[SerializeField]
	Text _text_hokkyokuMonoCount;

	[SerializeField]
	Text _text_rank1_num;
	[SerializeField]
	Text _text_rank2_num;
	[SerializeField]
	Text _text_rank3_num;

	[SerializeField]
	Text _text_title_clearTime;

	[SerializeField]
	Image _image_curosr;
	[SerializeField]
	StarSkyCursor _starSkyCursor;
	[SerializeField]
	MeteorMaker _meteorMaker;

	[SerializeField]
	CanvasGroup _canvasGroup;

	GlobalWork _gWork;
	GlobalManager _gManager;
	MyGame.InputController	_input;
	UIInputController		_uiInput;

	/// <summary>
	/// Handle of the running fade. ShowWindow and Hide stop it before starting another, so two
	/// fades never write the canvas alpha at once.
	/// </summary>
	private Coroutine fadeCoroutine = null;

	void Start()
	{
		// These must be cached before any ShowWindow call, because IsCleared and every Show method
		// read missions and text from the global work data.
		_gWork		= SingletonMonoBehaviour<GlobalWork>.Instance;
		_gManager	= SingletonMonoBehaviour<GlobalManager>.Instance;
		_input = SingletonMonoBehaviour<MyGame.InputController>.Instance;
		_uiInput = new UIInputController(_input);

		// Starts a closing fade at once, so the scene begins with all four windows off, alpha at 0
		// and the meteors on.
		Hide();
	}

	private string _none_text = "－－－－";


	void Update()
	{
	}

	public bool Showing()
	{
		return _go_windowConstellation.activeSelf || _go_windowHokkyokusei.activeSelf || _go_windowKumaUsi.activeSelf || _go_windowStar.activeSelf;
	}

	public void ShowWindow( string objectName )
	{
		//	先にコルーチンを終わらせる
		if( fadeCoroutine != null)
		{
			StopCoroutine(fadeCoroutine);
		}
		// The name goes through to ShowWindowInner; for example, "Cube_kaniza_seiza" opens the
		// constellation window for CANCER if that mission is cleared.
		fadeCoroutine = StartCoroutine(ieShowWindow( true, objectName));
	}

	IEnumerator ieShowWindow( bool open, string objectName = "")
	{
		if( open )
		{
			ShowWindowInner( objectName);
			// If the name matched nothing or the mission is not cleared, no window is active and
			// the cursor and meteors stay, but the canvas still fades toward 1 below.
			if( Showing() )
			{
				HideCursor();
				_meteorMaker.gameObject.SetActive( false );
			}

			float alpha1 = _canvasGroup.alpha;
			// Starts from the current alpha, so an interrupted fade resumes where it stopped. At 4
			// per second a full fade from 0 takes about 0.25 s, and Lerp clamps any overshoot to
			// 1.
			while( alpha1 < 1f )
			{
				alpha1 += Time.deltaTime * 4;
				_canvasGroup.alpha = Mathf.Lerp( 0f, 1f, alpha1 );
				yield return null;
			}
			_canvasGroup.alpha = 1f;
		}
		else
		{
			// Turns the current alpha into progress toward 0. From alpha 0.5 the progress starts
			// at 0.5 and, at 8 per second, reaches 1 in about 0.0625 s.
			float alpha1 = 1f - _canvasGroup.alpha;
			while( alpha1 < 1f )
			{
				alpha1 += Time.deltaTime * 8;
				_canvasGroup.alpha = Mathf.Lerp( 1f, 0f, alpha1 );
				yield return null;
			}
			_canvasGroup.alpha = 0f;


			// Windows are turned off only after the fade ends, so their contents stay visible
			// while fading out.
			_go_windowConstellation.SetActive( false );
			_go_windowStar.SetActive( false );
			_go_windowKumaUsi.SetActive( false );
			_go_windowHokkyokusei.SetActive( false );
			// Meteors return on close but the cursor does not; it comes back only through
			// ShowCursor.
			_meteorMaker.gameObject.SetActive( true );
		}

		yield return null;
	}

	public void ShowCursor()
	{
		_starSkyCursor.gameObject.SetActive( true );
		_image_curosr.gameObject.SetActive( true );
	}
	public void HideCursor()
	{
		_starSkyCursor.gameObject.SetActive( false );
		_image_curosr.gameObject.SetActive( false );
	}

	void ShowWindowInner( string objectName)
	{
		// The two characters after the prefix are parsed as the mission number, so
		// "Cube_starmake_03" gives mission 3. A non-numeric pair returns without showing anything,
		// and fewer than two characters after the prefix makes Substring throw.
		if( objectName.StartsWith( "Cube_starmake_" ) )
		{
			var index = objectName.Substring( "Cube_starmake_".Length,2);
			var i =0;
			if( !int.TryParse( index, out i ) )
				return;

			GAMEINFO_MIS nomal = (GAMEINFO_MIS)i;
			if( !IsCleared( nomal ) )
				return;

			var siMission = _gWork.siMission[(int)nomal];
			ShowStarMake( siMission, nomal );
			return;
		}

		if( objectName.Equals( "Cube_moon" ) )
		{
			if( !IsCleared(GAMEINFO_MIS.MTM) )
				return;
			var siMission = _gWork.siMission[(int)10];
			ShowStarMake( siMission, GAMEINFO_MIS.MTM );

			return;
		}
		
		// These two names also end with "_seiza", so they must be tested before the general
		// constellation branch below, or they would open the constellation window instead.
		if( objectName.Equals( "Cube_oushiza_seiza" ))
		{
			bool isCleared = IsCleared( GAMEINFO_MIS.TAURUS );
			if( isCleared )
			{
				var siMission = _gWork.siMission[(int)19];
				ShowKumaUsi( siMission, GAMEINFO_MIS.TAURUS );
			}
			return;
		}
		if( objectName.Equals( "Cube_oogumaza_seiza" ))
		{
			bool isCleared = IsCleared( GAMEINFO_MIS.URSA );
			if( isCleared )
			{
				var siMission = _gWork.siMission[(int)17];
				ShowKumaUsi( siMission, GAMEINFO_MIS.URSA );
			}
			return;
		}

		if( objectName.EndsWith( "_seiza" ))
		{
			// Any other name ending in "_seiza" falls back to CANCER.
			GAMEINFO_MIS missionNo = GAMEINFO_MIS.CANCER;
			if( objectName.Equals("Cube_hakutyouza_seiza"))		{	missionNo = GAMEINFO_MIS.CYGNUS;	}
			else if( objectName.Equals("Cube_hutagoza_seiza"))		{	missionNo = GAMEINFO_MIS.GEMINI;	}
			else if( objectName.Equals("Cube_kaniza_seiza"))		{	missionNo = GAMEINFO_MIS.CANCER;	}
			else if( objectName.Equals("Cube_kanmuriza_seiza"))	{	missionNo = GAMEINFO_MIS.CORONA;	}
			else if( objectName.Equals("Cube_otomeza_seiza"))		{	missionNo = GAMEINFO_MIS.VIRGO;		}
			else if( objectName.Equals("Cube_ou_seiza"))			{	missionNo = GAMEINFO_MIS.PISCES;	}
			if( !IsCleared(missionNo) )
				return;

			var siMission = _gWork.siMission[(int)missionNo];
			ShowConstellation( siMission, missionNo );
			return;
		}

		if( objectName.Equals( "Cube_hokkyokusei" ))
		{
			if( !IsCleared(GAMEINFO_MIS.NORTH_STAR) )
				return;
			var siMission = _gWork.siMission[(int)21];
			ShowHokkyokusei( siMission, GAMEINFO_MIS.NORTH_STAR );
		}
		// The north star branch above has no return, but this prefix cannot match its name, so
		// nothing more runs for it.
		if( objectName.StartsWith( "Cube_eternal_" ) )
		{
			// Any name with this prefix other than _02 and _03 maps to ETERNAL1.
			GAMEINFO_MIS nomal = GAMEINFO_MIS.ETERNAL1;
			if( objectName.Equals("Cube_eternal_02"))		{	nomal = GAMEINFO_MIS.ETERNAL2;	}
			if( objectName.Equals("Cube_eternal_03"))		{	nomal = GAMEINFO_MIS.ETERNAL3;	}

			if( !IsCleared( nomal ) )
				return;

			var siMission = _gWork.siMission[(int)nomal];
			ShowEternal( siMission, nomal );
		}
	}

	public void Hide()
	{
		//	先にコルーチンを終わらせる
		if( fadeCoroutine != null)
		{
			StopCoroutine(fadeCoroutine);
		}
		fadeCoroutine = StartCoroutine(ieShowWindow( false ));
	}

	bool IsCleared( GAMEINFO_MIS missionNo )
	{
		// A mission counts as cleared once its clear count is at least 1; the record is indexed by
		// the mission's enum value.
		var siMission = _gWork.siMission[(int)missionNo];
		if( siMission.u16ClearCount < 1 )
		{
			return false;
		}
		return true;
	}

	void ShowStarMake( SI_MISSION siMission, GAMEINFO_MIS missionNo )
	{
		_go_windowStar.SetActive( true );


		// Missions outside this switch keep an empty key for the mission name.
		string missionName = string.Empty;
		switch( missionNo )
		{
		case DefineEnum.GAMEINFO_MIS.MAS1:	missionName = "UI_ERT_006";	break;
		case DefineEnum.GAMEINFO_MIS.MAS2:	missionName = "UI_ERT_007";	break;
		case DefineEnum.GAMEINFO_MIS.MAS4:	missionName = "UI_ERT_011";	break;
		case DefineEnum.GAMEINFO_MIS.MAS3:	missionName = "UI_ERT_009";	break;
		case DefineEnum.GAMEINFO_MIS.MAS5:	missionName = "UI_ERT_012";	break;
		case DefineEnum.GAMEINFO_MIS.MAS6:	missionName = "UI_ERT_013";	break;
		case DefineEnum.GAMEINFO_MIS.MAS7:	missionName = "UI_ERT_014";	break;
		case DefineEnum.GAMEINFO_MIS.MAS8:	missionName = "UI_ERT_015";	break;
		case DefineEnum.GAMEINFO_MIS.MAS9:	missionName = "UI_ERT_016";	break;
		case DefineEnum.GAMEINFO_MIS.MTM:	missionName = "UI_ERT_017";	break;
		}


		_text_missionName.text = _gWork.localKingText.GetLocaliseText( missionName, (int)_gWork.language );
		// The star key is built from the first catch-ranking entry in three digits, so 7 gives
		// "OT_STR_007".
		_text_starName.text = _gWork.localKingText.GetLocaliseText( "OT_STR_" + siMission.u32CatchRanking[0].ToString("000"), (int)_gWork.language );
		//	日本語の場合、名前の後ろに「星」をつける
		if( _gWork.language == LANGUAGE.JAPANESE	)
		{
			_text_starName.text += "星";
		}

		// Alignment and clear-time colours are set on every call because the star window is shared
		// by MTM and ShowEternal, which change them.
		_text_missionName.alignment = TextAnchor.MiddleRight;
		_text_starName.alignment = TextAnchor.MiddleRight;

		//	　むっ、無双星
		if( missionNo == GAMEINFO_MIS.MTM )
		{
			_text_starName.text = _gWork.localKingText.GetLocaliseText( "OT_CNS_010", (int)_gWork.language );
			_text_starName.alignment = TextAnchor.MiddleCenter;
			_text_missionName.alignment = TextAnchor.MiddleCenter;
		}

		var units = StringHelper.GetDiplayKatariSizeUnit( siMission.u32ClearSize );
		_text_katamariSize.text = StringHelper.ConvertSizeToStringNoSize( units );

		_text_clearTime.text = _gManager.GetDisplayTime( siMission.u32ClearTime );
		// An empty display time shows the dash placeholder in ColorDisable. Otherwise the normal
		// colours are restored, undoing what ShowEternal sets.
		if( string.IsNullOrEmpty( _text_clearTime.text ) )
		{
			_text_clearTime.text = _none_text;
			_text_clearTime.color = ColorDisable;
			_text_title_clearTime.color = ColorDisable;
		}
		else
		{
			_text_clearTime.color = Color.white;
			_text_title_clearTime.color = colorTitle;
		}
		_text_countMono.text = siMission.u32ClearCatchCount.ToString() + _gWork.localKingText.GetLocaliseText( "UI_SYS_056", (int)_gWork.language );
		
		// Each u8CatchRankName value picks one of these three keys, so it must be 0 to 2; a larger
		// value throws IndexOutOfRangeException.
		string [] rank_num = new string [] { "UI_SYS_077", "UI_SYS_078", "UI_SYS_079"};
		_text_rank1_num.text = _gWork.localKingText.GetLocaliseText( rank_num[siMission.u8CatchRankName[0]], (int)_gWork.language );
		_text_rank2_num.text = _gWork.localKingText.GetLocaliseText( rank_num[siMission.u8CatchRankName[1]], (int)_gWork.language );
		_text_rank3_num.text = _gWork.localKingText.GetLocaliseText( rank_num[siMission.u8CatchRankName[2]], (int)_gWork.language );

		// A category of 0 marks an empty slot: rank 1 shows a dotted line, while ranks 2 and 3 are
		// blanked along with their number texts, overwriting what was set just above. Any other
		// category, such as 12, reads key "OT_CTG_012".
		if( siMission.u8CatchRankCategory[0] == 0 ) {		_text_rank1.text = "・・・・・・・・";	}
		else {		_text_rank1.text = _gWork.localKingText.GetLocaliseText( "OT_CTG_" + siMission.u8CatchRankCategory[0].ToString("000"), (int)_gWork.language );	}
		if( siMission.u8CatchRankCategory[1] == 0 ) {		_text_rank2.text = string.Empty;	_text_rank2_num.text = string.Empty;	}
		else {		_text_rank2.text = _gWork.localKingText.GetLocaliseText( "OT_CTG_" + siMission.u8CatchRankCategory[1].ToString("000"), (int)_gWork.language );	}
		if( siMission.u8CatchRankCategory[2] == 0 ) {		_text_rank3.text = string.Empty;	_text_rank3_num.text = string.Empty;	}
		else {		_text_rank3.text = _gWork.localKingText.GetLocaliseText( "OT_CTG_" + siMission.u8CatchRankCategory[2].ToString("000"), (int)_gWork.language );	}
	}

	void ShowConstellation( SI_MISSION siMission, GAMEINFO_MIS missionNo )
	{
		_go_windowConstellation.SetActive( true );

		_text_constellationName.text = SelectManager.GetConstellationName( _gWork, missionNo );
		_text_constellationRate.text = SelectManager.GetConstellationRate( missionNo, _gWork, (int)siMission.u16CatchCount_B, false, string.Empty, string.Empty );
		var units = StringHelper.GetDiplayKatariSizeUnit( siMission.u32ClearSize );
		_text_katamriSize.text = StringHelper.ConvertSizeToStringNoSize( units );
		_text_constellationCountMono.text = siMission.u32ClearCatchCount.ToString() + _gWork.localKingText.GetLocaliseText( "UI_SYS_056", (int)_gWork.language );
	}

	void ShowHokkyokusei( SI_MISSION siMission, GAMEINFO_MIS missionNo )
	{
		_go_windowHokkyokusei.SetActive( true );
		var units = StringHelper.GetDiplayKatariSizeUnit( siMission.u32ClearSize );
		// Exactly 10 m shows "10m / 10m". Any other size prints its metre and centimetre parts, so
		// 7 and 35 give "7m35cm / 10m" and 12 and 0 give "12m0cm / 10m".
		if(  units["m"] == 10 && units["cm"] == 0 )
		{
			_text_hokkyokuKatamariSize.text = "10m / 10m" ;
		}
		else
		{
			_text_hokkyokuKatamariSize.text = units["m"] + "m" + units["cm"] + "cm / 10m" ;
		}
		_text_hokkyokuMonoCount.text = siMission.u32ClearCatchCount.ToString() + _gWork.localKingText.GetLocaliseText( "UI_SYS_056", (int)_gWork.language );
	}


	void ShowKumaUsi( SI_MISSION siMission, GAMEINFO_MIS missionNo )
	{

		_go_windowKumaUsi.SetActive( true );

		string resultName = string.Empty;
		string resultSize = string.Empty;

		// u8Name_A selects the bear or bull entry, whose resultName and resultSize are text keys
		// localized below; for any other mission both stay empty.
		switch( missionNo )
		{
		case GAMEINFO_MIS.URSA:
			var dataBear = SelectManager.GetBearData( siMission.u8Name_A );
			resultName = dataBear.resultName;
			resultSize = dataBear.resultSize;
			break;
		case GAMEINFO_MIS.TAURUS:
			var dataCow = SelectManager.GetCowData( siMission.u8Name_A );
			resultName = dataCow.resultName;
			resultSize = dataCow.resultSize;
			break;
		}


		_text_kumaUsiName.text = SelectManager.GetConstellationName( _gWork, missionNo );
		_text_kumaUsiMonoName.text = _gWork.localKingText.GetLocaliseText( resultName, (int)_gWork.language );
		_text_kumaUsiMonoSize.text = _gWork.localKingText.GetLocaliseText( resultSize, (int)_gWork.language );
		var units = StringHelper.GetDiplayKatariSizeUnit( siMission.u32ClearSize );
		_text_kumaUsiKatamariSize.text = StringHelper.ConvertSizeToStringNoSize( units );
		_text_kumaUsiCountMono.text = siMission.u32ClearCatchCount.ToString() + _gWork.localKingText.GetLocaliseText( "UI_SYS_056", (int)_gWork.language );
	}


	void ShowEternal( SI_MISSION siMission, GAMEINFO_MIS missionNo )
	{
		// Reuses the star window without setting alignment, so its texts keep whatever the last
		// ShowStarMake call left.
		_go_windowStar.SetActive( true );
		string missionName = string.Empty;
		switch( missionNo )
		{
		case GAMEINFO_MIS.ETERNAL1:	missionName = "UI_ERT_030";	break;
		case GAMEINFO_MIS.ETERNAL2:	missionName = "UI_ERT_031";	break;
		case GAMEINFO_MIS.ETERNAL3:	missionName = "UI_ERT_032";	break;
		default:
			missionName = "UI_ERT_030";	break;
		}

		_text_missionName.text = _gWork.localKingText.GetLocaliseText( missionName, (int)_gWork.language );
		_text_starName.text = _gWork.localKingText.GetLocaliseText( "OT_STR_" + siMission.u32CatchRanking[0].ToString("000"), (int)_gWork.language );
		//	日本語の場合、名前の後ろに「星」をつける
		if( _gWork.language == LANGUAGE.JAPANESE	)
		{
			_text_starName.text += "星";
		}

		var units = StringHelper.GetDiplayKatariSizeUnit( siMission.u32ClearSize );
		_text_katamariSize.text = StringHelper.ConvertSizeToStringNoSize( units );

		// The clear time is not read here; the placeholder and disabled colours are always shown.
		_text_clearTime.text = _none_text;
		_text_clearTime.color = ColorDisable;
		_text_title_clearTime.color = ColorDisable;
		_text_countMono.text = siMission.u32ClearCatchCount.ToString() + _gWork.localKingText.GetLocaliseText( "UI_SYS_056", (int)_gWork.language );
		
		// Rank lines follow the same rules as in ShowStarMake.
		string [] rank_num = new string [] { "UI_SYS_077", "UI_SYS_078", "UI_SYS_079"};
		_text_rank1_num.text = _gWork.localKingText.GetLocaliseText( rank_num[siMission.u8CatchRankName[0]], (int)_gWork.language );
		_text_rank2_num.text = _gWork.localKingText.GetLocaliseText( rank_num[siMission.u8CatchRankName[1]], (int)_gWork.language );
		_text_rank3_num.text = _gWork.localKingText.GetLocaliseText( rank_num[siMission.u8CatchRankName[2]], (int)_gWork.language );

		if( siMission.u8CatchRankCategory[0] == 0 ) {		_text_rank1.text = "・・・・・・・・";	}
		else {		_text_rank1.text = _gWork.localKingText.GetLocaliseText( "OT_CTG_" + siMission.u8CatchRankCategory[0].ToString("000"), (int)_gWork.language );	}
		if( siMission.u8CatchRankCategory[1] == 0 ) {		_text_rank2.text = string.Empty;	_text_rank2_num.text = string.Empty;	}
		else {		_text_rank2.text = _gWork.localKingText.GetLocaliseText( "OT_CTG_" + siMission.u8CatchRankCategory[1].ToString("000"), (int)_gWork.language );	}
		if( siMission.u8CatchRankCategory[2] == 0 ) {		_text_rank3.text = string.Empty;	_text_rank3_num.text = string.Empty;	}
		else {		_text_rank3.text = _gWork.localKingText.GetLocaliseText( "OT_CTG_" + siMission.u8CatchRankCategory[2].ToString("000"), (int)_gWork.language );	}
	}
}
