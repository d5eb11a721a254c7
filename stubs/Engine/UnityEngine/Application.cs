// Stand-in for UnityEngine.Application: scenes are built by what the player registered for them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static int pendingLevel = -1;
        static AsyncOperation pendingOperation;

        public static string loadedLevelName { get; private set; } = "";
        public static int loadedLevel { get; private set; } = -1;
        public static bool isLoadingLevel => pendingLevel >= 0;
        public static string persistentDataPath => EnginePlayer.PersistentDataPath;
        public static string streamingAssetsPath => EnginePlayer.StreamingAssetsPath;
        /// <summary>
        /// Fixed here; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        /// <summary>
        /// Only logs the address; Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit()
        {
            // Only logs and sets a flag on EnginePlayer; Unity shuts the player down itself.
            Debug.Log("Application.Quit");
            EnginePlayer.QuitRequested = true;
        }

        // LoadLevel: the scene is built at the start of the next frame.
        public static void LoadLevel(string name) => LoadLevel(IndexOf(name));
        public static void LoadLevel(int index)
        {
            if (!Known(index)) return;
            pendingLevel = index;
            pendingOperation = null;
        }
        public static AsyncOperation LoadLevelAsync(string name) => LoadLevelAsync(IndexOf(name));
        public static AsyncOperation LoadLevelAsync(int index)
        {
            var op = new AsyncOperation();
            if (!Known(index)) { op.isDone = true; return op; }
            pendingLevel = index;
            pendingOperation = op;
            return op;
        }

        static int IndexOf(string name)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
            return i;
        }
        static bool Known(int index)
        {
            if (index >= 0 && index < scenes.Count) return true;
            if (index >= 0) Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        // Runs the pending load; an asynchronous one stops at 0.9 until allowSceneActivation is set.
        internal static void ProcessPendingLoad()
        {
            if (pendingLevel < 0) return;
            AsyncOperation op = pendingOperation;
            if (op != null && !op.allowSceneActivation) { op.progress = 0.9f; return; }
            int level = pendingLevel;
            Load(level);
            if (op != null) { op.progress = 1f; op.isDone = true; }
        }

        // Drops every root object not kept by DontDestroyOnLoad, builds the scene, wakes its objects, then OnLevelWasLoaded.
        internal static void Load(int level)
        {
            pendingLevel = level;
            foreach (GameObject root in GameObject.scene.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray())
                root.DestroyTree();
            loadedLevel = level;
            loadedLevelName = scenes[level].name;
            MonoBehaviour.suspendLifecycle++;
            try { scenes[level].build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { MonoBehaviour.suspendLifecycle--; }
            foreach (GameObject root in GameObject.scene.Where(g => g.transform.parent == null).ToArray()) MonoBehaviour.Activate(root);
            pendingLevel = -1;
            pendingOperation = null;
            MonoBehaviour.SendToAll("OnLevelWasLoaded", level);
        }

        internal static void ResetState()
        {
            scenes.Clear();
            pendingLevel = loadedLevel = -1;
            pendingOperation = null;
            loadedLevelName = "";
            targetFrameRate = -1;
            backgroundLoadingPriority = ThreadPriority.BelowNormal;
        }
    }
}
