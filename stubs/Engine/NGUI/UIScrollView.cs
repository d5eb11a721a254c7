// Stands in for NGUI UIScrollView: holds how its panel's content scrolls; its scroll bars hold the position.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public float momentumAmount = 35f;
    public bool disableDragIfFits;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    public OnDragNotification onDragFinished;
    public UIScrollView coefTarget;
    public float coef = 1f;

    Vector3 mMoved;

    public UIPanel panel => GetComponent<UIPanel>();

    // True when the content under the scroll view is taller than the panel's clip region.
    public bool shouldMoveVertically => movement != Movement.Horizontal && panel != null && NGUITools.ContentSize(transform).y > panel.finalClipRegion.w;

    // Moves the content by the given amount: the view moves and its panel's clip moves back by as much.
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        mMoved += relative;
        UIPanel p = panel;
        if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
    }

    // Links a view that follows drags of this one, scaled by the ratio of their grid cells (drags are
    // not simulated, so the link is only kept).
    public void setCoef(UIScrollView target)
    {
        coefTarget = target;
        UIGrid mine = GetComponentInChildren<UIGrid>(), theirs = target != null ? target.GetComponentInChildren<UIGrid>() : null;
        coef = mine != null && theirs != null && mine.cellWidth != 0f ? theirs.cellWidth / mine.cellWidth : 1f;
    }

    // Moves the content back to where it started and the scroll bars to their start.
    public void ResetPosition()
    {
        MoveRelative(-mMoved);
        if (horizontalScrollBar != null) horizontalScrollBar.value = 0f;
        if (verticalScrollBar != null) verticalScrollBar.value = 0f;
    }

    public void UpdateScrollbars(bool recalculateBounds)
    {
        Vector2 s = NGUITools.ContentSize(transform);
        UIPanel p = panel;
        if (p == null) return;
        if (horizontalScrollBar is UIScrollBar h) h.barSize = s.x > 0f ? Mathf.Clamp01(p.finalClipRegion.z / s.x) : 1f;
        if (verticalScrollBar is UIScrollBar v) v.barSize = s.y > 0f ? Mathf.Clamp01(p.finalClipRegion.w / s.y) : 1f;
    }
}
