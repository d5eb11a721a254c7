/*
 * On Start, sets to zero the horizontal offset of a scroll view, its child grid and its panel's
 * clip region. When fixGridPos is set, it also moves the grid's y to the y of the panel's final
 * clip region.
 */
using UnityEngine;

public class ScrollViewFixPosition : MonoBehaviour
{
    public bool fixGridPos = false;

    /// <summary>
    /// Expects a UIScrollView and a UIPanel on this object and a UIGrid below it; if any one is
    /// missing, this throws.
    /// </summary>
    private void Start()
    {
        var scrollView = GetComponent<UIScrollView>();
        var uiGrid = GetComponentInChildren<UIGrid>();
        var panel = scrollView.gameObject.GetComponent<UIPanel>();
        Vector2 clipOffset;

        Vector3 position = scrollView.transform.localPosition;
        position.x = 0;
        scrollView.transform.localPosition = position;

        position = uiGrid.transform.localPosition;
        position.x = 0;
        uiGrid.transform.localPosition = position;

        Vector4 baseClipRegion = panel.baseClipRegion;
        baseClipRegion.x = 0;
        panel.baseClipRegion = baseClipRegion;

        clipOffset = panel.clipOffset;
        clipOffset.x = 0;
        panel.clipOffset = clipOffset;

        position = scrollView.transform.localPosition;
        position.x = 0;
        scrollView.transform.localPosition = position;

        position = uiGrid.transform.localPosition;
        position.x = 0;
        if (fixGridPos)
        {
            position.y = panel.finalClipRegion.y;
        }

        uiGrid.transform.localPosition = position;
    }

    private void Update()
    {
    }
}
