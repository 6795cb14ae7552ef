/*
 * Draws a horizontal bar with IMGUI: a light outer box, a darker inner box inset by PADDING
 * pixels, a coloured fill whose width follows a ratio, and centred text on top. Background
 * textures are built once, and the fill texture is rebuilt each time its colour changes. OnGUI has
 * to be called from a Unity OnGUI pass to draw anything.
 */
using System;
using UnityEngine;
using PMod.UI;

namespace PMod.Gameplay {
    class GuiGauge {
        const int PADDING = 2;
        const int MIN_WIDTH = 0;

        Rect outerBgRect;
        Rect innerBgRect;
        Rect gaugeRect;

        readonly Color OUTER_BG_COLOR = new Color(0.8f, 0.8f, 0.8f, 1f);
        readonly Color INNER_BG_COLOR = new Color(0.4f, 0.4f, 0.4f, 1f);
        
        Texture2D outerBgTexture;
        Texture2D innerBgTexture;
        public Texture2D gaugeTexture;
        Texture2D textTexture;

        public string text = "";
        public int fontSize = 0;

        public GuiGauge(Rect outerBgRect, Color gaugeColor) {
            this.outerBgRect = outerBgRect;
            // Inset by 2 pixels on every side; for example, a 100×20 outer rect gives a 96×16
            // inner rect.
            innerBgRect = new Rect(
                outerBgRect.x + PADDING,
                outerBgRect.y + PADDING,
                outerBgRect.width - 2*PADDING,
                outerBgRect.height - 2*PADDING
            );
            gaugeRect = new Rect(innerBgRect.x, innerBgRect.y, MIN_WIDTH, innerBgRect.height);

            InitTextures();
            SetGaugeColor(gaugeColor);
        }

        private void InitTextures() {
            outerBgTexture = UnityGUI.CreateSolidTexture(OUTER_BG_COLOR, (int)outerBgRect.width, (int)outerBgRect.height);
            innerBgTexture = UnityGUI.CreateSolidTexture(INNER_BG_COLOR, (int)innerBgRect.width, (int)innerBgRect.height);
            // Fully transparent, so the label draws only its text over the fill.
            textTexture = UnityGUI.CreateSolidTexture(new Color(0, 0, 0, 0), (int)innerBgRect.width, (int)innerBgRect.height);
        }

        public void SetGaugeRatio(float ratio) {
            // Scales the inner width with a floor of 1 pixel; for example, 0.5 of 96 gives 48.
            gaugeRect.width = Math.Max(1, innerBgRect.width * ratio);
        }

        public void SetGaugeColor(Color newColor) {
            // Builds a new texture on every call.
            gaugeTexture = UnityGUI.CreateSolidTexture(newColor, (int)innerBgRect.width, (int)innerBgRect.height);
        }

        public void OnGUI() {
            GUI.Box(outerBgRect, "", UnityGUI.GetBoxStyle(outerBgTexture));
            GUI.Box(innerBgRect, "", UnityGUI.GetBoxStyle(innerBgTexture));

            // Fills of 3 pixels or less are not drawn, so the 1-pixel floor leaves the bar looking
            // empty.
            if (gaugeRect.width > 3) GUI.Box(gaugeRect, "", UnityGUI.GetBoxStyle(gaugeTexture));
            GUI.Label(innerBgRect, text, GetTextStyle());
        }

        private GUIStyle GetTextStyle() {
            // A fresh style is built on every draw, copying the skin's box style and swapping in
            // the transparent background.
            GUIStyle textStyle = new GUIStyle(GUI.skin.box);
            textStyle.fontSize = fontSize;
            textStyle.normal.background = textTexture;
            textStyle.alignment = TextAnchor.MiddleCenter;
            textStyle.padding = new RectOffset(0, 0, 0, 0);

            return textStyle;
        }
    }
}
