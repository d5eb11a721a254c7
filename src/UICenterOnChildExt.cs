using UnityEngine;

/// <summary>
/// Sits on a scroll view's grid and centres the view on one child by index: startId on Recenter,
/// the nearest child after a drag. A linked view (other) follows the same index, and with
/// doSelection the centred child's "selection" sprite is shown.
/// </summary>
public class UICenterOnChildExt : MonoBehaviour
{
    public int startId = -1;
    public int childIndex;
    public UICenterOnChildExt other;
    public bool doSelection;

    private UIScrollView scrollView;

    void Start()
    {
        scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (scrollView != null) scrollView.onDragFinished += onDragFinished;
    }

    public void Recenter()
    {
        int count = transform.childCount;
        if (count == 0) return;
        int id = startId >= 0 && startId < count ? startId : 0;
        CenterOn(id, transform.GetChild(id), true);
    }

    public void RecenterSelect()
    {
        if (!doSelection) return;
        for (int i = 0; i < transform.childCount; i++) {
            Transform selection = transform.GetChild(i).Find("selection");
            if (selection != null) selection.GetComponent<UIWidget>().enabled = i == childIndex;
        }
    }

    // Moves the view so target sits in the middle of the clip region; withOther moves the linked view too.
    public void CenterOn(int id, Transform target, bool withOther)
    {
        childIndex = id;
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        UIPanel panel = scrollView.GetComponent<UIPanel>();
        Vector4 clip = panel.finalClipRegion;
        Vector3 pos = transform.localPosition + target.localPosition;
        Vector3 move = new Vector3(clip.x - pos.x, clip.y - pos.y);
        if (scrollView.movement == UIScrollView.Movement.Horizontal) move.y = 0;
        if (scrollView.movement == UIScrollView.Movement.Vertical) move.x = 0;
        scrollView.MoveRelative(move);
        RecenterSelect();
        if (withOther && other != null && id < other.transform.childCount) {
            other.CenterOn(id, other.transform.GetChild(id), false);
        }
    }

    private void onDragFinished()
    {
        UIPanel panel = scrollView.GetComponent<UIPanel>();
        Vector4 clip = panel.finalClipRegion;
        int nearest = -1;
        float best = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++) {
            Vector3 pos = transform.localPosition + transform.GetChild(i).localPosition;
            float d = (new Vector2(pos.x, pos.y) - new Vector2(clip.x, clip.y)).sqrMagnitude;
            if (d < best) { best = d; nearest = i; }
        }
        if (nearest >= 0) CenterOn(nearest, transform.GetChild(nearest), true);
    }
}
