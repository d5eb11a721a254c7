// Stand-in for UnityEngine.Coroutine: a running IEnumerator of a MonoBehaviour, stepped by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        float resumeTime;
        int steppedFrame = -1;

        static readonly List<Coroutine> running = new List<Coroutine>();

        Coroutine() { }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            running.Add(c);
            c.Step();
            return c;
        }

        internal static void Stop(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in running.FindAll(which)) c.done = true;
            running.RemoveAll(which);
        }

        // Runs the routine until its next yield, going into nested IEnumerators.
        void Step()
        {
            steppedFrame = Time.frameCount;
            waitFor = null;
            while (stack.Count > 0 && !done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (done) return;
                if (!moved) { stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                waitFor = current;
                if (current is WaitForSeconds w) resumeTime = Time.time + w.seconds;
                return;
            }
            done = true;
            running.Remove(this);
        }

        bool Ready(bool endOfFrame)
        {
            if (waitFor is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || steppedFrame == Time.frameCount) return false;
            switch (waitFor)
            {
                case WaitForSeconds _: return Time.time >= resumeTime;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                default: return true;
            }
        }

        // Steps every coroutine whose wait is over: the frame's pass, or the end-of-frame pass.
        internal static void RunAll(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; running.Remove(c); continue; }
                if (c.Ready(endOfFrame)) c.Step();
            }
        }

        internal static void ResetState() => running.Clear();
    }
}
