// Stands in for NGUI UITexture: a widget showing a texture (nothing is drawn).
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;

    public override void MakePixelPerfect()
    {
        if (mainTexture == null) return;
        width = mainTexture.width;
        height = mainTexture.height;
    }
}
