// Stands in for NGUI UIRoot: the top of the UI tree, scaling the screen to a chosen height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    // UI units per screen pixel.
    public float pixelSizeAdjustment => Screen.height > 0 ? (float)manualHeight / Screen.height : 1f;
}
