using UnityEngine;

/// <summary>
/// Base of the window and settings scripts: a ready flag others wait on, and lookup of components
/// by object path or by child name.
/// </summary>
public class MelnoBexMonoBehaviour : MonoBehaviour
{
    protected bool ready;

    public bool IsReady
    {
        get { return ready; }
    }

    protected static T find<T>(string path) where T : Component
    {
        GameObject go = GameObject.Find(path);
        return go != null ? go.GetComponent<T>() : null;
    }

    // Depth-first search of this object's descendants for one named name that carries a T.
    protected T FindChild<T>(string name) where T : Component
    {
        foreach (T c in GetComponentsInChildren<T>(true)) {
            if (c.name == name) return c;
        }
        return null;
    }
}
