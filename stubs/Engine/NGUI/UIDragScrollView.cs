using UnityEngine;

// Stands in for NGUI UIDragScrollView: names the scroll view that drags on this object move.
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
