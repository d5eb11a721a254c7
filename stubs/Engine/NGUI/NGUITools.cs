// Stands in for NGUITools: creates children and components, activates, destroys and finds them.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// New children land at the parent's origin with identity rotation, unit scale and the parent's
/// layer, and stay at the scene root when the parent is null. AddWidget gives the widget a depth
/// one above the deepest widget on or under go, or 0 when there is none. The widget collider takes
/// its size from the object's own UIWidget, or from the rectangle around its child widgets when it
/// has none, and then a middle pivot.
/// </summary>
public static class NGUITools
{
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(go, parent);
        return go;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.name = prefab.name;
        Attach(go, parent);
        return go;
    }

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    static void Attach(GameObject go, GameObject parent)
    {
        if (parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
        return depth + 1;
    }

    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = CalculateNextDepth(go);
        T w = AddChild<T>(go);
        w.depth = depth;
        return w;
    }

    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        return comp != null ? comp : go.AddComponent<T>();
    }

    // The active children of t, in order: what UIGrid and UITable place.
    internal static List<Transform> ActiveChildren(Transform t)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; ++i)
        {
            if (t.GetChild(i).gameObject.activeSelf) list.Add(t.GetChild(i));
        }
        return list;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
    }

    // Takes a game object out of its parent at once, so the parent's children no longer count it.
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    // A box collider covering the widget of the object (size from the widget, centre from its pivot).
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        if (go == null) return null;
        BoxCollider box = AddMissingComponent<BoxCollider>(go);
        UpdateWidgetCollider(go);
        return box;
    }

    public static void UpdateWidgetCollider(GameObject go)
    {
        if (go == null) return;
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null) return;
        UIWidget w = go.GetComponent<UIWidget>();
        Vector2 size = w != null ? w.localSize : ContentSize(go.transform);
        Vector2 po = w != null ? w.pivotOffset : new Vector2(0.5f, 0.5f);
        box.center = new Vector3((0.5f - po.x) * size.x, (0.5f - po.y) * size.y, 0f);
        box.size = new Vector3(size.x, size.y, 0f);
    }

    // Nothing is heard: like a muted UI, no source plays and none is returned.
    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
    {
        return null;
    }

    // Size of the rectangle holding every active widget under root (positions summed up to root).
    internal static Vector2 ContentSize(Transform root)
    {
        float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
        foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
        {
            Vector3 p = Vector3.zero;
            for (Transform t = w.transform; t != null && t != root; t = t.parent) p += t.localPosition;
            Vector2 po = w.pivotOffset;
            float l = p.x - po.x * w.width, b = p.y - po.y * w.height;
            x0 = Mathf.Min(x0, l); y0 = Mathf.Min(y0, b);
            x1 = Mathf.Max(x1, l + w.width); y1 = Mathf.Max(y1, b + w.height);
        }
        return x0 > x1 ? Vector2.zero : new Vector2(x1 - x0, y1 - y0);
    }
}
