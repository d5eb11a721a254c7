// Stands in for NGUI UILabel: a text widget; its size follows the text when the overflow says so.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    string mText = "";
    int mFontSize = 16;
    Overflow mOverflow = Overflow.ShrinkContent;

    public Font trueTypeFont;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Vector2 effectDistance = Vector2.one;
    public int maxLineCount;
    public int spacingX;
    public int spacingY;

    public string text { get => mText; set { mText = value ?? ""; Resize(); } }
    public int fontSize { get => mFontSize; set { mFontSize = value; Resize(); } }
    public Overflow overflowMethod { get => mOverflow; set { mOverflow = value; Resize(); } }

    // A new width re-measures the height of a label that grows downwards.
    public override int width
    {
        get => mWidth;
        set { mWidth = Mathf.Max(value, 2); if (mOverflow == Overflow.ResizeHeight) Resize(); }
    }

    public override void MakePixelPerfect()
    {
        Overflow o = mOverflow;
        mOverflow = Overflow.ResizeFreely;
        Resize();
        mOverflow = o;
    }

    // Measures the text with NGUIText's plain per-character metrics.
    void Resize()
    {
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
        NGUIText.fontSize = mFontSize;
        NGUIText.fontScale = 1f;
        NGUIText.spacingX = spacingX;
        NGUIText.encoding = true;
        NGUIText.maxLines = maxLineCount;
        NGUIText.regionWidth = mOverflow == Overflow.ResizeFreely ? 1000000 : width;
        NGUIText.regionHeight = 1000000;
        NGUIText.WrapText(mText, out string wrapped);
        Vector2 size = NGUIText.CalculatePrintedSize(wrapped);
        if (mOverflow == Overflow.ResizeFreely) mWidth = Mathf.Max(Mathf.CeilToInt(size.x), 2);
        mHeight = Mathf.Max(Mathf.CeilToInt(size.y), 2);
    }
}
