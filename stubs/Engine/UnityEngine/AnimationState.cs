// Stand-in for UnityEngine.AnimationState (the Unity engine is not here): one clip's play state on an Animation.
namespace UnityEngine
{
    public class AnimationState
    {
        public readonly AnimationClip clip;
        public WrapMode wrapMode;
        internal bool playing;
        float baseTime, stamp, rate = 1f;

        internal AnimationState(AnimationClip clip) { this.clip = clip; wrapMode = clip.wrapMode; }

        public string name => clip.name;
        public float length => clip.length;

        // Seconds into the clip; it runs on with Time.time while the state plays.
        public float time
        {
            get => playing ? baseTime + (Time.time - stamp) * rate : baseTime;
            set { baseTime = value; stamp = Time.time; }
        }

        internal bool loops => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever;

        // When a clip that does not loop reaches its end (Time.time units).
        internal float endsAt => rate <= 0f ? float.MaxValue : stamp + (length - baseTime) / rate;

        // Plays on from the current time; a stop rewinds.
        internal void Start(float at) { if (!playing) { stamp = at; playing = true; } }
        internal void Halt() { playing = false; baseTime = 0f; }
    }
}
