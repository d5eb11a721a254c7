// Stand-in for UnityEngine.AndroidJNI (the Unity engine is not here): there is no Java machine on this player.
namespace UnityEngine
{
    public static class AndroidJNI
    {
        // No Java machine to attach to.
        public static int AttachCurrentThread() => -1;
    }
}
