// Stands in for NGUI UIButton: on an "OnClick" message it runs its onClick list, with UIButton.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public GameObject tweenTarget;
    public bool isEnabled = true;
    public string normalSprite;
    public string pressedSprite;

    protected virtual void OnClick()
    {
        if (!enabled || !isEnabled) return;
        UIButton prev = current;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = prev; }
    }
}
