// Stand-in for UnityEngine.Time: game time advanced by the player's frames.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            // No cap by Time.maximumDeltaTime, which Unity applies.
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void ResetState()
        {
            deltaTime = time = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
