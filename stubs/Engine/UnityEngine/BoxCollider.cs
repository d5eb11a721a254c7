// Stand-in for UnityEngine.BoxCollider (the Unity engine is not here): a box hit area with a centre and a size.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }
}
