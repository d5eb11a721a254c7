// Stand-in for UnityEngine.AndroidJavaClass (the Unity engine is not here): a Java class; calls fail off Android.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
