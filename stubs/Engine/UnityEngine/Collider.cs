// Stand-in for UnityEngine.Collider (the Unity engine is not here): a hit area that can be switched off.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }
}
