// Stands in for NGUI UIWidget: a rectangle with colour, size, depth and pivot (nothing is drawn).
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100;
    protected int mHeight = 100;
    protected int mDepth;

    public Color color { get => mColor; set => mColor = value; }
    public override float alpha { get => mColor.a; set => mColor.a = value; }
    public Pivot pivot { get => mPivot; set => mPivot = value; }
    public int depth { get => mDepth; set => mDepth = value; }
    public virtual int width { get => mWidth; set => mWidth = Mathf.Max(value, 2); }
    public int height { get => mHeight; set => mHeight = Mathf.Max(value, 2); }
    public Vector2 localSize => new Vector2(width, height);

    // Offset of the pivot inside the rectangle: (0,0) bottom-left .. (1,1) top-right.
    public Vector2 pivotOffset => PivotOffset(mPivot);

    public static Vector2 PivotOffset(Pivot p)
    {
        int i = (int)p;
        return new Vector2(i % 3 * 0.5f, 1f - i / 3 * 0.5f);
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    /// <summary>
    /// Empty in this stub; NGUI's widget rounds its local position and resets its scale to plus or
    /// minus one.
    /// </summary>
    public virtual void MakePixelPerfect() { }

    // Sizes the widget from edges anchored to widgets or panels (the size only; nothing is placed).
    public override void UpdateAnchors()
    {
        Vector2? l = TargetSize(leftAnchor), r = TargetSize(rightAnchor), b = TargetSize(bottomAnchor), t = TargetSize(topAnchor);
        if (l != null && r != null)
            width = Mathf.RoundToInt(r.Value.x * rightAnchor.relative + rightAnchor.absolute - (l.Value.x * leftAnchor.relative + leftAnchor.absolute));
        if (b != null && t != null)
            height = Mathf.RoundToInt(t.Value.y * topAnchor.relative + topAnchor.absolute - (b.Value.y * bottomAnchor.relative + bottomAnchor.absolute));
    }

    static Vector2? TargetSize(AnchorPoint p)
    {
        if (p.target == null) return null;
        UIWidget w = p.target.GetComponent<UIWidget>();
        if (w != null) return w.localSize;
        UIPanel panel = p.target.GetComponent<UIPanel>();
        return panel != null ? new Vector2(panel.width, panel.height) : (Vector2?)null;
    }
}
