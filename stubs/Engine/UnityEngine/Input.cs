// Stand-in for UnityEngine.Input: no touches; keys and the mouse come from the player (its typed `back` is Escape, `swipe` drags the mouse).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly List<KeyCode> queued = new List<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && mouseDown;
        public static Vector3 mousePosition { get; internal set; }
        internal static bool mouseDown;

        internal static void Press(KeyCode key) { lock (queued) queued.Add(key); }

        // A pressed key is down (and held) for one frame.
        internal static void BeginFrame()
        {
            down.Clear();
            lock (queued) { down.UnionWith(queued); queued.Clear(); }
        }

        internal static void ResetState() { queued.Clear(); down.Clear(); mouseDown = false; mousePosition = Vector3.zero; }
    }
}
