using UnityEngine;

// Stands in for NGUI UIWidget: a rectangle with colour, size, depth and pivot (nothing is drawn).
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

    public virtual void MakePixelPerfect() { }

    public override void UpdateAnchors()
    {
        UIWidget l = leftAnchor.target != null ? leftAnchor.target.GetComponent<UIWidget>() : null;
        UIWidget r = rightAnchor.target != null ? rightAnchor.target.GetComponent<UIWidget>() : null;
        if (l != null && r != null)
            width = Mathf.RoundToInt(r.width * rightAnchor.relative + rightAnchor.absolute - (l.width * leftAnchor.relative + leftAnchor.absolute));
        UIWidget b = bottomAnchor.target != null ? bottomAnchor.target.GetComponent<UIWidget>() : null;
        UIWidget t = topAnchor.target != null ? topAnchor.target.GetComponent<UIWidget>() : null;
        if (b != null && t != null)
            height = Mathf.RoundToInt(t.height * topAnchor.relative + topAnchor.absolute - (b.height * bottomAnchor.relative + bottomAnchor.absolute));
    }
}
