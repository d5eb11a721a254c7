// Stand-in for UnityEngine.LightmapData (the Unity engine is not here): a pair of lightmap textures.
namespace UnityEngine
{
    public sealed class LightmapData
    {
        public Texture2D lightmapFar;
        public Texture2D lightmapNear;
    }
}
