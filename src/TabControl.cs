using UnityEngine;

/// <summary>
/// A tab made by ScreenUtils: a toggle showing activeSprite over sprite while it is on; tabs of
/// one group switch each other off.
/// </summary>
public class TabControl
{
    public GameObject gameObject;
    public UISprite sprite;
    public UISprite activeSprite;
    public UILabel label;
    public UIToggle toggle;

    public void disableFull(Color color, float alpha)
    {
        color.a = alpha;
        sprite.color = color;
        activeSprite.color = color;
        if (label != null) label.alpha = alpha;
        setEnabled(false);
    }

    public void enable()
    {
        sprite.color = Color.white;
        activeSprite.color = Color.white;
        if (label != null) label.alpha = 1f;
        setEnabled(true);
    }

    private void setEnabled(bool on)
    {
        toggle.enabled = on;
        Collider c = gameObject.GetComponent<Collider>();
        if (c != null) c.enabled = on;
    }
}
