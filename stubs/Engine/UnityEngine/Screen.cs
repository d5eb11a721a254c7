// Stand-in for UnityEngine.Screen: the screen size comes from the player's settings.
namespace UnityEngine
{
    /// <summary>
    /// Size comes from EnginePlayer; orientation and sleep values are only held, changing no
    /// device.
    /// </summary>
    public static class Screen
    {
        public static int width => EnginePlayer.ScreenWidth;
        public static int height => EnginePlayer.ScreenHeight;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        internal static void ResetState()
        {
            orientation = ScreenOrientation.LandscapeLeft;
            autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
