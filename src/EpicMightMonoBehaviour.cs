using UnityEngine;

/// <summary>
/// Base of the loading-scene scripts: a ready flag others wait on, and lookup of components by
/// object path.
/// </summary>
public class EpicMightMonoBehaviour : MonoBehaviour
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
}
