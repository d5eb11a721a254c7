// Stand-in for UnityEngine.GUIText (the Unity engine is not here): a screen text that only holds its string.
namespace UnityEngine
{
    public class GUIText : Behaviour
    {
        public string text;
    }
}
