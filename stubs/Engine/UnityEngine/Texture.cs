// Stand-in for UnityEngine.Texture (the Unity engine is not here): an image asset; nothing is drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
}
