// Stand-in for UnityEngine.Mesh (the Unity engine is not here): a model's geometry, held by name only.
namespace UnityEngine
{
    public class Mesh : Object { }
}
