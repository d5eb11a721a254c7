using UnityEngine;

// Stands in for NGUI UICenterOnChild: remembers which child of its grid the view is centred on.
public class UICenterOnChild : MonoBehaviour
{
    public int childIndex;
    public GameObject centeredObject;

    // Centres on the child at childIndex.
    public virtual void Recenter()
    {
        if (transform.childCount == 0) { centeredObject = null; return; }
        childIndex = Mathf.Clamp(childIndex, 0, transform.childCount - 1);
        centeredObject = transform.GetChild(childIndex).gameObject;
    }

    public virtual void CenterOn(Transform target)
    {
        for (int i = 0; i < transform.childCount; ++i)
            if (transform.GetChild(i) == target) childIndex = i;
        centeredObject = target != null ? target.gameObject : null;
    }
}
