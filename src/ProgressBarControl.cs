using UnityEngine;

/// <summary>
/// A progress bar made by ScreenUtils: border sprite, fill sprite and a label over them.
/// </summary>
public class ProgressBarControl
{
    public GameObject gameObject;
    public UISlider slider;
    public UISprite background;
    public UISprite foreground;
    public UILabel label;
}
