// Stands in for NGUI UIGrid: places its children in rows or columns of fixed cells on Reposition.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = NGUITools.ActiveChildren(transform);
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    public void Reposition()
    {
        List<Transform> list = NGUITools.ActiveChildren(transform);
        int x = 0, y = 0, maxX = 0, maxY = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (pivot == UIWidget.Pivot.TopLeft || list.Count == 0) return;
        // Moves the block so that the pivot point of its cells lies on the grid's origin.
        Vector2 po = UIWidget.PivotOffset(pivot);
        float w = (arrangement == Arrangement.Horizontal ? maxX : maxY) * cellWidth;
        float h = (arrangement == Arrangement.Horizontal ? maxY : maxX) * cellHeight;
        Vector3 shift = new Vector3(-po.x * w, (1f - po.y) * h, 0f);
        foreach (Transform t in list) t.localPosition += shift;
    }
}
