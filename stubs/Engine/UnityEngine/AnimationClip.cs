// Stand-in for UnityEngine.AnimationClip (the Unity engine is not here): a named clip with a length and a wrap mode.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode = WrapMode.Default;
    }
}
