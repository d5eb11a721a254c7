// Stand-in for UnityEngine.Animation (the Unity engine is not here): remembers which clips play and for how long; nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        List<AnimationClip> clips = new List<AnimationClip>();
        WrapMode mode = WrapMode.Default;

        // Play state of this object only (not copied by Instantiate): one state per clip, and the names queued to follow.
        [NonSerialized] List<AnimationState> states;
        [NonSerialized] List<AnimationState> queue;
        [NonSerialized] bool autoPlayed;

        public WrapMode wrapMode
        {
            get => mode;
            set { mode = value; foreach (AnimationState s in States) s.wrapMode = value; }
        }

        // A clip the object does not have is made as a placeholder clip named after what was asked for (1 s long).
        public AnimationState this[string name] => State(name);

        public bool isPlaying { get { Update(); return States.Exists(s => s.playing); } }

        public bool Play() => clip != null && Play(clip.name);

        // Stops the others; a state already playing goes on without rewinding.
        public bool Play(string animation)
        {
            AnimationState st = State(animation);
            autoPlayed = true;
            Update();
            Queue.Clear();
            foreach (AnimationState s in States) if (s != st) s.Halt();
            st.Start(Time.time);
            return true;
        }

        // Fading is not modelled: the clip takes over at once.
        public void CrossFade(string animation, float fadeLength = 0.3f) => Play(animation);

        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers)
        {
            AnimationState st = State(animation);
            autoPlayed = true;
            Update();
            if (queue == QueueMode.PlayNow)
            {
                Queue.Clear();
                foreach (AnimationState s in States) s.Halt();
                st.Start(Time.time);
            }
            else if (!States.Exists(s => s.playing)) st.Start(Time.time);
            else Queue.Add(st);
            return st;
        }

        public void Stop()
        {
            autoPlayed = true;
            Queue.Clear();
            foreach (AnimationState s in States) s.Halt();
        }

        public IEnumerator GetEnumerator() => States.ToArray().GetEnumerator();

        List<AnimationState> Queue => queue ??= new List<AnimationState>();

        List<AnimationState> States
        {
            get
            {
                if (states == null)
                {
                    states = new List<AnimationState>();
                    if (clip != null && !clips.Contains(clip) && !clips.Exists(c => c.name == clip.name)) clips.Insert(0, clip);
                    foreach (AnimationClip c in clips) states.Add(NewState(c));
                }
                return states;
            }
        }

        AnimationState NewState(AnimationClip c)
        {
            var s = new AnimationState(c);
            if (s.wrapMode == WrapMode.Default) s.wrapMode = mode;
            return s;
        }

        AnimationState State(string name)
        {
            AnimationState st = States.Find(s => s.name == name);
            if (st == null)
            {
                AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
                clips.Add(c);
                states.Add(st = NewState(c));
            }
            return st;
        }

        // Brings the states up to Time.time: the default clip starts when first asked about, clips that do not loop
        // stop at their end, and queued clips start when all others have ended.
        void Update()
        {
            if (!autoPlayed)
            {
                autoPlayed = true;
                if (playAutomatically && clip != null) State(clip.name).Start(Time.time);
            }
            float now = Time.time, lastEnd = float.MinValue;
            while (true)
            {
                bool any = false;
                foreach (AnimationState s in States)
                {
                    if (!s.playing) continue;
                    if (!s.loops && s.endsAt <= now) { lastEnd = Math.Max(lastEnd, s.endsAt); s.Halt(); }
                    else any = true;
                }
                if (any || Queue.Count == 0) return;
                AnimationState next = Queue[0];
                Queue.RemoveAt(0);
                next.Start(lastEnd > float.MinValue ? lastEnd : now);
            }
        }
    }
}
