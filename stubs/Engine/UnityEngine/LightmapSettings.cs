// Stand-in for UnityEngine.LightmapSettings (the Unity engine is not here): the scene's lightmaps, only held.
namespace UnityEngine
{
    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps = new LightmapData[0];
        public static LightmapsMode lightmapsMode = LightmapsMode.Single;
    }
}
