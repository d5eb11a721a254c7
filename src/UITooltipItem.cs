using System;
using UnityEngine;

/// <summary>
/// Shows text in a label beside the object while it is pressed (or on NGUI's tooltip event), and
/// calls onShow each time it appears.
/// </summary>
public class UITooltipItem : MonoBehaviour
{
    public string text;
    public Action onShow;

    private UILabel label;

    void OnPress(bool isPressed)
    {
        OnTooltip(isPressed);
    }

    void OnTooltip(bool show)
    {
        if (show && label == null && !string.IsNullOrEmpty(text)) {
            label = ScreenUtils.addLabel(gameObject, "tooltip", ScreenUtils.getStyle(), text, UIWidget.Pivot.Bottom, 10);
            if (onShow != null) onShow();
        } else if (!show && label != null) {
            NGUITools.Destroy(label.gameObject);
            label = null;
        }
    }

    void OnDestroy()
    {
        if (label != null) NGUITools.Destroy(label.gameObject);
    }
}
