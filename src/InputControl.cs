using UnityEngine;

/// <summary>
/// A text input made by ScreenUtils: its background sprite, the label that shows the text, and the
/// UIInput holding the value.
/// </summary>
public class InputControl
{
    public GameObject gameObject;
    public UISprite sprite;
    public UILabel label;
    public UIInput input;
}
