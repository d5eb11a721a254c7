// Stands in for NGUI UISprite: a widget showing a named sprite of an atlas (nothing is drawn).
using UnityEngine;

public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    public UIAtlas atlas;
    public string spriteName;
    public Type type = Type.Simple;
    public Flip flip = Flip.Nothing;

    // The atlas entry, or a plain entry sized like the widget when the atlas does not hold it.
    public UISpriteData GetAtlasSprite()
    {
        UISpriteData sd = atlas != null ? atlas.GetSprite(spriteName) : null;
        return sd ?? new UISpriteData { name = spriteName, width = width, height = height };
    }

    public Vector4 border
    {
        get
        {
            UISpriteData sd = atlas != null ? atlas.GetSprite(spriteName) : null;
            return sd == null ? Vector4.zero : new Vector4(sd.borderLeft, sd.borderBottom, sd.borderRight, sd.borderTop);
        }
    }

    public override void MakePixelPerfect()
    {
        UISpriteData sd = atlas != null ? atlas.GetSprite(spriteName) : null;
        if (sd == null || type == Type.Sliced || type == Type.Tiled) return;
        width = sd.width;
        height = sd.height;
    }
}
