// Stand-in for Unity's UI module (UnityEngine.UI; the Unity engine is not here): the components keep
// their settings and draw nothing. A Text whose text changes writes the new text to standard output,
// so that what the screen shows can be read.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        Material mat;
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get { return mat ?? defaultMaterial; } set { mat = value; } }
        public virtual Material defaultMaterial { get { return Canvas.defaultGraphicMaterial; } }
        public virtual Material materialForRendering { get { return material; } }
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
    }

    public abstract class MaskableGraphic : Graphic
    {
        /// <summary>Keeps a text component's new text and writes it, when it changes, to standard output.</summary>
        internal void SetShownText(ref string field, string value)
        {
            value = value ?? "";
            if (field == value) return;
            field = value;
            if (value.Length > 0) Console.Out.WriteLine("[text " + name + "] " + value);
        }
    }

    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    public class Text : MaskableGraphic
    {
        string value = "";
        public virtual string text { get { return value; } set { SetShownText(ref this.value, value); } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        /// <summary>Lines as laid out at the text's width, characters taken as half as wide as the font size.</summary>
        public TextGenerator cachedTextGeneratorForLayout { get { return new TextGenerator(value, rectTransform.rect.width, fontSize); } }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        /// <summary>
        /// A rough estimate, not Unity's laid-out width: every character, newlines included, counts
        /// half the font size, so "ab\ncd" at size 14 gives 5*14*0.5 = 35.
        /// </summary>
        public float preferredWidth { get { return value.Length * fontSize * 0.5f; } }
        public float preferredHeight { get { return (value.Split('\n').Length) * fontSize * lineSpacing * 1.15f; } }
    }

    public class TextGenerator
    {
        readonly int lines;
        public TextGenerator() { }
        internal TextGenerator(string text, float width, int fontSize)
        {
            // Estimates wrapping instead of laying out glyphs as Unity does: at width 100 and size
            // 14 a line holds (int)(100/7) = 14 characters, so a 30-character line counts
            // (30+13)/14 = 3 lines and an empty one counts 1.
            int perLine = System.Math.Max(1, (int)(width / (fontSize * 0.5f)));
            foreach (var line in text.Split('\n')) lines += System.Math.Max(1, (line.Length + perLine - 1) / perLine);
        }
        public int lineCount { get { return lines; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public override Texture mainTexture { get { return sprite?.texture; } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
        public override Texture mainTexture { get { return texture; } }
    }

    public class Selectable : UIBehaviour
    {
        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float current;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// Changing minValue or maxValue does not re-clamp the held value here, unlike Unity's
        /// Slider.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (current == v) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        /// <summary>
        /// Setting this neither clamps it to 0..1 nor invokes onValueChanged, unlike Unity's
        /// Scrollbar.
        /// </summary>
        public float value { get; set; }
        public float size { get; set; } = 0.2f;
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Scrollbar verticalScrollbar { get; set; }
        public Scrollbar horizontalScrollbar { get; set; }
        /// <summary>
        /// Only stored: the content does not move and onValueChanged is not invoked, as they are in
        /// Unity's ScrollRect.
        /// </summary>
        public float verticalNormalizedPosition { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        string value = "";
        public string text { get { return value; } set { value = value ?? ""; if (this.value == value) return; this.value = value; onValueChanged.Invoke(value); } }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public bool isFocused { get; private set; }
        public void ActivateInputField() { isFocused = true; }
    }

    public class Dropdown : Selectable
    {
        public int value { get; set; }
        public void RefreshShownValue() { }
    }

    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }

    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1, -1);
    }

}

namespace UnityEngine
{

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        static Material defaultMaterial;
        internal static Material defaultGraphicMaterial { get { return defaultMaterial ?? (defaultMaterial = new Material((Shader)null)); } }
        public float planeDistance { get; set; } = 100f;
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : (Vector2)worldPoint;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Always returns true and takes the point at depth 1 in front of the camera, where
            // Unity casts a ray onto the rectangle's plane and returns false when it misses.
            Vector3 world = cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1f)) : (Vector3)screenPoint;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class CanvasRenderer : Component
    {
        Color color = Color.white;
        public float GetAlpha() { return color.a; }
        public void SetAlpha(float alpha) { color.a = alpha; }
        public Color GetColor() { return color; }
        public void SetColor(Color c) { color = c; }
        public void Clear() { }
    }
}
