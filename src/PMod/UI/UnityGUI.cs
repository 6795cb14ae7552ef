/*
 * Builds solid-colour textures with an optional one-pixel border, and wraps a texture in a box
 * GUIStyle for immediate-mode GUI drawing.
 */
using UnityEngine;

namespace PMod.UI
{
    static class UnityGUI
    {
        /// <summary>
        /// Using the fill colour as the border gives a uniform texture.
        /// </summary>
        public static Texture2D CreateSolidTexture(Color color, int widthPx, int heightPx) {
            return CreateSolidTexture(color, widthPx, heightPx, color);
        }

        public static Texture2D CreateSolidTexture(
            Color color,
            int widthPx,
            int heightPx,
            Color borderColor) {

            var texture = new Texture2D(widthPx, heightPx);

            var pixels = new Color[widthPx * heightPx];
            for (int i = 0; i < pixels.Length; i++) {
                // Pixels are stored row-major: the first and last width entries form the edge
                // rows, and the index modulo width picks the side columns. Example: a 4×3 texture
                // has 12 pixels, and only pixels 5 and 6 get the fill colour.
                bool border = i < widthPx || i + widthPx > pixels.Length
                  || i % widthPx == 0 || i % widthPx == widthPx - 1;

                pixels[i] = border ? borderColor : color;
            }

            // Apply uploads the pixel array to the GPU; until it is called, the texture does not
            // show the new pixels.
            texture.SetPixels(pixels);
            texture.Apply();
            return texture;
        }

        public static GUIStyle GetBoxStyle(Texture2D texture) {
            // Reads GUI.skin, so this must be called from within OnGUI.
            var style = new GUIStyle(GUI.skin.box);
            style.normal.background = texture;
            return style;
        }
    }
}
