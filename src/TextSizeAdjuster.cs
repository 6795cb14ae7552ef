/*
 * Resizes a UI Text's RectTransform to the text's preferred width, height or both, clamping each
 * size to optional limits. The size that is not being adjusted keeps its current value but is
 * still clamped. Resizing runs at Start, every frame when AlwaysUpdate is set, from the
 * component's context menu, and also in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[DisallowMultipleComponent]
[RequireComponent(typeof(Text))]
public class TextSizeAdjuster : MonoBehaviour
{
    private Text text;

    public enum AdjustMode
    {
        None,
        Height,
        Width,
        HeightAndWidth,
    }

    public AdjustMode Mode;
    /// <summary>
    /// A limit applies only when it is above zero, so the -1 default turns it off.
    /// </summary>
    public float MaxWidth = -1f;
    public float MaxHeight = -1f;
    public float MinWidth = -1f;
    public float MinHeight = -1f;
    public bool AlwaysUpdate;
    Vector2 buffer = Vector2.zero;
    /// <summary>
    /// Fetches the Text lazily on first use; Adjust also refreshes the field before the helpers
    /// read it through this property.
    /// </summary>
    private Text Text { get { return text ?? (text = GetComponent<Text>()); } }

    // Use this for initialization
    void Start()
    {
        Adjust();
    }

    // Update is called once per frame
    void Update()
    {
        if (AlwaysUpdate)
        {
            Adjust();
        }
    }

    void OnValidate()
    {
    }

    [ContextMenu("Adjust")]
    public void Adjust()
    {
        text = GetComponent<Text>();


        if ((Mode == AdjustMode.Width || Mode == AdjustMode.HeightAndWidth))
        {
            // Width modes switch horizontal overflow on so that lines are not wrapped at the
            // current width before the width is measured.
            if (text.horizontalOverflow != HorizontalWrapMode.Overflow)
            {
                text.horizontalOverflow = HorizontalWrapMode.Overflow;
            }
        }

        // None matches no case, so nothing is resized.
        switch (Mode)
        {
            case AdjustMode.Height:
                AdjustHeight();
                break;

            case AdjustMode.Width:
                AdjustWidth();
                break;

            case AdjustMode.HeightAndWidth:
                AdjustBoth();
                break;
        }
    }

    private void AdjustBoth()
    {
        float newWidth = Text.preferredWidth;
        float newHeight = Text.preferredHeight;

        // Max is applied before Min, so Min wins when they conflict: a preferred 120 with MaxWidth
        // 100 and MinWidth 150 ends at 150.
        if (MaxWidth > 0 && newWidth > MaxWidth) newWidth = MaxWidth;
        if (MinWidth > 0 && newWidth < MinWidth) newWidth = MinWidth;

        if (MaxHeight > 0 && newHeight > MaxHeight) newHeight = MaxHeight;
        if (MinHeight > 0 && newHeight < MinHeight) newHeight = MinHeight;

        // buffer is a field shared by all three helpers; both of its components are overwritten
        // before it is assigned.
        buffer.x = newWidth;
        buffer.y = newHeight;

        Text.rectTransform.sizeDelta = buffer;
    }

    private void AdjustHeight()
    {
        // The current width is kept but still clamped, so a width outside the limits changes here
        // too.
        float oldWidth = Text.rectTransform.sizeDelta.x;
        float newHeight = Text.preferredHeight;

        if (MaxWidth > 0 && oldWidth > MaxWidth) oldWidth = MaxWidth;
        if (MinWidth > 0 && oldWidth < MinWidth) oldWidth = MinWidth;

        if (MaxHeight > 0 && newHeight > MaxHeight) newHeight = MaxHeight;
        if (MinHeight > 0 && newHeight < MinHeight) newHeight = MinHeight;

        buffer.x = oldWidth;
        buffer.y = newHeight;

        Text.rectTransform.sizeDelta = buffer;
    }

    private void AdjustWidth()
    {
        float newWidth = Text.preferredWidth;
        float oldHeight = Text.rectTransform.sizeDelta.y;

        if (MaxWidth > 0 && newWidth > MaxWidth) newWidth = MaxWidth;
        if (MinWidth > 0 && newWidth < MinWidth) newWidth = MinWidth;

        if (MaxHeight > 0 && oldHeight > MaxHeight) oldHeight = MaxHeight;
        if (MinHeight > 0 && oldHeight < MinHeight) oldHeight = MinHeight;

        buffer.x = newWidth;
        buffer.y = oldHeight;

        Text.rectTransform.sizeDelta = buffer;
    }
}
