// Stand-in for UnityEngine.ParticleEmitter (the Unity engine is not here): an emitter switch; nothing is drawn.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool emit = true;

        public void ClearParticles() { }
    }
}
