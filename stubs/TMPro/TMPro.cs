// Stand-in for TextMesh Pro (TMPro; not here): the text components keep their text and settings and
// draw nothing. A text that changes writes the new text to standard output, as UI Text does.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026, BottomRight = 1028 }

    public abstract class TMP_Text : MaskableGraphic
    {
        string value = "";
        public virtual string text { get { return value; } set { SetShownText(ref this.value, value); } }
        public float fontSize { get; set; } = 36f;
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public bool richText { get; set; } = true;
        public float preferredWidth { get { return value.Length * fontSize * 0.5f; } }
        public float preferredHeight { get { return value.Split('\n').Length * fontSize * 1.15f; } }

        /// <summary>TMP's numeric format: {0} takes the value, {0:N} with N decimals.</summary>
        public void SetText(string format, float arg0) { text = string.Format(format.Replace("{0:", "{0:F"), arg0); }
        public void SetText(string sourceText) { text = sourceText; }
    }

    public class TextMeshProUGUI : TMP_Text { }

}
