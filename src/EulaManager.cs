/*
 * Runs an agreement screen on a HUD canvas: it builds the body text from localized rows, lets the
 * pad move focus between a language dropdown, the scrolling text and agree/disagree buttons, and
 * records acceptance. Start remembers the current EventSystem and swaps in the one under the
 * canvas. Update remaps submit/cancel when the pad type changes, then runs ScrollTextInfo and
 * ChangeFocus, which share the time, isFirst and nowPos state. EulaAllArgeeEnd restores the saved
 * EventSystem and the starting language, and saves acceptance only on agree.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using MyGame;
using UnityEngine;
using Rewired;

public class EulaManager : MonoBehaviour {
	/// <summary>
	/// Maps each language to the column key read from eulaBx rows; TextChange indexes it with
	/// _gWork.language, so a language missing here throws KeyNotFoundException.
	/// </summary>
	private Dictionary<DefineEnum.LANGUAGE, string> languageString = new Dictionary<DefineEnum.LANGUAGE, string>();

	private ScrollRect scrollRect;

	private IJalriviaXlsx eulaBx;

	[SerializeField] private GameObject[] objEulaMes;

	[SerializeField] private Text[] arrText;

	[SerializeField] private EventSystem evMainSystem;

	[SerializeField] private GameObject LangSelect;

	[SerializeField] private GameObject AgreeButton;

	[SerializeField] private GameObject InfoText;

	[SerializeField] private GameObject InfoOn;

	[SerializeField] private GameObject DisagreeButton;

	private EventSystem backEventSystem;

	[SerializeField] private GameObject objLangeCursor;

	[SerializeField] private Scrollbar scrollbar;

	/// <summary>
	/// Last scrollbar value seen by ChangeFocus: 1 is the top and 0 the bottom. Focus leaves the
	/// text only when this equals one of those ends exactly.
	/// </summary>
	private float nowPos;	

	private float movPos;

	/// <summary>
	/// Selects both the label row and the row set in TextChange: 0 uses EULA_ rows, 1 uses
	/// STEAM_PP_ rows. Any other value indexes past labels.
	/// </summary>
	private int EulaMode;

	/// <summary>
	/// Set by EulaAllArgeeEnd so that Update stops polling input while the screen is torn down.
	/// </summary>
	private bool isEnd;

	/// <summary>
	/// Language at Start. It is written back to _gWork.language on exit, so a dropdown choice
	/// changes only what this screen shows.
	/// </summary>
	private DefineEnum.LANGUAGE langTmp;

	private bool isLangeActive;

	/// <summary>
	/// Starts at End, so the first CheckInput applies a mapping unless the pad also reports End.
	/// </summary>
	private MyGame.InputStatus.IconType iconType = MyGame.InputStatus.IconType.End;
	/// <summary>
	/// Remaps only when the icon type differs from the last one. The PS4 names depend on the
	/// language current at that moment, so a later language change does not remap them until the
	/// pad type changes again.
	/// </summary>
	private void CheckInput() {
		var newPadInfo = InputController.Instance.Pad(0).IconType;
		if (newPadInfo == iconType) {
			return;
		}

		iconType = newPadInfo;
		switch (iconType) {
			case InputStatus.IconType.PS4:
				if (_gWork.language == DefineEnum.LANGUAGE.JAPANESE) {
					standaloneInputModule.submitButton = "SubmitPS4";
					standaloneInputModule.cancelButton = "CancelPS4";
				} else {
					standaloneInputModule.submitButton = "SubmitPS4_EN";
					standaloneInputModule.cancelButton = "CancelPS4_EN";	
				}

				standaloneInputModule.UpdateModule();
				break;
			case InputStatus.IconType.Switch:
				standaloneInputModule.submitButton = "SubmitSwitch";
				standaloneInputModule.cancelButton = "CancelSwitch";
				standaloneInputModule.UpdateModule();
				break;
			default:
				standaloneInputModule.submitButton = "Submit";
				standaloneInputModule.cancelButton = "Cancel";
				standaloneInputModule.UpdateModule();
				break;
		}
	}

	GlobalWork _gWork;

	void Awake() {
		_gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		// Activating the canvas here lets Start find its EventSystem and input module with
		// GetComponentInChildren, which skips inactive objects by default.
		if (_gWork.manGame.hudController.objEulaCanvas) {
			_gWork.manGame.hudController.objEulaCanvas.SetActive(true);
		}
	}

	void Start () {
		//スタート時、ポジションを一番上に
		nowPos = 1;
		EulaMode = 1;

		languageString.Add(DefineEnum.LANGUAGE.JAPANESE, "jp");
		languageString.Add(DefineEnum.LANGUAGE.ENGLISH, "en");
		languageString.Add(DefineEnum.LANGUAGE.FRENCH, "fr");
		languageString.Add(DefineEnum.LANGUAGE.GERMAN, "de");
		languageString.Add(DefineEnum.LANGUAGE.ITALIAN, "it");
		languageString.Add(DefineEnum.LANGUAGE.SPANISH, "es");
		languageString.Add(DefineEnum.LANGUAGE.TAIWAN, "tc_tw");


		// Without the canvas every later step would throw, so the screen removes itself instead.
		if (_gWork.manGame.hudController.objEulaCanvas == null) {
			Destroy(gameObject);
			Debug.LogError("HudController ObjEulaCanvas Missing");
			return;
		}

		// Kept so EulaAllArgeeEnd can hand input back to the previous EventSystem.
		backEventSystem = EventSystem.current;
		EventSystem.current = _gWork.manGame.hudController.objEulaCanvas.GetComponentInChildren<EventSystem>();
		transform.SetParent(_gWork.manGame.hudController.objEulaCanvas.transform);
		standaloneInputModule = _gWork.manGame.hudController.objEulaCanvas.GetComponentInChildren<StandaloneInputModule>();
		
		SingletonMonoBehaviour<InputController>.Instance.Refresh();
		CheckInput();
		
		// SetParent keeps the world position by default, so local position and scale are reset to
		// sit at the canvas origin.
		RectTransform rect = GetComponent<RectTransform>();
		rect.localPosition = new Vector3(0, 0, 0);
		rect.localScale = new Vector3(1f, 1f, 1f);
		langTmp = _gWork.language;

		// Overwrites any serialized value with the canvas's EventSystem.
		evMainSystem = EventSystem.current;
		evMainSystem.SetSelectedGameObject(InfoText);

		scrollRect = InfoText.GetComponent<ScrollRect>();
		scrollRect.onValueChanged.AddListener(ChangePosition);

		if(eulaBx == null)
		{
			eulaBx = (IJalriviaXlsx)Resources.Load<ScriptableObject>("EULA_PP");
		}

		// The argument is ignored; TextChange reads _gWork.language, which equals langTmp here.
		TextChange((int)langTmp);

		dropdown = LangSelect.GetComponent<Dropdown>();
		// Assumes the dropdown option order matches the LANGUAGE enum order.
		dropdown.value = (int)langTmp;
		dropdown.RefreshShownValue();
	}
	bool isFirst = true;
	
	void Update () {
		if (!isEnd) {
			CheckInput();
			if (ScrollTextInfo()) {
				ChangeFocus();
			}
		}
	}

	public void ChangePosition(Vector2 value)
	{
	}

	public void SetPosition(float value) {
		scrollRect.verticalNormalizedPosition = value;
	}
	
	/// <summary>
	/// Runs only while the text is selected. After a direction press, the first repeat waits 0.4 s
	/// and later ones 0.02 s, and the frame that regains focus never moves. Example: Down held from
	/// idle sets time 0.4 and moves nothing; 0.4 s later Move(1) selects AgreeButton. It returns
	/// false only when Move ran, which skips ChangeFocus for that frame.
	/// </summary>
	bool ScrollTextInfo() {
		var bRet = true;
		// Leaving the text resets the repeat state, so returning to it starts the delay over.
		if (evMainSystem.currentSelectedGameObject != InfoText) {
			isFirst = true;
			isChangeFirst = true;
			time = 0;
			return bRet;
		}

		if (!InputController.Instance.Pad(0).IsPush(InputStatus.KeyMap.Up) &&
		    !InputController.Instance.Pad(0).IsPush(InputStatus.KeyMap.Down)) {
			// Releasing both keys clears the delay, including the 0.5 s set by ChangeFocus.
			time = 0;
		}

		time -= Time.deltaTime;
		if (time > 0) {
			return bRet;
		}

		if (isFirst == true) {
			time = 0.4f;
		}
		else{
			time = 0.02f;
		}
	
		if (InputController.Instance.Pad(0).IsPush(InputStatus.KeyMap.Up)) {
			isFirst = false;
			if (!isChangeFirst) {
				bRet = Move(0);
			}
		}
		else if (InputController.Instance.Pad(0).IsPush(InputStatus.KeyMap.Down)) {
			isFirst = false;
			if (!isChangeFirst) {
				bRet = Move(1);
			}
		}
		else {
			time = 0;
			isFirst = true;
		}
		isChangeFirst = false;
		
		return bRet;
	}
	private bool isChangeFirst;

	//入力時切り替え
	public void onScrollValueChange(Vector2 pos) {
		if (evMainSystem.currentSelectedGameObject == null || !evMainSystem.currentSelectedGameObject.name.Equals(InfoText.name)) 
			evMainSystem.SetSelectedGameObject(InfoText);
	}
	
	/// <summary>
	/// On a frame where the scrollbar moved it only records the new value, so one press cannot both
	/// scroll and change focus.
	/// </summary>
	void ChangeFocus(){

		if (scrollbar.value != nowPos) {
			nowPos  = scrollbar.value;
			return;
		}

		if (InputController.Instance.Pad(0).IsDown(InputStatus.KeyMap.Up)) {
			if (evMainSystem.currentSelectedGameObject == null) {
				evMainSystem.SetSelectedGameObject(InfoText);
				return;
			}

			if (evMainSystem.currentSelectedGameObject == LangSelect) {
				//変化なし
			}
			else if (evMainSystem.currentSelectedGameObject == AgreeButton) {
				evMainSystem.SetSelectedGameObject(InfoText);
			}
			else if (evMainSystem.currentSelectedGameObject == DisagreeButton) {
				evMainSystem.SetSelectedGameObject(AgreeButton);
			}
			else if (evMainSystem.currentSelectedGameObject == InfoText) {
				// Up leaves the text for the dropdown only when it is scrolled fully to the top.
				if(nowPos == 1) {
					evMainSystem.SetSelectedGameObject(LangSelect);
				}
			}
		}
		else if (InputController.Instance.Pad(0).IsDown(InputStatus.KeyMap.Down)) {
			if (evMainSystem.currentSelectedGameObject == null) {
				evMainSystem.SetSelectedGameObject(InfoText);
				return;
			}

			if (evMainSystem.currentSelectedGameObject == LangSelect) {
				// Also sets time to 0.5, which holds off ScrollTextInfo's jump while Down stays
				// pushed.
				evMainSystem.SetSelectedGameObject(InfoText);
				//数秒ボタンを押せないように
				time = 0.5f;
			}
			else if (evMainSystem.currentSelectedGameObject == AgreeButton) {
				evMainSystem.SetSelectedGameObject(DisagreeButton);
			}
			else if (evMainSystem.currentSelectedGameObject == DisagreeButton) {
				//変化なし
			}
			else if (evMainSystem.currentSelectedGameObject == InfoText) {
				// Down reaches the agree button only when the text is scrolled fully to the
				// bottom.
				if(nowPos == 0) {
					evMainSystem.SetSelectedGameObject(AgreeButton);
				}
			}
		}
		else if (InputController.Instance.IsSelectDown(0, false) || 	InputController.Instance.IsChancelDown(0, true)) {
			//変化なし
		}
		//左右でボタン移動
		else if (InputController.Instance.Pad(0).IsDown(InputStatus.KeyMap.Left) || InputController.Instance.Pad(0).IsDown(InputStatus.KeyMap.Right)) {
			// Left and Right both toggle between the two buttons.
			if (evMainSystem.currentSelectedGameObject == AgreeButton) {
				evMainSystem.SetSelectedGameObject(DisagreeButton);
			}
			else if (evMainSystem.currentSelectedGameObject == DisagreeButton) {
				evMainSystem.SetSelectedGameObject(AgreeButton);
			}
		}
		else if (InputController.Instance.Pad(0).IsDown(InputStatus.KeyMap.Y)) {
			// Y jumps straight to the language dropdown from the text or either button.
			if (evMainSystem.currentSelectedGameObject == InfoText || evMainSystem.currentSelectedGameObject == AgreeButton || evMainSystem.currentSelectedGameObject == DisagreeButton) {
				evMainSystem.SetSelectedGameObject(LangSelect);
			}
		}
		//言語コンボが一時停止した場合、イベントシステムがNULLになるので、選択状態に戻す
		else if (evMainSystem.currentSelectedGameObject == null) {
			// Restores focus to the dropdown and shows its cursor.
			evMainSystem.SetSelectedGameObject(LangSelect);
			if (!objLangeCursor.activeSelf) {
				objLangeCursor.SetActive(true);
			}
		}
		else if (evMainSystem.currentSelectedGameObject.name.Equals("Dropdown")) {
			if (!objLangeCursor.activeSelf) {
				objLangeCursor.SetActive(true);
			}
		}
	}	
	
	/// <summary>
	/// Direction 0 focuses the dropdown and any other value focuses the agree button. It always
	/// returns false.
	/// </summary>
	bool Move(int direction) {
		var bRet = false;
		
		//上キー入力
		if (direction == 0) {
			evMainSystem.SetSelectedGameObject(LangSelect);
		}
		//下キー入力
		else {
			evMainSystem.SetSelectedGameObject(AgreeButton);
		}
		bRet = false;

		return bRet;
	}
	
	public void EulaScrollMove(BaseEventData data)
	{
	}

	//ポジションセット
	void SetEulaScrollPos(float pos)
	{
		// Updating nowPos together with the scroll stops ChangeFocus from treating the jump as a
		// user scroll.
		nowPos = pos;
		InfoText.GetComponent<ScrollRect>().verticalNormalizedPosition = pos;
	}

	/// <summary>
	/// Casts the dropdown index straight to LANGUAGE, returns to the top and rebuilds the text.
	/// </summary>
	public void EulaLanguageChg(Dropdown dd)
	{
		nowPos = 1;
		SetEulaScrollPos(1);
		_gWork.language = (DefineEnum.LANGUAGE) dd.value;
		TextChange(dd.value);
	}

	/// <summary>
	/// In mode 1 it restores langTmp and ends with a save. In mode 0 it switches to mode 1,
	/// rebuilds the text and refocuses it.
	/// </summary>
	public void EulaAllArgee()
	{
		if(EulaMode == 1)
		{
			_gWork.language = langTmp;
		}

		if (EulaMode == 0) {
			EulaMode = 1;
			TextChange();
			SetEulaScrollPos(1);

			evMainSystem.SetSelectedGameObject(InfoText);
		} else {
			StartCoroutine(EulaAllArgeeEnd(true));
		}

	}

	/// <summary>
	/// Clears the selection, then waits one frame before saving on agree, or two frames on
	/// disagree. Destroy takes effect at frame end, so the lines after it still run.
	/// </summary>
	IEnumerator EulaAllArgeeEnd(bool ok) {
		isEnd = true;
		evMainSystem.SetSelectedGameObject(null);
		yield return null;
		if (ok) {
			_gWork.systemSaveData.IsEula = true;
			SaveManager2.SystemSave( ref  _gWork.systemSaveData);
		} else {
			yield return null;
		}
		EulaMode = 0;
		_gWork.language = langTmp;
		Destroy (gameObject);
		EventSystem.current = backEventSystem;
		// Removes only the first child named Blocker.
		foreach (Transform child in _gWork.manGame.hudController.objEulaCanvas.transform) {
			if (child.name == "Blocker") {
				Destroy (child.gameObject);
				break;
			}
		}
	}

	
	public void EulaAllDisagree()
	{
		StartCoroutine(EulaAllArgeeEnd(false));
	}

	public void EulaSelect()
	{
	}

    /// <summary>
    /// index is unused. arrText needs at least four entries, and slot 1 keeps its text. Old
    /// children are removed with deferred Destroy, so iterating while destroying is allowed, and
    /// each row clones the objEulaMes[1] template.
    /// </summary>
    void TextChange(int index=-1)
    {
		string lang = languageString[_gWork.language];
		string[][] labels = new string[][] { new string[] { "UI_SYS_272", string.Empty, "UI_SYS_274", "UI_SYS_275" },
											new string[] {"UI_SYS_273", string.Empty, "UI_SYS_274", "UI_SYS_275"} };

		for (var i = 0; i < labels[EulaMode].Length; i++)
		{
			if(labels[EulaMode][i] != string.Empty)
			{
				arrText[i].text = _gWork.jalveNoText.GetLocaliseText(labels[EulaMode][i], (int)_gWork.language);
			}
		}

		var iterator = objEulaMes[0].transform.GetEnumerator();
		while(iterator.MoveNext())
		{
			var trans = (Transform)iterator.Current;
			Destroy(trans.gameObject);
		}
		int nums = 0;
		if(EulaMode == 0)
		{
			//bx定義で言語を変更する場合はここ
			for(int count = 1; count <=31 ; count++){
				GameObject tmpMes = (GameObject)Instantiate(objEulaMes[1],objEulaMes[0].transform,false);
				tmpMes.name = "Text_" + (count);
				tmpMes.SetActive(true);
				
				Text txt = tmpMes.GetComponent<Text>();
				if(txt != null)
				{
					Dictionary<string, string> eulaDic;
					// Count 7 gives key EULA_0007; the getParam result is then looked up by
					// language key.
					eulaDic = eulaBx.getParam(string.Format("EULA_{0:D4}", count), "");
					string mes = (eulaDic.ContainsKey(lang))?eulaDic[lang]: string.Empty;
					mes += "\n";
					if(count == 1)
					{
						mes += "\n";
					}
					
					txt.text = mes;
					//Textの高さを指定にする
					txt.rectTransform.sizeDelta = new Vector2(txt.rectTransform.sizeDelta.x,txt.preferredHeight);
					//文字で追加すると、後から増幅しない
					txt.rectTransform.sizeDelta = new Vector2(txt.rectTransform.sizeDelta.x,txt.preferredHeight);
					
					// Sums rendered line counts; movPos takes 10 divided by this total, using 1
					// when the total is 0.
					nums = nums + txt.cachedTextGeneratorForLayout.lineCount;
				}
			}
		}
		else
		{
			for(int count = 1; count <=35 ; count++)
			{
				GameObject tmpMes = (GameObject)Instantiate(objEulaMes[1],objEulaMes[0].transform,false);
				// Offsets names by 100, so rows are Text_101 to Text_135.
				tmpMes.name = "Text_" + (count + 100);
				tmpMes.SetActive(true);
				
				Text txt = tmpMes.GetComponent<Text>();
				if(txt == null)
				{
					continue;
				}

				Dictionary<string, string> eulaDic;
				eulaDic = eulaBx.getParam(string.Format("STEAM_PP_{0:D4}", count), "");
				string mes = (eulaDic.ContainsKey(lang)) ? eulaDic[lang] : string.Empty;
				// An empty row leaves the clone with the text copied from the template.
				if(mes != string.Empty)
				{
					mes += "\n";
					if(count == 1||count == 2)
					{
						mes += "\n";
					}
					
					txt.text = mes;
					//Textの高さを指定にする
					txt.rectTransform.sizeDelta = new Vector2(txt.rectTransform.sizeDelta.x,txt.preferredHeight);
					//文字で追加すると、後から増幅しない
					txt.rectTransform.sizeDelta = new Vector2(txt.rectTransform.sizeDelta.x,txt.preferredHeight);
					
					nums = nums + txt.cachedTextGeneratorForLayout.lineCount;
				}
			}
		}
		//移動値を改めて割り出す
		movPos = (1f/((nums == 0)? 1 : nums) * 10);
    }

	StandaloneInputModule standaloneInputModule;

	private Dropdown dropdown;
	private int dropdownValue;

	/// <summary>
	/// Repeat delay in seconds, shared by ScrollTextInfo and ChangeFocus.
	/// </summary>
	private float time;
}
