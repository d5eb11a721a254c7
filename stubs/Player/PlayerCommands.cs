// Stands in for the player's touches and screen: typed commands (click, type, swipe, back, dump, wait, quit) on the live UI
// tree, and the frame loop at 30 frames a second in real time; used by the player program and by tests in-process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class PlayerCommands
{
    public const float FrameTime = 1f / 30;
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static double lastFrame = -1;

    // One frame with the real time since the previous one (at most a third of a second), then the rest of its 1/30 s.
    public static void frame()
    {
        double now = clock.Elapsed.TotalSeconds;
        float dt = lastFrame < 0 ? FrameTime : (float)Math.Min(now - lastFrame, 1.0 / 3);
        lastFrame = now;
        EnginePlayer.Frame(dt);
        double rest = lastFrame + FrameTime - clock.Elapsed.TotalSeconds;
        if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
    }

    // Runs frames for that many seconds (less if the game quits).
    public static void wait(float seconds) => waitFor(() => false, seconds);

    // Runs frames until done is true or the seconds are over; tells whether done came true.
    public static bool waitFor(Func<bool> done, float seconds)
    {
        double end = clock.Elapsed.TotalSeconds + seconds;
        while (!done())
        {
            if (EnginePlayer.QuitRequested || clock.Elapsed.TotalSeconds >= end) return false;
            frame();
        }
        return true;
    }

    public static void back() => EnginePlayer.PressKey(KeyCode.Escape);

    // Holds the mouse down at (x1, y1), moves it to (x2, y2) over a few frames, then releases it (screen pixels, y up).
    public static void swipe(float x1, float y1, float x2, float y2)
    {
        const int steps = 4;
        for (int i = 0; i <= steps; i++)
        {
            EnginePlayer.SetMouse(true, new Vector3(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps, 0));
            frame();
        }
        EnginePlayer.SetMouse(false, new Vector3(x2, y2, 0));
        frame();
    }

    // Clicks the active button whose object name or path (or the end of it), or else whose label text, is name; the
    // topmost (last made) when several are. Returns the object clicked, null when none is.
    public static GameObject click(string name) => click(find(name, active().Where(clickable), true));

    static GameObject click(GameObject go)
    {
        if (go != null) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        return go;
    }

    // Puts text into the active input named name (or at that path, or whose placeholder text is name) and submits it.
    public static UIInput type(string name, string text) => type(input(name), text);

    static UIInput type(UIInput input, string text)
    {
        if (input == null) return null;
        input.value = text;
        input.Submit();
        return input;
    }

    static UIInput input(string name)
    {
        IEnumerable<GameObject> inputs = active().Where(g => g.GetComponent<UIInput>() != null);
        GameObject go = find(name, inputs, false) ?? inputs.LastOrDefault(g => same(g.GetComponent<UIInput>().defaultText, name));
        return go?.GetComponent<UIInput>();
    }

    // The texts of the active labels, in tree order; with under, only those below the object at that path (e.g. "UI Root (2D)").
    public static List<string> labels(string under = null)
    {
        GameObject top = under == null ? null : GameObject.Find(under);
        if (under != null && top == null) return new List<string>();
        IEnumerable<GameObject> objects = top != null ? top.GetComponentsInChildren<Transform>().Select(t => t.gameObject) : active();
        return objects.SelectMany(g => g.GetComponents<UILabel>()).Where(l => l.enabled).Select(l => l.text).ToList();
    }

    // The active tree, one object a line, indented: name, then "label text", [sprite], <input value>, (button).
    public static string dump()
    {
        var sb = new StringBuilder();
        foreach (GameObject root in EnginePlayer.RootObjects.Where(g => g.activeSelf)) dump(root, 0, sb);
        return sb.ToString();
    }

    static void dump(GameObject go, int depth, StringBuilder sb)
    {
        sb.Append(' ', depth * 2).Append(go.name);
        foreach (UILabel l in go.GetComponents<UILabel>()) sb.Append(" \"").Append(l.text.Replace("\n", "\\n")).Append('"');
        foreach (UISprite s in go.GetComponents<UISprite>()) sb.Append(" [").Append(s.spriteName).Append(']');
        foreach (UIInput i in go.GetComponents<UIInput>()) sb.Append(" <").Append(i.value).Append('>');
        if (clickable(go)) sb.Append(" (button)");
        sb.AppendLine();
        foreach (Transform child in go.transform)
            if (child.gameObject.activeSelf) dump(child.gameObject, depth + 1, sb);
    }

    // Runs one typed line, writing what it did to output; false on quit.
    public static bool run(string line, TextWriter output)
    {
        line = line.Trim();
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "": break;
            case "quit": return false;
            case "back": back(); break;
            case "dump": output.Write(dump()); break;
            case "wait":
                if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) wait(seconds);
                else output.WriteLine("wait SECONDS");
                break;
            case "swipe":
                float[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(v => float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
                if (xy.Length == 4 && !xy.Any(float.IsNaN)) swipe(xy[0], xy[1], xy[2], xy[3]);
                else output.WriteLine("swipe X1 Y1 X2 Y2");
                break;
            case "click":
                GameObject button = find(rest, active().Where(clickable), true);
                output.WriteLine(button != null ? "click " + path(button) : "no button " + rest);
                click(button);
                break;
            case "type":
                int sep = rest.IndexOf(' ');
                string name = sep < 0 ? rest : rest.Substring(0, sep), text = sep < 0 ? "" : rest.Substring(sep + 1);
                UIInput field = input(name);
                output.WriteLine(field != null ? "type into " + path(field.gameObject) : "no input " + name);
                type(field, text);
                break;
            default:
                output.WriteLine("commands: click NAME | type NAME TEXT | swipe X1 Y1 X2 Y2 | back | dump | wait SECONDS | quit");
                break;
        }
        return true;
    }

    // Every active object, roots first, depth first.
    static IEnumerable<GameObject> active() => EnginePlayer.RootObjects.Where(g => g.activeSelf).SelectMany(g => g.GetComponentsInChildren<Transform>()).Select(t => t.gameObject);

    static bool clickable(GameObject go)
    {
        UIButton button = go.GetComponent<UIButton>();
        Collider collider = go.GetComponent<Collider>();
        if (button != null && (!button.enabled || !button.isEnabled) || collider != null && !collider.enabled) return false;
        return button != null || collider != null || go.GetComponent<UIEventListener>() != null;
    }

    // The last of the objects named (or at the path) name; else, with byLabel, the last whose own labels show name.
    static GameObject find(string name, IEnumerable<GameObject> objects, bool byLabel)
    {
        GameObject[] all = objects.ToArray();
        return all.LastOrDefault(g => g.name == name || path(g) == name || path(g).EndsWith("/" + name))
            ?? (byLabel ? all.LastOrDefault(g => g.GetComponentsInChildren<UILabel>().Any(l => same(l.text, name))) : null);
    }

    static bool same(string a, string b) => string.Equals(a?.Trim(), b, StringComparison.OrdinalIgnoreCase);

    public static string path(GameObject go) => go.transform.parent == null ? go.name : path(go.transform.parent.gameObject) + "/" + go.name;
}
