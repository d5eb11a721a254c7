using UnityEngine;

/// <summary>
/// Look of a label: font, size, colour and effect. Made by StyleFactory and applied by ScreenUtils.
/// </summary>
public class Style
{
    public Font font;
    public int fontSize;
    public Color color = Color.white;
    public UILabel.Effect effect = UILabel.Effect.None;
    public Color effectColor = Color.black;
    public Vector2 effectDistance = Vector2.one;
    public Vector2 spacing = Vector2.zero;

    public void apply(UILabel label)
    {
        label.trueTypeFont = font;
        label.fontSize = fontSize;
        label.color = color;
        label.effectStyle = effect;
        label.effectColor = effectColor;
        label.effectDistance = effectDistance;
        label.spacingX = (int)spacing.x;
        label.spacingY = (int)spacing.y;
    }
}
