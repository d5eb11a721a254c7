// Stands in for NGUI UIPanel: holds depth, alpha and the clip region of its widgets (nothing is drawn).
using UnityEngine;

public class UIPanel : UIRect
{
    float mAlpha = 1f;

    public int depth;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    public Vector4 baseClipRegion;
    public Vector2 clipOffset;

    public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }

    // The clipped area (centre x, y and size), or the whole screen when the panel does not clip.
    public Vector4 finalClipRegion
    {
        get
        {
            if (clipping == UIDrawCall.Clipping.None) return new Vector4(0f, 0f, Screen.width, Screen.height);
            return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w);
        }
    }

    public float width => finalClipRegion.z;
    public float height => finalClipRegion.w;
}
