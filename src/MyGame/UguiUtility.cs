/*
 * Lets game code drive a uGUI hierarchy's widgets by object name and receive one set of menu-level
 * callbacks. Awake scans every child, including inactive ones, into per-type dictionaries keyed by
 * hash code. It hooks each button, slider, input field and toggle event to a private handler that
 * forwards to the matching callback along with menuID. Each frame, Update runs a focus state
 * machine that moves a UguiFocus cursor from pad directions and handles select, cancel and
 * held-select long presses, moving the optional cursor object to match. Name-based setters scan
 * the dictionaries linearly and cache the last hit per type, and the mod-options part lays out
 * extra option rows under the menu's default text items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PMod.UI;

namespace MyGame
{
    /// <summary>
    /// Requires a CanvasGroup because Awake fetches it, and both the BlocksRaycast property and
    /// FocusState read its blocksRaycasts flag.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    [DisallowMultipleComponent]
    public class UguiUtility : MonoBehaviour
    {
        /// <summary>
        /// Passed to IsSelectDown as its second argument each time FocusState checks the select
        /// input.
        /// </summary>
        [SerializeField]
        private bool isFocusSelectMouse = true;

        #region callback
        public enum InputFieldEventType
        {
            ValueChanged,   //値が変更された
            EndEdit,        //編集が完了した
        }

        /// <summary>
        /// Callback fields stay null until assigned through the properties below, and every handler
        /// checks for null before invoking, so any subset may be left unset. The setters assign
        /// rather than combine, so a new handler replaces the previous one.
        /// </summary>
        protected ButtonClickCallback onButtonClick;
        protected ButtonPressCallback onButtonPress;
        protected InputTextCallback onInputValueChange;
        protected ToggleCallback onToggleValueChange;
        protected SliderValueChangeCallback onSliderValueChange;
        protected FocusCallback onFocusEnter;
        protected FocusCallback onFocusChange;
        protected ChancelCallback onChancel;

        public delegate void SliderValueChangeCallback(int menuID, UnityEngine.UI.Slider obj, float value);
        public SliderValueChangeCallback OnSliderValueChange
        {
            get { return this.onSliderValueChange; }
            set { this.onSliderValueChange = value; }
        }

        /// <summary>
        /// longPress is false when reached through Button.onClick and true when reached through
        /// UguiButtonLongPress.OnLongPress, including the pad long press that FocusState raises.
        /// </summary>
        public delegate void ButtonClickCallback(int menuID, GameObject button, bool longPress);
        public ButtonClickCallback OnButtonClick
        {
            get { return this.onButtonClick; }
            set { this.onButtonClick = value; }
        }

        /// <summary>
        /// Raised repeatedly through OnContinuityPress while a long-press button stays held; from
        /// FocusState it fires once per ContinuityPressTime.
        /// </summary>
        public delegate void ButtonPressCallback(int menuID, GameObject button);
        public ButtonPressCallback OnButtonPress
        {
            get { return this.onButtonPress; }
            set { this.onButtonPress = value; }
        }

        /// <summary>
        /// Set-only; one handler receives both live edits and the end of editing, told apart by
        /// event_type.
        /// </summary>
        public delegate void InputTextCallback(int menuID, GameObject obj, InputFieldEventType event_type, string inputText);
        public InputTextCallback OnInputText
        {
            set { this.onInputValueChange = value; }
        }

        /// <summary>
        /// Raised from FocusState when the pad cancel input is detected on a frame where select is
        /// not down.
        /// </summary>
        public delegate void ChancelCallback(int menuID);
        public ChancelCallback OnChancel
        {
            set { this.onChancel = value; }
        }

        public delegate void ToggleCallback(int menuID, GameObject obj);
        public ToggleCallback OnToggle
        {
            set { this.onToggleValueChange = value; }
        }

        /// <summary>
        /// focusID is the UguiFocus.FocusID of the item. OnFocusEnter fires on select of a
        /// non-button item or on clicking the already focused button, and OnFocusChange fires when
        /// focus moves to another item.
        /// </summary>
        public delegate void FocusCallback(int menuID, int focusID, GameObject obj);
        public FocusCallback OnFocusEnter
        {
            set { this.onFocusEnter = value; }
        }

        public FocusCallback OnFocusChange
        {
            set { this.onFocusChange = value; }
        }
        #endregion

        /// <summary>
        /// Passed as the first argument of every callback, so one handler can serve several menus
        /// and tell them apart.
        /// </summary>
        [SerializeField]
        [Tooltip("ButtonClick()での管理番号")]
        int menuID = 0;

        /// <summary>
        /// Fetched in Awake; until then the BlocksRaycast setter skips the write.
        /// </summary>
        CanvasGroup canvasGroup = null;

        #region UIcomponent
        /// <summary>
        /// Buttons, long-press components, input fields, toggles and focus items are keyed by their
        /// GameObject's hash code, so one key finds a focused object's button or long-press
        /// component. The other dictionaries use the component's own hash code. Lookups by name
        /// ignore the keys and scan the values.
        /// </summary>
        Dictionary<int, UnityEngine.UI.Button> listButton = new Dictionary<int, UnityEngine.UI.Button>();
        Dictionary<int, UguiButtonLongPress> listButtonLongpress = new Dictionary<int, UguiButtonLongPress>();
        Dictionary<int, UnityEngine.UI.RawImage> listRawimage = new Dictionary<int, UnityEngine.UI.RawImage>();
        Dictionary<int, UnityEngine.UI.Image> listImage = new Dictionary<int, UnityEngine.UI.Image>();
        Dictionary<int, UnityEngine.UI.Text> listText = new Dictionary<int, UnityEngine.UI.Text>();
        Dictionary<int, UnityEngine.UI.Slider> listSlider = new Dictionary<int, UnityEngine.UI.Slider>();
        Dictionary<int, UnityEngine.UI.InputField> listInputfield = new Dictionary<int, UnityEngine.UI.InputField>();
        Dictionary<int, UnityEngine.UI.Toggle> listToggle = new Dictionary<int, UnityEngine.UI.Toggle>();
        /// <summary>
        /// Holds every RectTransform under this object, including its own, so the UIObject methods
        /// can reach any node.
        /// </summary>
        Dictionary<int, RectTransform> listUiObject = new Dictionary<int, RectTransform>();
        Dictionary<int, UguiFocus> listUiFocus = new Dictionary<int, UguiFocus>();
        #endregion

        #region cursor
        /// <summary>
        /// Delay between repeated cursor steps while a direction stays held, after the first repeat
        /// has started.
        /// </summary>
        [SerializeField]
        [Tooltip("押しっぱなしｶｰｿﾙ移動速度")]
        float focusRepeatTime = 0.0f;

        /// <summary>
        /// Delay after the first step before repeating starts. Example: with 0.4 here and 0.1
        /// above, holding right moves once at once, again after 0.4 s, then every 0.1 s.
        /// </summary>
        [SerializeField]
        [Tooltip("押しっぱなしｶｰｿﾙ移動開始時間")]
        float focusRepeatFirstTime = 0.0f;

        /// <summary>
        /// Countdown that blocks cursor movement only while some pad input is held; it is cleared
        /// as soon as nothing is pushed. It is forced to 0.5 while raycasts are blocked and set to
        /// 0.1 after an input field edit ends.
        /// </summary>
        float focusRepeatWait = 0.0f;

        /// <summary>
        /// Optional marker that is moved to the focused item's CursorPosition; Awake hides it, and
        /// it is shown once focus is set.
        /// </summary>
        [SerializeField]
        GameObject cursorObjectFocus = null; //focus cursor

        /// <summary>
        /// Currently focused item; null until FocusState's Enter step or SetFocus picks one.
        /// </summary>
        UguiFocus nowFocus =null;

        /// <summary>
        /// Hash code of the UguiFocus that was current on the last navigation frame, or -1 after a
        /// mouse press. Pad long-press timing only accumulates when this matches nowFocus, so a
        /// hold counts only after at least one navigation frame on that item.
        /// </summary>
        int selectFocusHashCode = -1;

        /// <summary>
        /// Created in Awake with FocusState as its only state, then driven from Update.
        /// </summary>
        MiniStateMachine focusStateMachine = null;

        /// <summary>
        /// When set, swaps which pad direction counts as up and down. cursorKeyMap below holds
        /// left, right, up and down in indices 0 to 3 and is filled on FocusState's Enter step.
        /// </summary>
        [SerializeField]
        [Tooltip("押しっぱなしｶｰｿﾙ移動開始時間")]
        bool axsisYReverse = false;

        //ﾄﾘｶﾞｰ入力ｷｰの値
        InputStatus.KeyMap[] cursorKeyMap = new InputStatus.KeyMap[4];
        #endregion

        #region longpress
        /// <summary>
        /// When true, Awake adds a UguiButtonLongPress to any button that has none on itself or its
        /// children, so every button gets long-press and repeat events.
        /// </summary>
        [SerializeField]
        public bool useButtonLongPress = false;
        float selectFocusTime = 0.0f;           //拡張ﾎﾞﾀﾝで押している時間計測(長押し判定用)
        float selectFocusTimePress = 0.0f;      //拡張ﾎﾞﾀﾝで押している時間計測(押し判定用)
        bool isFocusLongPress = false;          //現在ﾌｫｰｶｽしてるｵﾌﾞｼﾞｪｸﾄは拡張ﾎﾞﾀﾝか？
        bool focusLongPressFlag = false;        //長押しが終了したか？
        #endregion

        /// <summary>
        /// True when a held direction moved the cursor on the previous navigation frame; it selects
        /// focusRepeatTime instead of focusRepeatFirstTime for the next step.
        /// </summary>
        bool isKeyPress;
        /// <summary>
        /// Long-press component of the focused object, or null when it has none; refreshed whenever
        /// FocusState moves focus.
        /// </summary>
        UguiButtonLongPress focusButtonLongPress = null;

        /// <summary>
        /// Pad index passed to every InputController query in FocusState.
        /// </summary>
        [SerializeField]
        [Tooltip("対応ｹﾞｰﾑﾊﾟｯﾄﾞ番号")]
        public int inputPadIndex = 0;

        #region get/set
        /// <summary>
        /// The setter only writes once Awake has fetched the CanvasGroup. While the value is false,
        /// FocusState ignores all pad input.
        /// </summary>
        public bool BlocksRaycast
        {
            get { return canvasGroup.blocksRaycasts; }
            set { if (canvasGroup != null) { canvasGroup.blocksRaycasts = value; } }
        }
        /// <summary>
        /// Write-only; changes the id sent with every callback from then on.
        /// </summary>
        public int MenuID
        {
            set { this.menuID = value; }
        }
        #endregion

        #region RawImage
        /// <summary>
        /// Reuses uiSelectRawimage when its name matches; otherwise it scans listRawimage for the
        /// first RawImage whose GameObject has that name. FirstOrDefault yields a pair with a null
        /// Value when nothing matches, and that case is logged and ignored. If several objects
        /// share the name, the first one found wins.
        /// </summary>
        public void SetRawImage(string name, Texture2D texture)
        {
            if (null == uiSelectRawimage || uiSelectRawimage.name != name)
            {
                var kvPair = listRawimage.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
                if (null == kvPair.Value)
                {
                    Debug.Log("ERROR : nothing key: " + name);
                    return;
                }
                uiSelectRawimage = kvPair.Value;
            }
            uiSelectRawimage.texture = texture;
        }

        /// <summary>
        /// Same lookup as above, then sets the texture and UV rect together.
        /// </summary>
        public void SetRawImage(string name, Texture2D texture, Rect uvRect)
        {
            if (null == uiSelectRawimage || uiSelectRawimage.name != name)
            {
                var kvPair = listRawimage.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
                if (null == kvPair.Value)
                {
                    Debug.Log("ERROR : nothing key: " + name);
                    return;
                }
                uiSelectRawimage = kvPair.Value;
            }
            uiSelectRawimage.texture = texture;
            uiSelectRawimage.uvRect = uvRect;
        }

        /// <summary>
        /// Changes only the UV rect and keeps the current texture.
        /// </summary>
        public void SetRawImageUV(string name, Rect uvRect)
        {
            if (null == uiSelectRawimage || uiSelectRawimage.name != name)
            {
                var kvPair = listRawimage.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
                if (null == kvPair.Value)
                {
                    Debug.Log("ERROR : nothing key: " + name);
                    return;
                }
                uiSelectRawimage = kvPair.Value;
            }
            uiSelectRawimage.uvRect = uvRect;
        }

        public void SetRawImageColor(string name, Color color)
        {
            if (null == uiSelectRawimage || uiSelectRawimage.name != name)
            {
                var kvPair = listRawimage.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
                if (null == kvPair.Value)
                {
                    Debug.Log("ERROR : nothing key: " + name);
                    return;
                }
                uiSelectRawimage = kvPair.Value;
            }
            uiSelectRawimage.color = color;
        }

        public void SetRawImageMaterial(string name, Material material)
        {
            if (null == uiSelectRawimage || uiSelectRawimage.name != name)
            {
                var kvPair = listRawimage.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
                if (null == kvPair.Value)
                {
                    Debug.Log("ERROR : nothing key: " + name);
                    return;
                }
                uiSelectRawimage = kvPair.Value;
            }
            uiSelectRawimage.material = material;
        }
        #endregion

        #region Image
        /// <summary>
        /// Image lookups scan listImage on every call without a cache; a missing name is logged and
        /// ignored.
        /// </summary>
        public void SetImage(string name, Sprite sprite)
        {
            var kvPair = listImage.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
            if (null == kvPair.Value)
            {
                Debug.Log("ERROR : nothing key: " + name);
                return;
            }
            kvPair.Value.sprite = sprite;
        }

        /// <summary>
        /// Builds a new Sprite on each call, covering the whole texture with its pivot at the
        /// bottom-left corner (Vector2 zero).
        /// </summary>
        public void SetImage(string name, Texture2D texture)
        {
            var kvPair = listImage.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
            if (null == kvPair.Value)
            {
                Debug.Log("ERROR : nothing key: " + name);
                return;
            }
            kvPair.Value.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2());
        }

        public void SetImageColor(string name, Color color)
        {
            var kvPair = listImage.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
            if (null == kvPair.Value)
            {
                Debug.Log("ERROR : nothing key: " + name);
                return;
            }
            kvPair.Value.color = color;
        }

        public void SetImageMaterial(string name, Material material)
        {
            var kvPair = listImage.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
            if (null == kvPair.Value)
            {
                Debug.Log("ERROR : nothing key: " + name);
                return;
            }
            kvPair.Value.material = material;
        }
        #endregion

        #region Text
        /// <summary>
        /// ﾃｷｽﾄの内容設定
        /// </summary>
        public void SetText(string name, string text, Color? color = null)
        {
            // Unlike the other text methods, a missing name returns here without logging. The
            // color is applied only when one is passed, so a plain call keeps the current color.
            if (null == uiSelectText || uiSelectText.name != name)
            {
                var kvPair = listText.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
                var textObject = kvPair.Value;
                if (null == textObject)
                {
                    return;
                }
                uiSelectText = kvPair.Value;
            }
            uiSelectText.text = text;
            if(color.HasValue)
            {
                uiSelectText.color = (Color)color;
            }
        }

        /// <summary>
        /// ﾃｷｽﾄの色設定
        /// </summary>
        public void SetTextColor(string name, Color color)
        {
            // Shares the uiSelectText cache with SetText, GetText and FitTextPreferredSize, so
            // alternating between names costs one scan per switch.
            if(null == uiSelectText || uiSelectText.name != name)
            {
                var kvPair = listText.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
                if (null == kvPair.Value)
                {
                    Debug.Log("ERROR : nothing key: " + name);
                    return;
                }
                uiSelectText = kvPair.Value;
            }
            uiSelectText.color = color;
        }

        /// <summary>
        /// text取得
        /// </summary>
        public string GetText(string name)
        {
            // Returns an empty string for a missing name, which callers cannot tell apart from an
            // empty text.
            if (null == uiSelectText || uiSelectText.name != name)
            {
                var kvPair = listText.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
                if (null == kvPair.Value)
                {
                    Debug.Log("ERROR : nothing key: " + name);
                    return string.Empty;
                }
                uiSelectText = kvPair.Value;
            }
            return uiSelectText.text;
        }

        /// <summary>
        /// ﾃｷｽﾄﾎﾞｯｸｽｻｲｽﾞ自動調整
        /// </summary>
        public void FitTextPreferredSize(string name)
        {
            if(null == uiSelectText || uiSelectText.name != name)
            {
                var kvPair = listText.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
                if (null == kvPair.Value)
                {
                    Debug.Log("ERROR : nothing key: " + name);
                    return;
                }
                uiSelectText = kvPair.Value;
            }
            // sizeDelta equals the rect size only when the anchors coincide; with stretched
            // anchors the preferred size is added to the anchored area instead.
            uiSelectText.rectTransform.sizeDelta = new Vector2(uiSelectText.preferredWidth, uiSelectText.preferredHeight);
        }
        #endregion

        #region Awake
        void Awake()
        {
            // Registration runs with the object active itself, and its activeSelf is restored at
            // the end.
            bool activeStatus = this.gameObject.activeSelf;
            if (false == activeStatus)
            {
                this.gameObject.SetActive(true);
            }

            canvasGroup     = this.GetComponent<CanvasGroup>();

            // メソッド登録
            var btnList     = this.transform.GetComponentsInChildren<UnityEngine.UI.Button>(true);
            foreach (var btn in btnList)
            {
                // Captured per button so each listener reports its own GameObject.
                var garbage = btn.gameObject;
                btn.onClick.AddListener(delegate { ButtonClick(garbage, false); });

                // 長押し系の登録
                var longpress = btn.transform.GetComponentInChildren<UguiButtonLongPress>(true);
                if (null == longpress && this.useButtonLongPress)
                {
                    longpress = garbage.AddComponent<UguiButtonLongPress>();
                }
                if(longpress != null)
                {
                    longpress.OnLongPress.AddListener(delegate { ButtonClick(garbage, true); });
                    longpress.OnContinuityPress.AddListener(delegate { ButtonPress(garbage); });
                    // Keyed the same way as listButton and listUiFocus, so FocusState can find the
                    // focused object's long-press component.
                    listButtonLongpress.Add(garbage.GetHashCode(), longpress);
                }

                listButton.Add(garbage.GetHashCode(), btn);
            }

            // そのままｺﾝﾎﾟｰﾈﾝﾄ登録
            listSlider = this.transform.GetComponentsInChildren<UnityEngine.UI.Slider>(true).ToDictionary<UnityEngine.UI.Slider, int>(o => o.GetHashCode());
            foreach (var slider in listSlider)
            {
                // The new value is ignored here because SliderValueChanged reads obj.value itself.
                slider.Value.onValueChanged.AddListener(delegate (float a) { this.SliderValueChanged(slider.Value); });
            }
            listInputfield = this.transform.GetComponentsInChildren<UnityEngine.UI.InputField>(true).ToDictionary<UnityEngine.UI.InputField, int>(o => o.gameObject.GetHashCode());
            foreach (var input in listInputfield)
            {
                // Both events pass the field itself, and the handlers read its current text.
                input.Value.onValueChanged.AddListener(delegate (string a) { InputFieldValueChanged(input.Value); });
                input.Value.onEndEdit.AddListener(delegate (string a) { InputFieldEndEdit(input.Value); });
            }
            listToggle = this.transform.GetComponentsInChildren<Toggle>(true).ToDictionary<Toggle, int>(o => o.gameObject.GetHashCode());
            foreach (var toggle in listToggle)
            {
                toggle.Value.onValueChanged.AddListener(delegate (bool a) { ToggleValueChanged(toggle.Value); });
            }

            // Display components are only collected, with no listeners attached, for the
            // name-based setters.
            listRawimage = this.transform.GetComponentsInChildren<UnityEngine.UI.RawImage>(true).ToDictionary<UnityEngine.UI.RawImage, int>(o => o.GetHashCode());
            listImage = this.transform.GetComponentsInChildren<UnityEngine.UI.Image>(true).ToDictionary<UnityEngine.UI.Image, int>(o => o.GetHashCode());
            listText = this.transform.GetComponentsInChildren<UnityEngine.UI.Text>(true).ToDictionary<UnityEngine.UI.Text, int>(o => o.GetHashCode());
            listUiObject = this.transform.GetComponentsInChildren<RectTransform>(true).ToDictionary<RectTransform, int>(o => o.GetHashCode());

            // FocusState's Enter step and SetFocus both take the first entry of this dictionary.
            listUiFocus = this.transform.GetComponentsInChildren<UguiFocus>(true).ToDictionary<UguiFocus, int>(o => o.gameObject.GetHashCode());
            nowFocus = null;

            // The cursor stays hidden until a focus item is chosen.
            if (null != cursorObjectFocus)
            {
                cursorObjectFocus.SetActive(false);
            }

            focusStateMachine = new MiniStateMachine();
            focusStateMachine.ChangeState(new MiniStateMachine.ExecuteState(FocusState));

            // Restores the earlier activation state once the children have been scanned.
            this.gameObject.SetActive(activeStatus);

            // Runs after the activation state is restored and fills a static dictionary.
            FindOptionNameTexts();
        }
        #endregion

        #region Mod Options
        /// <summary>
        /// Static, so it is shared by every UguiUtility instance and created only once; later
        /// instances add or overwrite entries by index.
        /// </summary>
        [NonSerialized]
        public static Dictionary<int, Text> optionNameTexts;

        void FindOptionNameTexts() {
            var textList = this.transform.GetComponentsInChildren<UnityEngine.UI.Text>(true);
            optionNameTexts = optionNameTexts ?? new Dictionary<int, Text>();

            // Only names exactly one character longer than the prefix qualify, which means a
            // single trailing digit. Example: a name ending in TextItem3 stores the text under key
            // 3. A non-digit last character would make int.Parse throw.
            int prepNameLength = "Manager/Canvas/MainMenu/TextItem".Length + 1;
            foreach (Text text in textList) {
                string qualifiedName = PMod.Debug.DebugUtil.QualifiedObjectName(text.gameObject);
                if (qualifiedName.StartsWith("Manager/Canvas/MainMenu/TextItem") && qualifiedName.Length == prepNameLength) {
                    int itemIndex = int.Parse(qualifiedName.Last().ToString());
                    optionNameTexts[itemIndex] = text;
                }
            }
        }

        /// <summary>
        /// Needs optionNameTexts to hold keys 0 and 1, otherwise the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public void PositionModOptionNameTexts() {

            int modOptionsAmount = ModOptionsUI.ModOptionCount();
            var defaultTexts = optionNameTexts; //"Item 1" - "Item 8" text components, initially positioned
            int defaultOptionsAmount = 8;
            var rootPosition = defaultTexts[0].transform.position;

            // The step between rows comes from the first two default items. Example: item 0 at y
            // 300 and item 1 at y 260 give a step of -40.
            var lineGap = defaultTexts[1].transform.position - rootPosition;
            float yLineSpan = lineGap.y;

            // The column is raised by 80 units and the rows are packed to 90% of the default step.
            // With root 300 and step -40, row i lands at y 380 - 36i.
            rootPosition += new Vector3(x: 0, y: 80, z: 0); //move text items up
            yLineSpan *= 0.9f;

            // Builds one group per mod option, indexed from 0 and tied to this menu's object.
            List<QualityOptionGroup> optionGroups = Enumerable.Range(0, modOptionsAmount)
                .Select(i => new QualityOptionGroup(this.gameObject, i)).ToList();

            //intialize all text descriptions
            for (int i = defaultOptionsAmount; i < optionGroups.Count; ++i) {
                // Only groups from index 8 upward are handed listText.
                optionGroups[i].AttachTextsToUguiUtility(listText);
            }

            //positioning and adjust group-level browsing behaviors
            for (int i = 0; i < optionGroups.Count; ++i) {
                var group = optionGroups[i];

                // Each row is placed relative to group 0 at its own y.
                group.PositionGroup(optionGroups[0], rootPosition.y + i * yLineSpan); //y- is lower
                
                // Neighbours wrap, so moving up from the first row reaches the last and moving
                // down from the last reaches the first. A single group is its own neighbour.
                if (i == 0) {
                    group.SetAdjacentGroups(optionGroups.Last(), optionGroups.Count > 1 ? optionGroups[1] : group);
                }
                else if (i < optionGroups.Count - 1) {
                    group.SetAdjacentGroups(optionGroups[i - 1], optionGroups[i + 1]);
                }
                else {
                    group.SetAdjacentGroups(optionGroups[i - 1], optionGroups[0]); //last
                }
            }
            
            // Hides default rows beyond the mod option count. With 5 options, rows 5 to 7 are
            // hidden; with 8 or more, none are; with 0, all eight are hidden and the layout loops
            // above do nothing.
            for(int i = modOptionsAmount; i < defaultOptionsAmount; ++i) {
                var emptyOption = new QualityOptionGroup(this.gameObject, i);
                emptyOption.Hide();
            }

            //SetFocus shall be called when initializing!!!
            this.SetFocus(0, false); //focus on index 0, first mod option
        }
        #endregion

        #region Update
        void Update()
        {
            // Runs one step of the focus state machine each frame.
            focusStateMachine.Execute();
        }

        /// <summary>
        /// The focusID argument is not read. The loop takes the first entry of listUiFocus, focuses
        /// it, shows and moves the cursor, and returns at once. With no focus items, nothing
        /// happens, and long-press tracking and focusRepeatWait are left as they were.
        /// </summary>
        public void SetFocus(int focusID, bool triggerChange = true)
        {
            foreach (var kvPair in listUiFocus)
            {
                nowFocus = kvPair.Value;
                nowFocus.SetFocus();

                if (null != cursorObjectFocus)
                {
                    cursorObjectFocus.SetActive(true);
                    cursorObjectFocus.transform.position = nowFocus.CursorPosition;
                }


                // triggerChange false suppresses only the callback, not the focus or cursor move.
                if (null != onFocusChange && triggerChange)
                {
                    onFocusChange(menuID, nowFocus.FocusID, nowFocus.gameObject);
                }
                return;
            }
        }

        /// <summary>
        /// State body called by the state machine. On Enter it picks an initial focus and maps the
        /// cursor keys; on any other call it handles one frame of pad input. It does nothing while
        /// no UguiFocus exists.
        /// </summary>
        void FocusState(MiniStateMachine.StateProcess process)
        {
            if (0 == listUiFocus.Count)
            {
                return;
            }

            //ｶｰｿﾙを初期化
            if (process == MiniStateMachine.StateProcess.Enter)
            {
                // A focus that already exists is kept when the state is entered.
                if (null == nowFocus)
                {
                    nowFocus = listUiFocus.First().Value;
                    nowFocus.SetFocus();
                    isFocusLongPress = listButtonLongpress.ContainsKey(nowFocus.gameObject.GetHashCode());
                    focusButtonLongPress = (!isFocusLongPress) ? null : listButtonLongpress[nowFocus.gameObject.GetHashCode()];

                    if (null != cursorObjectFocus)
                    {
                        cursorObjectFocus.SetActive(true);
                        cursorObjectFocus.transform.position = nowFocus.CursorPosition;
                    }
                    // Starts with a full repeat delay so that a key already held does not move the
                    // cursor straight away.
                    focusRepeatWait = focusRepeatTime;
                }
                cursorKeyMap[0] = InputStatus.KeyMap.Left;
                cursorKeyMap[1] = InputStatus.KeyMap.Right;
                cursorKeyMap[2] = (axsisYReverse) ? InputStatus.KeyMap.Down : InputStatus.KeyMap.Up;
                cursorKeyMap[3] = (axsisYReverse) ? InputStatus.KeyMap.Up : InputStatus.KeyMap.Down;
            }
            else
            {
                // While the canvas ignores raycasts, all input is skipped and the wait is held at
                // 0.5 s, so a direction still held when raycasts return waits before moving.
                if (false == canvasGroup.blocksRaycasts)
                {
                    focusRepeatWait = 0.5f;
                }
                else if (Input.GetMouseButton(0))
                {
                    // Holding the left mouse button cancels any pad long press in progress and
                    // clears selectFocusHashCode.
                    selectFocusHashCode = -1;
                    selectFocusTime = 0.0f;
                    selectFocusTimePress = 0.0f;
                    focusLongPressFlag = false;
                }
                else
                {
                    // 拡張ﾎﾞﾀﾝのﾌｫｰｶｽ中なら
                    if (isFocusLongPress)
                    {
                        // Hold timing for a long-press button. Both timers use unscaled time, so
                        // they keep running when Time.timeScale is 0.
                        if (null != nowFocus && SingletonMonoBehaviour<InputController>.Instance.IsSelectDown(inputPadIndex, isFocusSelectMouse))
                        {
                            // Counts only when the hold started on this same item; see
                            // selectFocusHashCode.
                            if (selectFocusHashCode == nowFocus.GetHashCode())
                            {
                                // 長押し判定
                                if (false == focusLongPressFlag)
                                {
                                    selectFocusTime += Time.unscaledDeltaTime;
                                    // Fires OnLongPress once per hold, which Awake wired to
                                    // ButtonClick with longPress true. The early return skips the
                                    // select handling below for that frame.
                                    if (selectFocusTime >= focusButtonLongPress.LongPressTime)
                                    {
                                        focusButtonLongPress.OnLongPress.Invoke();
                                        focusLongPressFlag = true;
                                        return;
                                    }
                                }

                                // 押下判定
                                selectFocusTimePress += Time.unscaledDeltaTime;
                                // Accumulates on every held frame, both before and after the long
                                // press fires. Each time it reaches ContinuityPressTime, it resets
                                // and raises OnContinuityPress.
                                if (selectFocusTimePress >= focusButtonLongPress.ContinuityPressTime)
                                {
                                    selectFocusTimePress = 0.0f;
                                    focusButtonLongPress.OnContinuityPress.Invoke();
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Releasing select, or having no focus, resets both timers and re-arms
                            // the long press.
                            selectFocusTimePress = 0.0f;
                            selectFocusTime = 0.0f;
                            focusLongPressFlag = false;
                        }
                    }

                    // 決定押下
                    if (null != nowFocus && SingletonMonoBehaviour<InputController>.Instance.IsSelectDown(inputPadIndex, isFocusSelectMouse))
                    {
                        //ﾗﾝﾀﾞﾑﾌｫｰｶｽをﾌｫｰｶｽ状態にする
                        nowFocus.FocusEnter();

                        // Non-button items report through onFocusEnter here; buttons are left out
                        // because their clicks reach ButtonClick through the onClick listener from
                        // Awake.
                        if (nowFocus.ItemType() != UguiFocus.eType.Button && null != onFocusEnter)
                        {
                            onFocusEnter(menuID, nowFocus.FocusID, nowFocus.gameObject);
                        }      
                    }
                    else if(SingletonMonoBehaviour<InputController>.Instance.IsChancel(inputPadIndex, true))
                    {
                        // Cancel is checked only when select is not down, so select wins when both
                        // register on the same frame.
                        if (null != onChancel)
                        {
                            onChancel(menuID);
                        }
                    }
                    else
                    {
                        // Input held during the wait counts it down by scaled Time.deltaTime. Once
                        // nothing is pushed, the wait is cleared, so tapping a key again moves the
                        // cursor without delay.
                        if (focusRepeatWait > 0.0f)
                        {
                            if (SingletonMonoBehaviour<InputController>.Instance.IsAnyPush(inputPadIndex))
                            {
                                focusRepeatWait -= Time.deltaTime;
                                return;
                            }
                            focusRepeatWait = 0.0f;
                        }

                        // Only one direction is taken per frame, in the order left, right, up,
                        // down. A direction without a neighbour is skipped, so a later one can
                        // still move.
                        float repeatTime = 0.0f;
                        int id = nowFocus.GetHashCode();

                        // 左
                        if (null != nowFocus.LeftKeyMove && SingletonMonoBehaviour<InputController>.Instance.Pad(inputPadIndex).IsPush(cursorKeyMap[0]))
                        {
                            nowFocus = nowFocus.LeftKeyMove;
                            // The first step of a hold gets the longer first delay, and later
                            // steps get the repeat delay.
                            repeatTime = (!isKeyPress) ? focusRepeatFirstTime : focusRepeatTime;
                            isKeyPress = true;
                        }
                        // 右
                        else if (null != nowFocus.RightKeyMove && SingletonMonoBehaviour<InputController>.Instance.Pad(inputPadIndex).IsPush(cursorKeyMap[1]))
                        {
                            nowFocus = nowFocus.RightKeyMove;
                            repeatTime = (!isKeyPress) ? focusRepeatFirstTime : focusRepeatTime;
                            isKeyPress = true;
                        }
                        // 上
                        else if (null != nowFocus.UpKeyMove && SingletonMonoBehaviour<InputController>.Instance.Pad(inputPadIndex).IsPush(cursorKeyMap[2]))
                        {
                            nowFocus = nowFocus.UpKeyMove;
                            repeatTime = (!isKeyPress) ? focusRepeatFirstTime : focusRepeatTime;
                            isKeyPress = true;
                        }
                        // 下
                        else if (null != nowFocus.DownKeyMove && SingletonMonoBehaviour<InputController>.Instance.Pad(inputPadIndex).IsPush(cursorKeyMap[3]))
                        {
                            nowFocus = nowFocus.DownKeyMove;
                            repeatTime = (!isKeyPress) ? focusRepeatFirstTime : focusRepeatTime;
                            isKeyPress = true;
                        }
                        else
                        {
                            // No direction moved, so the next step counts as the first of a new
                            // hold.
                            isKeyPress = false;
                        }

                        // If focus changed
                        if (id != nowFocus.GetHashCode())
                        {
                            // A focus move refreshes long-press tracking, arms the repeat wait,
                            // moves the cursor, focuses the new item and reports it.
                            isFocusLongPress = listButtonLongpress.ContainsKey(nowFocus.gameObject.GetHashCode());
                            focusButtonLongPress = (!isFocusLongPress) ? null : listButtonLongpress[nowFocus.gameObject.GetHashCode()];

                            focusRepeatWait = repeatTime;

                            if (null != cursorObjectFocus)
                            {
                                cursorObjectFocus.transform.position = nowFocus.CursorPosition;
                            }

                            //カーソルがあたっているオブジェクトにフォーカスをする
                            nowFocus.SetFocus();

                            if (null != onFocusChange)
                            {
                                onFocusChange(menuID, nowFocus.FocusID, nowFocus.gameObject);
                            }
                        }
                        // Recorded on every navigation frame, so a select hold that starts on the
                        // next frame on this item is timed.
                        selectFocusHashCode = nowFocus.GetHashCode();
                    } // end if top
                } // end if mouse down
            }
        }
        #endregion

        #region Toggle
        /// <summary>
        /// A toggle that has its own UguiFocus takes focus and the cursor, but SetFocus is not
        /// called on it and OnFocusChange is not raised. OnToggle fires for every toggle.
        /// </summary>
        private void ToggleValueChanged(Toggle obj)
        {
            if (listUiFocus.ContainsKey(obj.gameObject.GetHashCode()))
            {
                nowFocus = listUiFocus[obj.gameObject.GetHashCode()];
                if (null != cursorObjectFocus)
                {
                    cursorObjectFocus.transform.position = nowFocus.CursorPosition;
                }
            }

            if (null != onToggleValueChange)
            {
                onToggleValueChange(menuID, obj.gameObject);
            }
        }
        #endregion

        #region InputField
        //ｲﾝﾌﾟｯﾄの内容が変更された
        private void InputFieldValueChanged(InputField obj)
        {
            if (null != onInputValueChange)
            {
                onInputValueChange(menuID, obj.gameObject, InputFieldEventType.ValueChanged, obj.text);
            }
        }

        //編集が終わった→入力が終わったタイミング
        private void InputFieldEndEdit(InputField obj)
        {
            // While any input stays held after editing ends, cursor movement waits 0.1 s.
            focusRepeatWait = 0.1f;
            if (null != onInputValueChange)
            {
                onInputValueChange(menuID, obj.gameObject, InputFieldEventType.EndEdit, obj.text);
            }
        }

        // ｲﾝﾌﾟｯﾄﾌｨｰﾙﾄﾞのｱｸﾃｨﾌﾞ化
        public void InputFieldActive(string name)
        {
            // Shares the uiSelectInputfield cache with SetInputFieldText and GetInputFieldText.
            if (null == uiSelectInputfield || uiSelectInputfield.name != name)
            {
                var kvPair = listInputfield.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
                if (null == kvPair.Value)
                {
                    Debug.Log("ERROR : nothing key: " + name);
                    return;
                }
                uiSelectInputfield = kvPair.Value;
            }
            uiSelectInputfield.ActivateInputField();
        }

        // ｲﾝﾌﾟｯﾄﾌｨｰﾙﾄﾞ値の変更
        public void SetInputFieldText(string name, string text)
        {
            if (null == uiSelectInputfield || uiSelectInputfield.name != name)
            {
                var kvPair = listInputfield.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
                if (null == kvPair.Value)
                {
                    Debug.Log("ERROR : nothing key: " + name);
                    return;
                }
                uiSelectInputfield = kvPair.Value;
            }
            uiSelectInputfield.text = text;
        }

        // ｲﾝﾌﾟｯﾄﾌｨｰﾙﾄﾞ値の取得
        public string GetInputFieldText(string name)
        {
            if (null == uiSelectInputfield || uiSelectInputfield.name != name)
            {
                var kvPair = listInputfield.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
                if (null == kvPair.Value)
                {
                    Debug.Log("ERROR : nothing key: " + name);
                    // Returns an empty string when the name is missing.
                    return string.Empty;
                }
                uiSelectInputfield = kvPair.Value;
            }
            return uiSelectInputfield.text;
        }
        #endregion

        #region Slider
        private void SliderValueChanged(UnityEngine.UI.Slider obj)
        {
            // 変更情報の通知
            if (null != onSliderValueChange)
            {
                onSliderValueChange(menuID, obj, obj.value);
            }
        }
        #endregion

        #region Button
        /// <summary>
        /// Called from Button.onClick with is_longpress false and from OnLongPress with true. For a
        /// button that is also a focus item, clicking the focused one reports onFocusEnter, and
        /// clicking another moves the cursor and reports onFocusChange. nowFocus is reassigned, but
        /// SetFocus and long-press tracking are not touched. onButtonClick fires in every case.
        /// </summary>
        private void ButtonClick(GameObject button, bool is_longpress)
        {
            if (this.listUiFocus.ContainsKey(button.gameObject.GetHashCode()))
            {
                var now = nowFocus;
                nowFocus = this.listUiFocus[button.gameObject.GetHashCode()];
                // Compares with the focus from before the click to choose between enter and
                // change.
                if (nowFocus.GetHashCode() == now.GetHashCode())
                {
                    if (null != onFocusEnter)
                    {
                        onFocusEnter(menuID, nowFocus.FocusID, nowFocus.gameObject);
                    }
                }
                else
                {
                    if (null != cursorObjectFocus)
                    {
                        cursorObjectFocus.transform.position = nowFocus.CursorPosition;
                    }

                    if (null != onFocusChange)
                    {
                        onFocusChange(menuID, nowFocus.FocusID, nowFocus.gameObject);
                    }
                }
            }

            if (null != onButtonClick)
            {
                onButtonClick(menuID, button.gameObject, is_longpress);
            }
        }

        private void ButtonPress(GameObject button)
        {
            if (null != onButtonPress)
            {
                onButtonPress(menuID, button.gameObject);
            }
        }

        // ﾎﾞﾀﾝの無効化・設定
        public void ButtonEnable(string name, bool flag)
        {
            // Toggles only the Button component, so the GameObject stays visible; the error log
            // does not include the name.
            var kvPair = listButton.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
            if (null == kvPair.Value)
            {
                Debug.LogError("ERROR : nothing key");
                return;
            }
            kvPair.Value.enabled = flag;
        }

        /// <summary>
        /// Applies to every button found in Awake, including inactive ones.
        /// </summary>
        public void ButtonEnableAll(bool flag)
        {
            foreach (var btn in listButton.Values)
            {
                btn.enabled = flag;
            }
        }
        #endregion

        #region UIObject
        // ｵﾌﾞｼﾞｪｸﾄ座標取得
        public Vector2 UIObjectPosition(string name)
        {
            // Returns anchoredPosition, which is relative to the anchors rather than a world
            // position; a missing name gives Vector2.zero.
            var kvPair = listUiObject.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
            if (null == kvPair.Value)
            {
                Debug.LogError("UIObjectPosition : nothing key: " + name);
                return Vector2.zero;
            }
            return kvPair.Value.anchoredPosition;
        }

        // ｵﾌﾞｼﾞｪｸﾄの表示切替
        public void UIObjectVisible(string name, bool visible)
        {
            var kvPair = listUiObject.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
            if (null == kvPair.Value)
            {
                Debug.LogError("UIObjectVisible : nothing key: " + name);
                return;
            }
            // SetActive is called only when the state actually changes.
            if (kvPair.Value.gameObject.activeSelf != visible)
            {
                kvPair.Value.gameObject.SetActive(visible);
            }
        }

        // ｵﾌﾞｼﾞｪｸﾄの取得
        public GameObject UIObjectGet(string name)
        {
            var kvPair = listUiObject.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
            if (null == kvPair.Value)
            {
                Debug.LogError("UIObjectGet : nothing key: " + name);
                return null;
            }
            return kvPair.Value.gameObject;
        }

        // 子の取得
        public Transform Find(string name)
        {
            // Uses Transform.Find, which takes a slash-separated path below this object and
            // returns null when nothing matches; the cached dictionaries are not used.
            var obj = this.gameObject.transform.Find(name);
            return obj;
        }

        // 範囲取得
        public Vector2 GetSizeDelta(string name)
        {
            var kvPair = listUiObject.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
            if (null == kvPair.Value)
            {
                Debug.LogError("GetSizeDelta : nothing key: " + name);
                return Vector2.zero;
            }
            return kvPair.Value.sizeDelta;
        }

        // 範囲設定
        public void SetSizeDelta(string name, Vector2 size)
        {
            // Here the cache is checked before the scan and is updated only after a successful
            // lookup.
            if (null != uiSelectRectTransform && name.Equals(uiSelectRectTransform.name))
            {
                uiSelectRectTransform.sizeDelta = size;
                return;
            }
            var kvPair = listUiObject.FirstOrDefault(p => p.Value.gameObject.name.Equals(name));
            if (null == kvPair.Value)
            {
                Debug.LogError("SetSizeDelta : nothing key: " + name);
                return;
            }
            uiSelectRectTransform = kvPair.Value;
            kvPair.Value.sizeDelta = size;
        }
        #endregion

        #region private
        /// <summary>
        /// Holds the last object found by name for each component type, reused when the next call
        /// asks for the same name; each is null until a first successful lookup.
        /// </summary>
        RawImage uiSelectRawimage = null;
        Text uiSelectText = null;
        InputField uiSelectInputfield = null;
        RectTransform uiSelectRectTransform = null;
        #endregion
    }
}
