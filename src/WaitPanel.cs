using UnityEngine;

/// <summary>
/// The one "please wait" label shown while a reply or a load is awaited. create replaces any
/// earlier one; it goes away with destroy or with its parent.
/// </summary>
public static class WaitPanel
{
    private static UILabel label;

    public static void create(GameObject parent, Style style)
    {
        create(parent, style, Vector3.zero);
    }

    // Centred on the given object.
    public static void create(GameObject parent, Style style, GameObject center)
    {
        create(parent, style, Vector3.zero);
        label.transform.position = center.transform.position;
    }

    public static void create(GameObject parent, Style style, Vector3 position)
    {
        destroy();
        label = ScreenUtils.addLabelLocalized(parent, "wait", style, "wait", UIWidget.Pivot.Center, 10);
        label.transform.localPosition = position;
    }

    public static void destroy()
    {
        if (label != null) NGUITools.Destroy(label.gameObject);
        label = null;
    }

    public static void setVisi(bool visible)
    {
        if (label != null) NGUITools.SetActive(label.gameObject, visible);
    }
}
