// Stand-in for UnityEngine.QualitySettings (the Unity engine is not here): rendering quality values, only held.
namespace UnityEngine
{
    /// <summary>
    /// These values are only held, and setting them changes no rendering, unlike Unity.
    /// </summary>
    public static class QualitySettings
    {
        public static int antiAliasing;
        public static int vSyncCount = 1;
        public static int masterTextureLimit;
        public static BlendWeights blendWeights = BlendWeights.TwoBones;
        public static int pixelLightCount = 1;
        public static ColorSpace desiredColorSpace = ColorSpace.Gamma;
        public static ColorSpace activeColorSpace => desiredColorSpace;
        public static AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.Enable;
        public static float lodBias = 1f;
        public static int maximumLODLevel;
        public static int maxQueuedFrames = -1;
        public static int particleRaycastBudget = 256;
        public static int shadowCascades = 1;
        public static float shadowDistance = 40f;
        public static ShadowProjection shadowProjection = ShadowProjection.StableFit;
        public static bool softVegetation;
    }
}
