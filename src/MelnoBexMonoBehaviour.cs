using UnityEngine;

/// <summary>
/// Base of the window and settings scripts: what EpicMightMonoBehaviour gives, and lookup of
/// components by child name.
/// </summary>
public class MelnoBexMonoBehaviour : EpicMightMonoBehaviour
{
    // Depth-first search of this object's descendants for one named name that carries a T.
    protected T FindChild<T>(string name) where T : Component
    {
        foreach (T c in GetComponentsInChildren<T>(true)) {
            if (c.name == name) return c;
        }
        return null;
    }
}
