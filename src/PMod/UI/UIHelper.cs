/*
 * Caches text prototypes and canvases from three game screens and builds new Text objects styled
 * after them. The constructor subscribes to the overworld start, HUD start and pause events, and
 * each handler stores that screen's prototype. The matching Create, boundary and position methods
 * therefore work only after their event has fired. UIRect turns two corner positions into a box
 * that maps ratios from 0 to 1 to world positions, so callers can place text relative to known
 * on-screen elements. TextTable builds its cells through CloneText.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PMod.UI
{
    // Assists in drawing text on HUD, WM, and pause menu stages.
    // Also computes the boundaries of the play area so input is
    //   handled in a uniform fashion.
    public class UIRect
    {
        public Vector3 bottomLeft, topRight;

        public UIRect(Vector3 bottomLeft, Vector3 topRight) {
            this.bottomLeft = bottomLeft;
            this.topRight = topRight;
        }

        // Assumes straight up/down and left/right rectangular
        //   area defined by only two points.
        public Vector2 GetDimensions() {
            Vector2 res = new Vector2(
                topRight.x - bottomLeft.x,
                topRight.y - bottomLeft.y);
            return res;
        }

        /// <summary>
        /// Linear interpolation on each axis: 0 gives the bottom-left coordinate, 1 gives the
        /// top-right one, and values outside that range extrapolate. Example: corners (0,0) and
        /// (200,100) with ratios (0.5, 0.25) give (100, 25); z is taken from bottomLeft.
        /// </summary>
        public Vector3 GetRatioPosition(float x, float y) {
            return new Vector3(
                bottomLeft.x * (1.0f - x) + topRight.x * x,
                bottomLeft.y * (1.0f - y) + topRight.y * y,
                bottomLeft.z);
        }
    }

    public class UIHelper : SingletonMonoBehaviour<UIHelper>
    {
        private GlobalWork gWork = GlobalWork.Instance;
        private EventBus eventBus = EventBus.Instance;
        private StartsMover startsMover;
        private Text overworldTextPrototype;
        public Transform overworldCanvas;
        private Text hudTextPrototype;
        public Transform hudCanvas;
        private Text pauseMenuTextPrototype;

        /// <summary>
        /// Handlers are registered under the type name with priority 100 as soon as the singleton
        /// is constructed, before any screen exists.
        /// </summary>
        public UIHelper() {
            var selfTag = GetType().ToString();
            eventBus.On(
                STARTS_MOVER_EVENT.OVERWORLD_START, selfTag, 100, OnOverworldStart);
            eventBus.On(
                VOID_EVENT.GAME_HUD_START, selfTag, 100, OnGameHUDStart);
            eventBus.On(
                PAUSE_MENU_EVENT.GAME_PAUSED, selfTag, 100, OnGamePaused);
        }

        // Overworld text printing
        private void OnOverworldStart(StartsMover startsMover) {
            // The overworld title text becomes the style prototype, and its parent becomes the
            // canvas for new overworld text.
            this.startsMover = startsMover;
            overworldTextPrototype = startsMover._uiCommon._text_title;
            overworldCanvas = overworldTextPrototype.transform.parent;
        }

        private void OnGameHUDStart() {
            hudCanvas = gWork.manHUD.objUICanvas.transform;
            hudTextPrototype = gWork.manHUD.mCollectedPropName;
        }

        private void OnGamePaused(PauseMenu pauseMenu) {
            // Each time the game pauses, the prototype is looked up again by a fixed child path
            // under the pause canvas.
            pauseMenuTextPrototype = pauseMenu.canvas.Find(
              "Canvas/Guide/Text_PrinceStar").gameObject.GetComponent<Text>();
        }

        public Font GetOverworldTextFont() {
            return overworldTextPrototype.font;
        }

        /// <summary>
        /// Requires OnOverworldStart to have run, since it copies from overworldTextPrototype.
        /// </summary>
        public Text CreateOverworldText(Transform parent) {
            var go = new GameObject();
            go.transform.parent = parent;
            var text = go.AddComponent<Text>();
            CopyTextProps(overworldTextPrototype, text);

            return text;
        }

        public Text CreateOverworldText() {
            return CreateOverworldText(overworldCanvas);
        }

        public UIRect GetOverworldBoundaryRect() {
            // Both corners are looked up by name on every call, so the box follows the current
            // layout; the overworld canvas must already be set.
            var bottomLeft = overworldCanvas.Find(
                "go_earchUI/Text_L1<<").transform.position;
            var topRight = overworldCanvas.Find("Text_title").transform.position;
            var res = new UIRect(bottomLeft, topRight);

            return res;
        }

        public Vector3 GetOverworldPosition(float x, float y) {
            return GetOverworldBoundaryRect().GetRatioPosition(x, y);
        }

        public Text CloneText(Text source) {
            var go = new GameObject();
            // The clone goes under the source's parent, so it lives on the same canvas.
            go.transform.parent = source.gameObject.transform.parent;
            var target = go.AddComponent<Text>();
            CopyTextProps(source, target);

            return target;
        }

        /// <summary>
        /// Activates the target and copies world position, local scale and font settings. Colour
        /// and vertical overflow are not copied, so callers set them where needed, as CreateHUDText
        /// does.
        /// </summary>
        public void CopyTextProps(Text source, Text target) {
            // Positions
            target.gameObject.SetActive(true);
            target.transform.position = CloneVec3(source.transform.position);
            target.transform.localScale = CloneVec3(source.transform.localScale);

            // Text props
            target.horizontalOverflow = source.horizontalOverflow;

            target.alignment = source.alignment;
            target.font = source.font;
            target.fontSize = source.fontSize;
            target.fontStyle = source.fontStyle;
            target.lineSpacing = source.lineSpacing;
        }

        public Vector3 CloneVec3(Vector3 v) {
            var res = new Vector3(v.x, v.y, v.z);
            return res;
        }

        public void SetTextPosition(Text text, float x, float y) {
            var pos = text.transform;
            // Only x and y change; z keeps the text's current value.
            pos.position = new Vector3(x, y, pos.position.z);
        }

        // HUD text printing
        public Text CreateHUDText(Transform parent) {
            var go = new GameObject();
            go.transform.parent = parent;
            var text = go.AddComponent<Text>();
            CopyTextProps(hudTextPrototype, text);

            // After copying the HUD prototype, scale is reset to 1 and overflow is allowed both
            // ways, so the text is neither wrapped nor clipped at its rectangle.
            text.transform.localScale = new Vector3(1f, 1f, 1f);
            text.horizontalOverflow = HorizontalWrapMode.Overflow;
            text.verticalOverflow = VerticalWrapMode.Overflow;

            // Black text with an opaque black drop shadow offset 2 units right and 4 down.
            text.color = Color.black;
            var shadow = go.AddComponent<Shadow>();
            shadow.effectColor = new Color(0f, 0f, 0f, 1f);
            shadow.effectDistance = new Vector2(2f, -4f);

            return text;
        }

        public Text CreateHUDText() {
            return CreateHUDText(hudCanvas);
        }

        public UIRect GetHUDBoundaryRect() {
            // Bottom-left comes from the collected-prop name text and top-right from the first
            // time-target text; both are read from GlobalWork on every call.
            var bottomLeft = gWork.manHUD.mCollectedPropName.transform.position;
            var topRight = gWork.textTimeTarget[0].transform.position;
            var res = new UIRect(bottomLeft, topRight);

            return res;
        }

        public Vector3 GetHUDPosition(float x, float y) {
            return GetHUDBoundaryRect().GetRatioPosition(x, y);
        }

        // Pause menu text printing
        public Text CreatePauseMenuText() {
            var go = new GameObject();
            // SetParent with worldPositionStays false keeps the local transform under the new
            // parent; CopyTextProps then sets the world position from the prototype.
            go.transform.SetParent(pauseMenuTextPrototype.transform.parent, false);
            var text = go.AddComponent<Text>();
            CopyTextProps(pauseMenuTextPrototype, text);

            return text;
        }
    }
}
