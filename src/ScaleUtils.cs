using UnityEngine;

/// <summary>
/// Layout numbers are written for the size preset a screen picks (G480 or G800); these scale them
/// to the real screen, by its height, or by its width for scaledW.
/// </summary>
public static class ScaleUtils
{
    private static GSize gSize()
    {
        ScreenManager sm = ScreenManager.Instance;
        return sm != null && sm.gSize != null ? sm.gSize : ScreenManager.getGSizeInit();
    }

    public static float scale
    {
        get { return (float)ScreenUtils.screenHeight / gSize().getHeight(); }
    }

    public static int scaledPosition(float value)
    {
        return Mathf.RoundToInt(value * scale);
    }

    public static int scaledW(float value)
    {
        return Mathf.RoundToInt(value * ScreenUtils.screenWidth / gSize().getWidht());
    }

    public static Vector2 scaledVector(Vector2 v)
    {
        return v * scale;
    }

    public static Vector3 scaledVector(Vector3 v)
    {
        return v * scale;
    }

    public static Vector4 scaledVector(Vector4 v)
    {
        return v * scale;
    }
}
