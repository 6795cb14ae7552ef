/*
 * Runs the menu overlay's guides, title and save caution, plus a records table that occupies the
 * yes/no/cancel guide's slot. Start builds the table while that guide is briefly active, and
 * OnEnable resets to the menu guide each time the object is shown. While the yes/no/cancel guide
 * is active, Update passes pad input to the table. Hide plays an exit effect with the key map from
 * SetKeyMap, so SetKeyMap should come first, or the default key map value is used. Hide then hides
 * everything and deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using MyGame;
using UnityEngine;
using UnityEngine.UI;

public class UIOujiStar : MonoBehaviour
{
    [SerializeField] private GameObject _go_guide_menu = null;
    [SerializeField] public GameObject _go_guide_yesNoCancel = null;

    [SerializeField] private Text _text_menuTitle = null;
    [SerializeField] private Text _text_gameEnd = null;

    [SerializeField] private GameObject[] _go_guideMenu_LR_Button = null;
    [SerializeField] private GameObject[] _go_guideYesNoCancel_LR_Button = null;

    [SerializeField] private Text[] _text_back;

    [SerializeField] private GameObject _save_caution = null;

    [SerializeField] private LREffector _lrEffector = null;
    [SerializeField] private Image _image_gameEnd = null;
    [SerializeField] private Color _color_disable;

    private GlobalWork _gWork;
    private InputController _input = null;

    private InputStatus.KeyMap _keyMap;

    // The practice mod's records table: it takes the yes/no/cancel guide's place while the menu is up.
    private PMod.Overworld.StatsTable _statsTable;

    // Start is called before the first frame update
    void Start()
    {
        _gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        _input = SingletonMonoBehaviour<InputController>.Instance;
        // The table takes over the guide's hints, which it finds while the guide is up.
        _go_guide_yesNoCancel.SetActive(true);
        _statsTable = new PMod.Overworld.StatsTable(this);
        _statsTable.SetVisbility(false);
        _go_guide_yesNoCancel.SetActive(false);

        _text_menuTitle.gameObject.SetActive(false);
        NiceCollection.isInitCursorPos = true;
    }

    void OnEnable()
    {
        _go_guide_menu.SetActive(true);
        _go_guide_yesNoCancel.SetActive(false);

        _text_menuTitle.gameObject.SetActive(true);
    }

    public void Hide()
    {
        StartCoroutine(StartDisable());
    }

    private IEnumerator StartDisable()
    {
        if (_lrEffector != null)
        {
            // Waiting for the effector coroutine keeps the guides visible until the effect
            // finishes.
            yield return StartCoroutine(_lrEffector.StartEffector(_keyMap));
        }

        if (_go_guide_menu != null)
        {
            _go_guide_menu.SetActive(false);
            _go_guide_yesNoCancel.SetActive(false);
            _text_menuTitle.gameObject.SetActive(false);
        }
        _statsTable.SetVisbility(false);

        // Deactivating the object comes last because it also stops coroutines running on this
        // component.
        this.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Table input is read only while the yes/no/cancel guide is active, which, with the menu
        // up, is where SetActiveGuide places the table.
        if (!_go_guide_yesNoCancel.activeSelf)
        {
            return;
        }
        if (_input.Pad(0).IsDown(PMod.Overworld.StatsTable.ADVANCE_RUN_GROUP))
        {
            _statsTable.AdvanceCategory();
        }
        float rightStickY = _input.Pad(0).GetAxis(InputStatus.StickMap.StickRight).y;
        // A dead zone of 0.3 ignores small tilts; beyond it the signed stick value goes to Scroll,
        // so the scroll direction follows the stick.
        if (Mathf.Abs(rightStickY) > 0.3f)
        {
            _statsTable.Scroll(rightStickY);
        }
    }

    public IEnumerator SaveLoadDescription()
    {
        // Half a second passes before the caution shows, and a further second passes before select
        // is read, so a select press in the first 1.5 seconds has no effect.
        yield return new WaitForSeconds(0.5f);
        _save_caution.SetActive(true);

        yield return new WaitForSeconds(1.0f);

        while (true)
        {
            yield return null;
            // Polled once per frame; a select press plays a common sound effect, hides the caution
            // and ends the coroutine.
            if (SingletonMonoBehaviour<InputController>.Instance.IsSelectDown())
            {
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 0);
                _save_caution.SetActive(false);
                break;
            }
        }
    }

    public void SetKeyMap(InputStatus.KeyMap keyMap)
    {
        _keyMap = keyMap;
    }

    public void SetTitle(OujiStarRotator.OBJECT_TYPE type)
    {
        _text_menuTitle.gameObject.SetActive(true);

        switch (type)
        {
            case OujiStarRotator.OBJECT_TYPE.HOME:
                _text_menuTitle.text = _gWork.localKingText.GetLocaliseText("UI_PRN_002", (int)_gWork.language);
                break;

            case OujiStarRotator.OBJECT_TYPE.BIRD:
                // The bird title spans two lines: the name, then a smaller line opened by a slash,
                // upper-cased for any language index other than 0.
                string	text = _gWork.localKingText.GetLocaliseText("UI_PRN_016", (int)_gWork.language);
                text += "\n";
	            text += "<size=36>/ ";
			    if ((int)_gWork.language != 0)
                    text += _gWork.localKingText.GetLocaliseText("UI_SYS_206", (int)_gWork.language).ToUpper();
			    else	
                    text += _gWork.localKingText.GetLocaliseText("UI_SYS_206", (int)_gWork.language);

			    text += "</size>";
                _text_menuTitle.text = text;
			    // Line spacing is set only in this case, so titles set later keep 0.6 until
			    // something else changes it.
			    _text_menuTitle.lineSpacing = (0.6f);
                break;

            case OujiStarRotator.OBJECT_TYPE.TREE:
                _text_menuTitle.text = _gWork.localKingText.GetLocaliseText("UI_PRN_009", (int)_gWork.language);
                break;
            case OujiStarRotator.OBJECT_TYPE.STAR:
                _text_menuTitle.text = _gWork.localKingText.GetLocaliseText("UI_PRN_008", (int)_gWork.language);
                break;
            case OujiStarRotator.OBJECT_TYPE.SOUND:
                _text_menuTitle.text = _gWork.localKingText.GetLocaliseText("UI_PRN_010", (int)_gWork.language);
                break;
            case OujiStarRotator.OBJECT_TYPE.PRESENT:
                _text_menuTitle.text = _gWork.localKingText.GetLocaliseText("UI_PRN_007", (int)_gWork.language);
                break;
        }
        // Showing a title dims the game-end text and image with _color_disable; HideTitle sets
        // both back to white.
        _text_gameEnd.color = _color_disable;
        _image_gameEnd.color = _color_disable;
    }

    public void HideTitle()
    {
        if (_text_menuTitle)
        {
            _text_menuTitle.gameObject.SetActive(false);
        }

        if (_text_gameEnd)
        {
            _text_gameEnd.color = Color.white;
        }

        if (_image_gameEnd)
            _image_gameEnd.color = Color.white;
    }

    /// <summary>
    /// Hides the yes/no/cancel guide every time, so at most one guide is visible; with the menu up,
    /// the stats table shows in that guide instead of the menu guide.
    /// </summary>
    public void SetActiveGuide(bool fg)
    {
        _go_guide_menu.SetActive(fg);
        _go_guide_yesNoCancel.SetActive(false);
        if (fg)
        {
            // With fg true, ShowGuidYesNoCancel shows the first back label and turns the menu
            // guide off again, so the yes/no/cancel guide ends up active with the table in it.
            ShowGuidYesNoCancel();
        }
        _statsTable.SetVisbility(fg);
    }

    /// <summary>
    /// Both button arrays must be assigned, and every entry in them is shown or hidden together.
    /// </summary>
    public void SetActiveGuideLRButton(bool fg)
    {
        foreach (var one in _go_guideMenu_LR_Button)
        {
            one.SetActive(fg);
        }

        var temp = _go_guideYesNoCancel_LR_Button;
        foreach (var one in temp)
        {
            one.SetActive(fg);
        }
    }

    public void ShowGuideMenu()
    {
        _go_guide_menu.SetActive(true);
        _go_guide_yesNoCancel.SetActive(false);
    }

    public void ShowGuidYesNoCancel(int type = 0)
    {
        // Only the back label at index type is shown; a type outside the array's range leaves all
        // of them hidden.
        for (int j = 0; j < _text_back.Length; j++)
        {
            if (j == type)
                _text_back[j].gameObject.SetActive(true);
            else
                _text_back[j].gameObject.SetActive(false);
        }

        _go_guide_menu.SetActive(false);
        _go_guide_yesNoCancel.SetActive(true);
    }

}
