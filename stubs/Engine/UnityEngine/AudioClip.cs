// Stand-in for UnityEngine.AudioClip (the Unity engine is not here): a sound known by name and length; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; a placeholder clip is 0 long unless set.
        public float length { get; set; }
    }
}
