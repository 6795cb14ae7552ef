/*
 * Runs a debug menu whose button handlers overwrite shared game state held in the GlobalWork
 * singleton, call into the native simulation, and report each change as a message in _text. Awake
 * caches GlobalWork and hides the debug camera and canvas, so the menu starts closed, and
 * DisplaingDebugMenu reads whether it is open from the canvas. OnSetSelectable is called as items
 * gain selection and moves the cursor image onto them. Each of the two debug-mode flags is cleared
 * when read, so it is reported once until set again.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// デバッグメニュークラス
/// </summary>
public class GameDebug : Selector
{
	public Canvas _canvas;
	public Camera _camera;
	public GameObject _foucsTaget;
	public Text _text;
	MyGame.InputController _input;
	private GlobalWork _gWork;
    private GameDebugSelectable _gameDebugSelectable;

    /// <summary>
    /// Static, so every instance shares one FPS setting and it can be read without a reference;
    /// OnClickFPS flips it.
    /// </summary>
    static public bool canDisplayFPS;

	[SerializeField]
	Image _image_cursor;

	[SerializeField]
	GameDebugSelectable _test;
	/// <summary>
	/// Sets the order OnClickLanguage cycles through; the index wraps back to the first entry after
	/// the last.
	/// </summary>
	DefineEnum.LANGUAGE[] _languageS =
    {
	    DefineEnum.LANGUAGE.JAPANESE,
	    DefineEnum.LANGUAGE.ENGLISH,
	    DefineEnum.LANGUAGE.FRENCH,
	    DefineEnum.LANGUAGE.GERMAN,
	    DefineEnum.LANGUAGE.ITALIAN,
	    DefineEnum.LANGUAGE.SPANISH
    };

	bool _enableDebug = false;
	bool _disableDubug = false;
	/// <summary>
	/// Running display size kept only here, rising by 10 for each 1 passed to AddKatamariRadius; it
	/// starts at 0 and is never read back from the simulation, so it counts only this menu's
	/// increases.
	/// </summary>
	int _nowKatamariSize = 0;
	int _languageIndex = 0;
    /// <summary>
    /// True until the first OnSetSelectable call, which clears it instead of moving the cursor.
    /// </summary>
    private bool _posFG = true;

	void Awake()
	{
		_posFG = true;
		_gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		_camera.gameObject.SetActive(false);
		_canvas.gameObject.SetActive(false);
	}

	public void ResetDebugMode()
	{
		_enableDebug = false;
		_disableDubug = false;
	}

	/// <summary>
	/// Returns the flag and clears it in one step, so a caller polling every frame sees true only
	/// once each time it is set.
	/// </summary>
	public bool EnableDebugModeOnce()
	{
		var r = _enableDebug; _enableDebug = false; return r;
	}

	public bool DisableDebugModeOnce()
	{
		var r = _disableDubug; _disableDubug = false; return r;
	}

	public bool DisplaingDebugMenu()
	{
		var r = _canvas.gameObject.activeSelf;
		return r;
	}

	public void OnSetSelectable(ISelectable iSelectable)
	{
		// The cast throws InvalidCastException if any other ISelectable type is passed.
		_gameDebugSelectable = (GameDebugSelectable)iSelectable;
        if (_posFG)
        {
            _posFG = false;
        }
        else
        {
            _image_cursor.transform.position = _gameDebugSelectable.transform.position;
        }
    }

	public void OnClickAddTime()
	{
		// The code counts 1800 units per minute (OnClickSubTime divides by 1800 for its minute
		// display), so 30 * 1800 = 54000 is thirty minutes.
		_gWork.s32RemainTime = 30 * 1800;
		_text.text = " 残り時間を30分にした";
	}

	public void OnClickKatamariPlus()
	{
		SimulationNativeMethods.AddKatamariRadius(0, 1f);
		_nowKatamariSize += 10;
		// For example, after one 1cm click and one 10cm click the counter is 10 + 100 = 110 before
		// it is converted into display units.
		var dlist = StringHelper.GetDiplayKatariSizeUnit(_nowKatamariSize);
		string s = StringHelper.ConvertSizeToStringNoSize(dlist);
		_text.text = "1cm 塊を大きくした " + s;
	}
	public void OnClickKatamariPlus10()
	{
		SimulationNativeMethods.AddKatamariRadius(0, 10f);
		_nowKatamariSize += 100;
		var dlist = StringHelper.GetDiplayKatariSizeUnit(_nowKatamariSize);
		string s = StringHelper.ConvertSizeToStringNoSize(dlist);
		_text.text = "10cm 塊を大きくした " + s;
	}
	public void OnClickKatamariPlus100()
	{
		SimulationNativeMethods.AddKatamariRadius(0, 100f);
		_nowKatamariSize += 1000;
		var dlist = StringHelper.GetDiplayKatariSizeUnit(_nowKatamariSize);
		string s = StringHelper.ConvertSizeToStringNoSize(dlist);
		_text.text = "100cm 塊を大きくした " + s;
	}

	public void OnClickKatamariPlus10m()
	{
		SimulationNativeMethods.AddKatamariRadius(0, 1000f);
		_nowKatamariSize += 10000;
		var dlist = StringHelper.GetDiplayKatariSizeUnit(_nowKatamariSize);
		string s = StringHelper.ConvertSizeToStringNoSize(dlist);
		_text.text = "10m 塊を大きくした " + s;
	}

	public void OnClickKatamariMinus()
	{
		// Shrinks the radius directly in GlobalWork rather than through the native call, and
		// clamps it to at least 0.1: 0.15 becomes 0.05 and is raised to 0.1. _nowKatamariSize is
		// left unchanged.
		_gWork.katamariRadius[0] -= 0.1f;
		if(_gWork.katamariRadius[0] <= 0.1f)
		{
			_gWork.katamariRadius[0] = 0.1f;
		}
		_text.text = " 塊を小さくした。";
	}

	public void OnClickSubTime()
	{
		// Takes off one minute but never goes below one minute: 2500 drops to 700, is raised to
		// 1800 and is shown as 1分.
		_gWork.s32RemainTime -= 1800;
		if(_gWork.s32RemainTime < 1800)
		{
			_gWork.s32RemainTime = 1800;
		}
		_text.text = " 残り時間を減らした。残り " + (_gWork.s32RemainTime / 1800) + "分";
	}
	public void OnClick10Time()
	{
		// 180 is a tenth of the 1800-per-minute scale.
		_gWork.s32RemainTime = 180;
		_text.text = " 残り時間を数秒にした";
	}

	public void OnClickCountBPlus()
	{
		GlobalWork global = SingletonMonoBehaviour<GlobalWork>.Instance;
		global.u16CatchCountB = 999;
		_text.text = "疑似的に獲得個数を999個にした";
	}


	public void OnClickFPS()
	{
		canDisplayFPS = canDisplayFPS ? false : true;
		_text.text = "FPSを非表示にした";
		if (canDisplayFPS)
		{
			_text.text = "FPSを表示した";
		}

	}
	public void OnClickMission()
	{
		_text.text = "ミッション全開放した";
		// Every mission gets the same cleared values; the int overload of Random.Range excludes
		// its upper bound, so u16CatchCount_B lands in 10..100.
		foreach (SI_MISSION mission in _gWork.siMission)
		{
			mission.u16ClearCount = 1;
			mission.u16CatchCount_B = (ushort)Random.Range(10,101);
			mission.u8Name_A = 468;
			mission.u32ClearSize = Random.Range(100, 10000);
			mission.u32ClearCatchCount = Random.Range(100, 300);
			mission.u32ClearTime = Random.Range(100, 300);
			mission.u32CatchRanking[0] = 2;
			mission.u8Rating = 4;
			mission.u8SwAppear = 1;
			mission.u8CatchRankCategory[0] = 3;
			mission.u8CatchRankCategory[1] = 6;
			mission.u8CatchRankCategory[2] = 9;
			mission.u32FallenStarTime = Random.Range(100, 300);
			mission.u8FallenStarName = 3;
			mission.u8FallenStarCount = 1;
		}
		// These overrides run after the loop so missions 17 and 19 keep their own name and rating;
		// the list needs at least 20 entries or these indexes throw.
		_gWork.siMission[17].u8Name_A = 1242;
		_gWork.siMission[19].u8Name_A = 486;
		_gWork.siMission[17].u8Rating = 2;
		_gWork.siMission[19].u8Rating = 2;
		_gWork.siGame.u8SwAllClear = 1;
		// FindObjectOfType returns null when no active EarchRotator exists, hence the check before
		// calling Start again.
		EarchRotator tween = FindObjectOfType<EarchRotator>();
		if (tween != null)
		{
			tween.Start();
		}
	}
	public void OnClickFirstMoon()
	{
		_text.text = "「月をつくる」のクリア回数０にした";
		_gWork.siMission[10].u16ClearCount = 0;
	}

	public void OnClickFirstHokkyokusei()
	{
		_text.text = "「北極星をつくる」のクリア回数０にした";
		_gWork.siMission[21].u16ClearCount = 0;
	}

	public void OnClickGetMonoDebugOn()
	{
		_text.text = "ポーズ時のモノが順番に出るようにした";
		_gWork.isDebugPauseMono = true;
	}
	public void OnClick123()
	{
		_text.text = "SimulationNativeMethods.SetPreclearMode(1)";
		SimulationNativeMethods.SetPreclearMode(1);
	}

	public void OnClickLanguage()
	{
		// _languageIndex starts at 0 whatever the current language is, so the first click selects
		// ENGLISH; from SPANISH (index 5) it wraps to 0, JAPANESE.
		_languageIndex++;

		if (_languageIndex >= _languageS.Length)
			_languageIndex = 0;

		_gWork.language = _languageS[_languageIndex];

		// The message follows the language actually stored rather than the index.
		switch(_gWork.language)
		{
		case DefineEnum.LANGUAGE.ENGLISH : _text.text = "ENGLISH"; break;
		case DefineEnum.LANGUAGE.FRENCH : _text.text = "FRENCH"; break;
		case DefineEnum.LANGUAGE.GERMAN: _text.text = "GERMAN"; break;
		case DefineEnum.LANGUAGE.ITALIAN: _text.text = "ITALIAN"; break;
		case DefineEnum.LANGUAGE.JAPANESE: _text.text = "JAPANESE"; break;
		case DefineEnum.LANGUAGE.SPANISH: _text.text = "SPANISH"; break;
		case DefineEnum.LANGUAGE.TAIWAN: _text.text = "TAIWAN"; break;
		default : break;
		}
	}
    public void OnClickItem()
    {
        // The loop runs to the array's length, so every item slot is marked obtained whatever the
        // array's size.
        for (int i = 0; i < _gWork.siGame.u8SwItem.Length; i++)
        {
            _gWork.siGame.u8SwItem[i] = 1;
        }
        _text.text = "アイテムを全部入手した。（プレゼントのこと）";
    }

    public void OnClickMono()
    {
        for (int i = 0; i < _gWork.siGame.u8SwMonoCatch.Length; i++)
        {
            _gWork.siGame.u8SwMonoCatch[i] = 1;
        }
        _text.text = "素敵コレクションのモノを解放した。";
    }

    public void OnClickItoko()
    {
        for (int i = 0; i < _gWork.siGame.oujiArray.Length; i++)
        {
            _gWork.siGame.oujiArray[i] = 1;
        }
        _text.text = "従兄弟を解放した。";
    }

    public void OnClickMaxStarDust()
    {
        _gWork.siGame.u16StarDustCount = GlobalManager.MAX_STAR_DUST;
        _text.text = "星クズを最大数にした。";
    }

    public void OnClickAchievementClear()
    {
        AchievementManager.AllClearAchievement();
        _text.text = "実績をクリアーしました";
    }
}
