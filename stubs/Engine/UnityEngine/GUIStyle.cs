// Stand-in for UnityEngine.GUIStyle (the Unity engine is not here): the look of immediate-mode GUI text, only held.
namespace UnityEngine
{
    public class GUIStyle
    {
        public TextAnchor alignment;
        public FontStyle fontStyle;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset margin = new RectOffset();
    }
}
