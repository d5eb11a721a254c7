/*
 * Draggable debug window that counts loaded Unity objects. BRIEF mode shows a fixed set of type
 * totals; FULL mode groups objects by exact runtime type and sorts by count, largest first. The
 * counts are taken afresh on every GUI event, and the object survives scene loads.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class DetectLeaks : MonoBehaviour {
    public enum Modes { BRIEF, FULL }
    public Modes mode;

    /// <summary>
    /// Starting window rectangle; OnGUI stores back what GUILayout.Window returns, so dragged
    /// positions persist.
    /// </summary>
    public Rect rect = new Rect(0f, 0f, 170f, 70f);

    private GUILayoutOption height;
    private GUIStyle style;

    private Vector2 vScollBarValue;

    private void OnGUI() {
        rect = GUILayout.Window(-700, rect, windowProcess, "Detect Memory Leaks");
    }

    private void windowProcess(int winId) {
        vScollBarValue = GUILayout.BeginScrollView(vScollBarValue, GUILayout.Width(300f), GUILayout.Height(300f));

        switch (mode) {
            case Modes.BRIEF:
                // Each count includes subclasses, so the rows overlap and All covers every other
                // row.
                GUILayout.Label("All: " + FindObjectsOfType(typeof(UnityEngine.Object)).Length, style);
                GUILayout.Label("Textures: " + FindObjectsOfType(typeof(Texture)).Length, style);
                GUILayout.Label("AudioClips: " + FindObjectsOfType(typeof(AudioClip)).Length, style);
                GUILayout.Label("Meshes: " + FindObjectsOfType(typeof(Mesh)).Length, style);
                GUILayout.Label("Materials: " + FindObjectsOfType(typeof(Material)).Length, style);
                GUILayout.Label("GameObjects: " + FindObjectsOfType(typeof(GameObject)).Length, style);
                GUILayout.Label("Components: " + FindObjectsOfType(typeof(Component)).Length, style);
                break;
            case Modes.FULL:
                UnityEngine.Object[] ol = FindObjectsOfType(typeof(UnityEngine.Object));
                Dictionary<String, int> dictionary = new Dictionary<string, int>();
                foreach (UnityEngine.Object o in ol) {
                    // Keyed by the exact runtime type name, so subclasses are counted under their
                    // own names, not their base types.
                    String key = o.GetType().ToString();
                    if (dictionary.ContainsKey(key)) {
                        dictionary[key]++;
                    } else {
                        dictionary[key] = 1;
                    }
                }
                List<KeyValuePair<String, int>> testList = new List<KeyValuePair<String, int>>(dictionary);
                testList.Sort(delegate(KeyValuePair<String, int> firstPair, KeyValuePair<String, int> nextPair) {
                    // Arguments are compared in reverse to sort by descending count; the order
                    // among equal counts is not fixed.
                    return nextPair.Value.CompareTo(firstPair.Value);
                });
                foreach (KeyValuePair<String, int> pair in testList) {
                    GUILayout.Label(pair.Key + ": " + pair.Value, style);
                }
                break;
        }

        GUILayout.EndScrollView();
        // Called after the content so a drag anywhere in the window moves it.
        GUI.DragWindow();
    }


    private void Awake() {
        style = new GUIStyle();
        style.normal.textColor = Color.white;
        style.margin = new RectOffset(0, 0, 0, 0);
        DontDestroyOnLoad(gameObject);

    }
}
