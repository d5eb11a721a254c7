// Stand-in for UnityEngine.ParticleSystem (the Unity engine is not here): remembers whether it plays and for how long; nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // A placeholder effect plays once (loop false) for duration seconds unless set otherwise.
        public bool loop;
        public bool playOnAwake = true;
        public float duration = 1f;

        bool playing, started;
        float startedAt;

        // A system that plays on awake is taken as started when it is first asked about.
        public bool isPlaying
        {
            get
            {
                if (!started) { started = true; if (playOnAwake) Play(); }
                if (playing && !loop && Time.time - startedAt >= duration) playing = false;
                return playing;
            }
        }

        public void Play()
        {
            started = true;
            if (isPlaying) return;
            playing = true;
            startedAt = Time.time;
        }

        public void Stop() { started = true; playing = false; }

        public void Clear() { }
    }
}
