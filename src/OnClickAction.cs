using UnityEngine;

/// <summary>
/// Runs its action when the object it sits on is clicked, while the component is enabled.
/// </summary>
public class OnClickAction : MonoBehaviour
{
    public delegate void Action();

    public Action action;

    void OnClick()
    {
        if (enabled && action != null) action();
    }
}
