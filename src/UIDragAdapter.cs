using UnityEngine;

/// <summary>
/// Sits on a scroll view's grid and reports, whenever it changes, the first and last child index
/// inside the view's clip region.
/// </summary>
public class UIDragAdapter : MonoBehaviour
{
    public delegate void GetPosition(int first, int last);

    public GetPosition getPosition;

    private int lastFirst = -2, lastLast = -2;

    void LateUpdate()
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (getPosition == null || panel == null) return;
        Vector4 clip = panel.finalClipRegion;
        Vector3 grid = transform.localPosition;
        int first = -1, last = -1;
        for (int i = 0; i < transform.childCount; i++) {
            Vector3 p = grid + transform.GetChild(i).localPosition;
            if (Mathf.Abs(p.x - clip.x) <= clip.z / 2 && Mathf.Abs(p.y - clip.y) <= clip.w / 2) {
                if (first < 0) first = i;
                last = i;
            }
        }
        if (first != lastFirst || last != lastLast) {
            lastFirst = first;
            lastLast = last;
            getPosition(first, last);
        }
    }
}
