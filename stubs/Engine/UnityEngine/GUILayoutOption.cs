// Stand-in for UnityEngine.GUILayoutOption (the Unity engine is not here): a size option of a laid-out GUI element.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal enum Type { Width, Height }
        internal readonly Type type;
        internal readonly float value;

        internal GUILayoutOption(Type type, float value) { this.type = type; this.value = value; }
    }
}
