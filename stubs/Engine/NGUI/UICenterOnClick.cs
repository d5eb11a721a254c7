// Stands in for NGUI UICenterOnClick: a click centres the parent's UICenterOnChild on this object.
using UnityEngine;

public class UICenterOnClick : MonoBehaviour
{
    public void onClick()
    {
        UICenterOnChild center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
        if (center != null) center.CenterOn(transform);
    }

    void OnClick() { onClick(); }
}
