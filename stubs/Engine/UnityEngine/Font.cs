// Stand-in for UnityEngine.Font (the Unity engine is not here): a font asset known by its name.
namespace UnityEngine
{
    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
}
