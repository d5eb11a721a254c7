using UnityEngine;

/// <summary>
/// A label telling that a list is empty, centred on the given object.
/// </summary>
public class EmptyPanel
{
    private UILabel label;

    public EmptyPanel(GameObject parent, string text, Style style, GameObject center)
    {
        label = ScreenUtils.addLabel(parent, "empty", style, text, UIWidget.Pivot.Center, 10);
        label.transform.position = center.transform.position;
    }

    public void setVisible(bool visible)
    {
        NGUITools.SetActive(label.gameObject, visible);
    }
}
