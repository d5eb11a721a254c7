// Stand-in for UnityEngine.GUI (the Unity engine is not here): immediate-mode drawing calls that draw nothing.
namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Matrix4x4 matrix = Matrix4x4.identity;

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DragWindow() { }
    }
}
