// Stand-in for UnityEngine.Renderer (the Unity engine is not here): holds a material; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material sharedMaterial;
        [System.NonSerialized] Material own;

        // As in the engine, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                if (own == null)
                {
                    own = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    if (sharedMaterial != null) own.name = sharedMaterial.name + " (Instance)";
                    sharedMaterial = own;
                }
                return own;
            }
            set { own = value; sharedMaterial = value; }
        }
    }
}
