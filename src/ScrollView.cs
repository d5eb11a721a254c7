using System;
using UnityEngine;

/// <summary>
/// A clipped, dragged list made by ScreenUtils.addScrollView: the panel with its UIScrollView,
/// an optional scroll bar, and a grid or a table holding the rows.
/// </summary>
public class ScrollView
{
    public UIPanel panel;
    public UIScrollView scrollView;
    public UIScrollBar scrollBar;
    public UIGrid grid;
    public UITable table;
    // When false, reposition keeps the scroll position instead of going back to the start.
    public bool doScrollViewResetPosition = true;
    // Called after each reposition.
    public Action onReset;

    public GameObject content
    {
        get { return grid != null ? grid.gameObject : table.gameObject; }
    }

    // Lets the rows' own objects drag the view.
    public void addDragScrollView(GameObject go)
    {
        NGUITools.AddMissingComponent<UIDragScrollView>(go).scrollView = scrollView;
    }

    public void reposition()
    {
        if (grid != null) grid.Reposition();
        if (table != null) table.Reposition();
        if (doScrollViewResetPosition) scrollView.ResetPosition();
        scrollView.UpdateScrollbars(true);
        if (onReset != null) onReset();
    }

    // For chats: lays the rows out again and keeps the bar where it is, so new lines show at the bottom.
    public void chatReposition()
    {
        float value = scrollBar != null ? scrollBar.value : 0f;
        if (table != null) table.Reposition();
        if (grid != null) grid.Reposition();
        scrollView.UpdateScrollbars(true);
        if (scrollBar != null) scrollBar.value = value;
    }

    // A view whose screen was hidden (its grid or table destroyed with it) has nothing left to clear.
    public void clearAll()
    {
        if (grid == null && table == null) return;
        Transform t = content.transform;
        for (int i = t.childCount - 1; i >= 0; i--) {
            GameObject child = t.GetChild(i).gameObject;
            child.transform.parent = null;
            NGUITools.Destroy(child);
        }
        reposition();
    }
}
