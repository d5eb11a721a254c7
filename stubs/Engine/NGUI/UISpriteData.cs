// Stands in for NGUI UISpriteData: the name, size and borders of one sprite of an atlas.
public class UISpriteData
{
    public string name = "Sprite";
    public int x, y, width, height;
    public int borderLeft, borderRight, borderTop, borderBottom;
}
