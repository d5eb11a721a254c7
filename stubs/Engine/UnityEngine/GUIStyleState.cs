// Stand-in for UnityEngine.GUIStyleState (the Unity engine is not here): the text colour of a GUIStyle state.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }
}
