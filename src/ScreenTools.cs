/// <summary>
/// Scale factors that fit a full-screen texture to the screen.
/// </summary>
public static class ScreenTools
{
    // The texture covers the whole screen: the larger of the two ratios.
    public static float getTextureScale(int texWidth, int texHeight, int screenWidth, int screenHeight)
    {
        return System.Math.Max((float)screenWidth / texWidth, (float)screenHeight / texHeight);
    }

    // The texture fits inside the screen, its nearer side touching the screen's edges.
    public static float getTextureScaleToNearest(int texWidth, int texHeight, int screenWidth, int screenHeight)
    {
        return System.Math.Min((float)screenWidth / texWidth, (float)screenHeight / texHeight);
    }
}
