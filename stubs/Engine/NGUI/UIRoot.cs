using UnityEngine;

// Stands in for NGUI UIRoot: the top of the UI tree, scaling the screen to a chosen height.
public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

    public Scaling scalingStyle = Scaling.FixedSize;
    public int manualHeight = 720;

    public int activeHeight => scalingStyle == Scaling.PixelPerfect ? Screen.height : manualHeight;

    public float pixelSizeAdjustment => Screen.height > 0 ? (float)activeHeight / Screen.height : 1f;
}
