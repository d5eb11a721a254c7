using UnityEngine;

/// <summary>
/// An int kept on a list row, e.g. the rank the row shows.
/// </summary>
public class ValueInt : MonoBehaviour
{
    public int value;
}
