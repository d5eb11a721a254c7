// Stands in for NGUI UITable: places its children in columns by the size of their widgets on Reposition.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public enum Direction { Down, Up }

    public int columns;
    public Direction direction = Direction.Down;
    public Vector2 padding = Vector2.zero;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public void Reposition()
    {
        List<Transform> list = NGUITools.ActiveChildren(transform);
        int cols = columns > 0 ? columns : list.Count;
        if (cols == 0) return;
        Vector2[] sizes = new Vector2[list.Count];
        float[] colW = new float[cols];
        for (int i = 0; i < list.Count; ++i)
        {
            sizes[i] = NGUITools.ContentSize(list[i]);
            colW[i % cols] = Mathf.Max(colW[i % cols], sizes[i].x);
        }
        float y = 0f;
        for (int row = 0; row * cols < list.Count; ++row)
        {
            float x = 0f, rowH = 0f;
            for (int c = 0; c < cols && row * cols + c < list.Count; ++c)
            {
                int i = row * cols + c;
                Transform t = list[i];
                t.localPosition = new Vector3(x + padding.x, direction == Direction.Down ? -y - padding.y : y + padding.y, t.localPosition.z);
                x += colW[c] + padding.x * 2f;
                rowH = Mathf.Max(rowH, sizes[i].y);
            }
            y += rowH + padding.y * 2f;
        }
    }
}
