// Stand-in for UnityEngine.Input: no touches or mouse; keys come from the player (its typed `back` is Escape).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly List<KeyCode> queued = new List<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => false;
        public static Vector3 mousePosition => new Vector3(0, 0, 0);

        internal static void Press(KeyCode key) { lock (queued) queued.Add(key); }

        // A pressed key is down (and held) for one frame.
        internal static void BeginFrame()
        {
            down.Clear();
            lock (queued) { down.UnionWith(queued); queued.Clear(); }
        }

        internal static void ResetState() { queued.Clear(); down.Clear(); }
    }
}
