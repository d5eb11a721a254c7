// Stand-in for UnityEngine.AudioSource (the Unity engine is not here): remembers what it plays and for how long; nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;

        bool playing;
        float endAt;

        // Playing from Play until the clip's length (and any delay) has passed, or until Stop when looping.
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && Time.time >= endAt) playing = false;
                return playing;
            }
        }

        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float delay)
        {
            playing = clip != null;
            endAt = Time.time + delay + (clip != null ? clip.length : 0f);
        }

        public void Stop() => playing = false;
    }
}
