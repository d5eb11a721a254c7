// Stand-in for UnityEngine.AssetBundleRequest: the asynchronous load of an asset from an AssetBundle.
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
