/*
 * Runs a menu panel: Awake clears and hides its texts, dialog and guides, and Start builds a
 * render texture for _uiMonoCamera. Mode methods swap the title or the earth panel, while
 * EnableContent and DisplayDialog choose texts and a picture for a mission. A second dialog offers
 * the normal or eternal version of selectedMission. The choice is stored only as which of two
 * texts wears the enabled colour, and UpdateEternalDialog moves it and reports the outcome.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICommon : MonoBehaviour {

	/// <summary>
	/// Result of UpdateEternalDialog: EXIT on cancel, NORMAL or ETERNAL on confirm, WAIT otherwise
	/// or while importPbManager.UpdatePbImport returns true.
	/// </summary>
	public enum ETERNAL_DIALOG_STATE{

		EXIT,
		NORMAL,
		ETERNAL,
		WAIT
	}

	[SerializeField]
	private Text _text_content;

    [SerializeField]
    public Text _text_title;

    [SerializeField]
	public Text _text_contentDetail;

	[SerializeField]
	private Text _text_contentKumaOusi;
	
	[SerializeField]
	public GameObject _go_dialog;
	
	[SerializeField]
	private UIMonoCamera _uiMonoCamera;
	
	[SerializeField]
	private RenderTexture _renderTexture;
	
	[SerializeField]
	private Camera _cameraMenu;
	
	[SerializeField]
	private GameObject _earchUI;
	
	[SerializeField]
	public Image _image_hokkyokusei;
	
	[SerializeField]
	private Image _image_eternalDialog;

	[SerializeField]
	public RawImage _rImage_mono;

	[SerializeField]
	private Text _text_normal;
	[SerializeField]
	private Text _text_eternal;

	[SerializeField]
	private GameObject _go_moonMode;
	[SerializeField]
	private GameObject _go_dialogMode;
	[SerializeField]
	private GameObject _go_noMoonMode;
	[SerializeField]
	private GameObject _go_LButtonGuide;
	[SerializeField]
	private GameObject _go_RButtonGuide;

	[SerializeField]
	private LREffector _lrEffector;

	[SerializeField]
	private Texture2D _tex_kani;
	[SerializeField]
	private Texture2D _tex_hakutyou;
	[SerializeField]
	private Texture2D _tex_kanmuri;
	[SerializeField]
	private Texture2D _tex_uo;
	[SerializeField]
	private Texture2D _tex_otome;
	[SerializeField]
	private Texture2D _tex_futago;

	[SerializeField]
	private Texture2D _tex_hokkyoku;

	[SerializeField]
	private Texture2D[] _tex_ooguma;
	[SerializeField]
	private Texture2D[] _tex_ousi;

	/// <summary>
	/// Returns the serialized array itself, not a copy, viewed as Texture[] through array
	/// covariance; storing a non-Texture2D element into it would throw.
	/// </summary>
	public Texture[] GetTexOoguma(){
		return _tex_ooguma;
	}

	public Texture[] GetTexOusi(){
		return _tex_ousi;
	}

    /// <summary>
    /// Taken in Awake from the two option texts; the eternal dialog compares text colours against
    /// these to know which option is selected.
    /// </summary>
    private Color _color_enable;
	private Color _color_disable;
	
	private GlobalWork _gWork;
	private MyGame.InputController _input;

	private GameObject _go_displayedMono;

	private VSButtonClick btnClick;

	/// <summary>
	/// Read by UpdateEternalDialog as the normal option, and the eternal mission is derived from
	/// it.
	/// </summary>
	[System.NonSerialized]
	public DefineEnum.GAMEINFO_MIS selectedMission;

	void Awake() {
		_gWork = GlobalWork.Instance;
		_input = MyGame.InputController.Instance;
       
        _text_content.text = string.Empty;
		_text_contentDetail.text = string.Empty;
		_text_contentKumaOusi.text = string.Empty;

		_go_dialog.SetActive(false);
		_earchUI.SetActive(false);
		_image_eternalDialog.gameObject.SetActive(false);
		_go_dialogMode.SetActive(false);
		
		 // The normal text must start in the enabled colour and the eternal text in the disabled
		 // one, since these become the two selection states.
		 _color_enable = _text_normal.color;
		 _color_disable = _text_eternal.color;

		// disallow _cameraMenu to render HUD-Prop layer objects
		_cameraMenu.cullingMask &= ~(1 << LayerMask.NameToLayer("HUDProp"));

		// VSButtonClick must sit on this same object; UpdateEternalDialog reads its ClickIndex
		// without a null check.
		btnClick = GetComponent<VSButtonClick>();
	}

	IEnumerator Start () {
		
		UpdateGuide();
		yield return null;
		
		// 256 by 256 pixels with a 24-bit depth buffer, shared by the camera's output and
		// _rImage_mono.
		_texture = new RenderTexture(256, 256, 24);
		_uiMonoCamera.SetTargetTextureDonotAddCamera(_texture);
		_rImage_mono.texture = _texture;
	}

	void UpdateGuide(){

		_go_moonMode.SetActive(true);
	}

	public void EarchMode(){

		DisableContent();
		_earchUI.SetActive(true);
		
		UpdateGuide();
	}
	public void OujiStarMode(){

		DisableContent();
        _text_title.text = _gWork.localKingText.GetLocaliseText("UI_PRN_001", (int)_gWork.language);
	}
	public void KinokoMode(){

		DisableContent();
        _text_title.text = _gWork.localKingText.GetLocaliseText("UI_MSH_001", (int)_gWork.language);
	}

	public void Clear(){
		_earchUI.SetActive(false);
	}
	/// <summary>
	/// Plays the LR effector for keyMap to completion and only then hides the earth panel.
	/// </summary>
	public void Clear(MyGame.InputStatus.KeyMap keyMap){
		StartCoroutine(ClearCoroutine(keyMap));
	}
	private IEnumerator ClearCoroutine(MyGame.InputStatus.KeyMap keyMap){
		
		yield return StartCoroutine(_lrEffector.StartEffector(keyMap));
		Clear();
	}

	public void DisableContent(){
		
		_text_content.enabled = false;
		_text_contentDetail.enabled = false;
		_text_contentKumaOusi.enabled = false;
		_go_dialog.SetActive(false);
		
		if(_go_displayedMono != null) {

			Destroy(_go_displayedMono);			
		}
	}

	public void EnableContent(EarchObject eObject){
		
		_text_content.enabled = true;
		_text_content.text = _gWork.localKingText.GetLocaliseText(eObject.textID, (int)_gWork.language);

		_text_contentDetail.enabled = true;
		_text_contentKumaOusi.enabled = false;

		// URSA and TAURUS also show the extra text; the listed constellations and NORTH_STAR show
		// only the dialog; any other mission gets no dialog. The detail text ends up enabled in
		// every case.
		if(eObject.missionNo == DefineEnum.GAMEINFO_MIS.URSA){

			_text_contentKumaOusi.enabled = true;
			
			DisplayDialog(eObject);
		}
		else if(eObject.missionNo == DefineEnum.GAMEINFO_MIS.TAURUS){

			_text_contentKumaOusi.enabled = true;
			
			DisplayDialog(eObject);
		}
		else if(eObject.missionNo == DefineEnum.GAMEINFO_MIS.GEMINI ||
				eObject.missionNo == DefineEnum.GAMEINFO_MIS.TRIANGLUM ||
				eObject.missionNo == DefineEnum.GAMEINFO_MIS.VIRGO ||
				eObject.missionNo == DefineEnum.GAMEINFO_MIS.CORONA ||
				eObject.missionNo == DefineEnum.GAMEINFO_MIS.PISCES ||
				eObject.missionNo == DefineEnum.GAMEINFO_MIS.CYGNUS){

			_text_contentDetail.enabled = true;

			DisplayDialog(eObject);
		}
		else if(eObject.missionNo == DefineEnum.GAMEINFO_MIS.NORTH_STAR){
			DisplayDialog(eObject);
		}
		
		_text_contentDetail.enabled = true;
	}
	
	private void DisplayDialog(EarchObject eObject){
		
		// Defaults to showing _rImage_mono and hiding _image_hokkyokusei; NORTH_STAR swaps them.
		_go_dialog.SetActive(true);
		_rImage_mono.gameObject.SetActive(true);
		_image_hokkyokusei.gameObject.SetActive(false);
        
        // URSA, TAURUS and missions with no case below keep whatever texture _rImage_mono already
        // has, such as the render texture from Start.
        if(eObject.missionNo == DefineEnum.GAMEINFO_MIS.URSA || eObject.missionNo == DefineEnum.GAMEINFO_MIS.TAURUS){
        }
        else if(eObject.missionNo == DefineEnum.GAMEINFO_MIS.NORTH_STAR){
            
            _rImage_mono.gameObject.SetActive(false);
			_image_hokkyokusei.gameObject.SetActive(true);
        }else{

            switch(eObject.missionNo){
                
                case DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_13://グランドスタッフスター
                case DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_20://グランパ
                    
                    break;

                case DefineEnum.GAMEINFO_MIS.CANCER:
                    _rImage_mono.texture = _tex_kani;
                    break;

                case DefineEnum.GAMEINFO_MIS.CYGNUS:
                    _rImage_mono.texture = _tex_hakutyou;
                    break;

                case DefineEnum.GAMEINFO_MIS.CORONA:
                    _rImage_mono.texture = _tex_kanmuri;
                    break;

                case DefineEnum.GAMEINFO_MIS.PISCES:
                    _rImage_mono.texture = _tex_uo;
                    break;
                    
                case DefineEnum.GAMEINFO_MIS.VIRGO:
                    _rImage_mono.texture = _tex_otome;
                    break;

                case DefineEnum.GAMEINFO_MIS.GEMINI:
                    _rImage_mono.texture = _tex_futago;
                    break;

                case DefineEnum.GAMEINFO_MIS.NORTH_STAR:
                    _rImage_mono.texture = _tex_hokkyoku;
                    break;
            }
        }
	}

	public bool DisplayingEternalDialog(){

		return _image_eternalDialog.gameObject.activeSelf;
	}
	
	/// <summary>
	/// Opening always resets the choice to the normal option and swaps the guide objects for the
	/// dialog-mode guide.
	/// </summary>
	public void DisplayEternalDialog(){
		
		_image_eternalDialog.gameObject.SetActive(true);
		_text_normal.color = _color_enable;
		_text_eternal.color = _color_disable;

		_go_moonMode.SetActive(false);
		_go_noMoonMode.SetActive(false);
		_go_dialogMode.SetActive(true);
		
		_go_LButtonGuide.SetActive(false);
		_go_RButtonGuide.SetActive(false);
	}
	
	/// <summary>
	/// UpdateGuide only activates _go_moonMode, so _go_noMoonMode is left as it was.
	/// </summary>
	public void HideEternalDialog(){
		
		_image_eternalDialog.gameObject.SetActive(false);
		_text_content.enabled = true;
		_text_contentDetail.enabled = true;
		
		UpdateGuide();
		_go_dialogMode.SetActive(false);
		_go_LButtonGuide.SetActive(true);
		_go_RButtonGuide.SetActive(true);
	}
	
	public ETERNAL_DIALOG_STATE UpdateEternalDialog(){

		// While the import manager's update returns true, this frame's input is left to it and
		// nothing below runs.
		if (importPbManager.UpdatePbImport(_input)) return ETERNAL_DIALOG_STATE.WAIT;
		
		DefineEnum.GAMEINFO_MIS eMission = PMod.PModUtil.EternalVersion(selectedMission).Value;
		bool onHoverMissionChange = false;

		// A click with index 0 picks normal, any other index eternal. Clicking the option already
		// highlighted leaves the normal colour unchanged, which sets onHoverMissionChange and
		// confirms it below. ClickIndex is reset to -1 so a click is handled once.
		if(_image_eternalDialog.gameObject.activeSelf && btnClick.ClickIndex >= 0){

			SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2);

			Color prev = _text_normal.color;

			_text_normal.color = btnClick.ClickIndex == 0 ? _color_enable : _color_disable;
			_text_eternal.color = btnClick.ClickIndex != 0 ? _color_enable : _color_disable;

			onHoverMissionChange = _text_normal.color == prev;

			btnClick.ClickIndex = -1;
		}
		// Left or Right toggles the two options and hovers the matching mission: the eternal one
		// when moving off normal, selectedMission otherwise.
		if(_input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Left) || _input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Right)){
			SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2);
			
			// 選択状態切り替え
			if(_text_normal.color.Equals(_color_enable)){
				
				overworld.HoverMission(eMission);
				
				_text_normal.color = _color_disable;
				_text_eternal.color = _color_enable;
			}
			else{
				
				overworld.HoverMission(selectedMission);

				_text_normal.color = _color_enable;
				_text_eternal.color = _color_disable;
			}
		}
		// Cancel is checked before confirm, so pressing both returns EXIT; if eternal was
		// highlighted, the hover returns to selectedMission first.
		if(_input.IsChancel(0)){

			if(_text_eternal.color.Equals(_color_enable)){
				overworld.HoverMission(selectedMission);
			}

			SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 0);
			return ETERNAL_DIALOG_STATE.EXIT;
		}
		else if(_input.IsSelectDown() || onHoverMissionChange){
			SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1);
			
			if(_text_normal.color.Equals(_color_enable)){

				return ETERNAL_DIALOG_STATE.NORMAL;
			}
			else{

				return ETERNAL_DIALOG_STATE.ETERNAL;
			}
		}
		else{

			return ETERNAL_DIALOG_STATE.WAIT;
		}

	}
	
    /// <summary>
    /// Field initializers run when the component object is created, so these singletons are
    /// captured before Awake.
    /// </summary>
    PMod.Overworld.PModOverworld overworld = PMod.Overworld.PModOverworld.Instance;
    PMod.Overworld.ImportPbManager importPbManager = PMod.Overworld.ImportPbManager.Instance;

    RenderTexture _texture;
}
