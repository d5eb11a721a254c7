// Stand-in for UnityEngine.AsyncOperation: a background operation a coroutine can wait for.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        internal static AsyncOperation Done() => new AsyncOperation { isDone = true, progress = 1f };
    }
}
