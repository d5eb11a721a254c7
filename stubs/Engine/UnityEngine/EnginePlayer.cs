// The engine's entry for the player program (stands in for the Unity player's loop): settings, scenes, frames, keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class EnginePlayer
    {
        public static string PersistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");
        public static string StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static int ScreenWidth = 800;
        public static int ScreenHeight = 480;
        public static bool QuitRequested { get; internal set; }

        // Scene names in registration order are the level indices.
        public static void RegisterScene(string name, Action build)
        {
            int i = Application.scenes.FindIndex(s => s.name == name);
            if (i >= 0) Application.scenes[i] = (name, build); else Application.scenes.Add((name, build));
        }

        // Builds the first scene now (before the first frame).
        public static void LoadFirstScene(string name)
        {
            int i = Application.scenes.FindIndex(s => s.name == name);
            if (i < 0) throw new ArgumentException("Scene not registered: " + name);
            Application.Load(i);
        }

        // One frame: pending scene load, Start and Update, invokes, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, destroys.
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            Application.ProcessPendingLoad();
            MonoBehaviour.RunUpdates("Update");
            MonoBehaviour.RunInvokes();
            Coroutine.RunAll(false);
            MonoBehaviour.RunUpdates("LateUpdate");
            MonoBehaviour.RunUpdates("OnGUI");
            Coroutine.RunAll(true);
            Object.ProcessDestroys();
        }

        public static void PressKey(KeyCode key) => Input.Press(key);

        // The mouse (left button) as the next frames see it: held down or not, at that screen position (pixels, y up).
        public static void SetMouse(bool down, Vector3 position) { Input.mouseDown = down; Input.mousePosition = position; }

        // The live objects at the top of the scene tree, in creation order.
        public static IEnumerable<GameObject> RootObjects => GameObject.scene.Where(g => !g.destroyed && g.transform.parent == null).ToArray();

        // Clears all engine state: objects (without callbacks), scenes, coroutines, invokes, time, keys, cached PlayerPrefs.
        public static void Reset()
        {
            GameObject.ResetScene();
            Object.ResetDestroys();
            MonoBehaviour.ResetInvokes();
            Coroutine.ResetState();
            Application.ResetState();
            Time.ResetState();
            Input.ResetState();
            Screen.ResetState();
            PlayerPrefs.ResetState();
            QuitRequested = false;
        }
    }
}
