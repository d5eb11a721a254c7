using UnityEngine;

/// <summary>
/// Anchors a widget's four edges to a target. Offsets and relative positions are given as
/// (top, left, bottom, right); a relative position is 0 for the target's left/bottom edge and 1
/// for its right/top edge.
/// </summary>
public static class AnchorsUtils
{
    // By default each edge is anchored to the same edge of the target.
    private static readonly Vector4 SAME_EDGES = new Vector4(1, 0, 0, 1);

    public static void unified(UIRect widget, Transform target, Vector4 offsets)
    {
        unified(widget, target, offsets, SAME_EDGES);
    }

    public static void unified(GameObject widget, Transform target, Vector4 offsets, Vector4 relative)
    {
        unified(widget.GetComponent<UIRect>(), target, offsets, relative);
    }

    public static void unified(UIRect widget, Transform target, Vector4 offsets, Vector4 relative)
    {
        anchor(widget, widget.topAnchor, target, relative.x, (int)offsets.x);
        anchor(widget, widget.leftAnchor, target, relative.y, (int)offsets.y);
        anchor(widget, widget.bottomAnchor, target, relative.z, (int)offsets.z);
        anchor(widget, widget.rightAnchor, target, relative.w, (int)offsets.w);
        ResetAndUpdate(widget);
    }

    public static UIRect anchor(UIRect widget, UIRect.AnchorPoint point, Transform target, float relative, int absolute)
    {
        point.target = target;
        point.relative = relative;
        point.absolute = absolute;
        return widget;
    }

    public static void ResetAndUpdate(UIRect widget)
    {
        widget.ResetAndUpdateAnchors();
    }
}
