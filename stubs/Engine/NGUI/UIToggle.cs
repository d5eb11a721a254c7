// Stands in for NGUI UIToggle: an on/off value (one on per non-zero group) that a click flips; runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> list = new List<UIToggle>();

    public static UIToggle current;

    public int group;
    public UIWidget activeSprite;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mValue;
    bool mStarted;

    public bool value { get => mStarted ? mValue : startsActive; set { if (!mStarted) startsActive = value; else Set(value); } }

    void Awake() { list.Add(this); }
    void OnDestroy() { list.Remove(this); }

    void Start()
    {
        if (mStarted) return;
        mStarted = true;
        if (activeSprite != null) activeSprite.alpha = 0f;
        if (startsActive) Set(true);
    }

    void OnClick()
    {
        // A click does not turn off the active toggle of a group.
        if (!enabled || (group != 0 && value)) return;
        value = !value;
    }

    void Set(bool state)
    {
        if (!mStarted) { startsActive = state; return; }
        if (mValue == state) return;
        if (state && group != 0)
            foreach (UIToggle t in list.ToArray())
                if (t != this && t.group == group && t.mValue) t.Set(false);
        mValue = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        UIToggle prev = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = prev; }
    }
}
