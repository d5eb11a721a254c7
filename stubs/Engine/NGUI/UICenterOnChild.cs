// Stands in for NGUI UICenterOnChild: remembers which child of its grid the view is centred on.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public int childIndex;

    // Centres on the child at childIndex.
    public virtual void Recenter()
    {
        childIndex = Mathf.Clamp(childIndex, 0, Mathf.Max(0, transform.childCount - 1));
    }

    public virtual void CenterOn(Transform target)
    {
        for (int i = 0; i < transform.childCount; ++i)
            if (transform.GetChild(i) == target) childIndex = i;
    }
}
