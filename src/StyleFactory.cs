/*
 * Every overload ends in the seven-argument valueOf; the shorter ones fill in no effect, a black
 * effect colour, an effect distance of one and zero spacing, and the full one scales size and
 * spacing through ScaleUtils and turns the hex string into a colour.
 */
using UnityEngine;

/// <summary>
/// Builds label styles; colours are given as hex "RRGGBB", sizes are scaled to the screen.
/// </summary>
public static class StyleFactory
{
    public static Style valueOf(Font font, int fontSize, string color)
    {
        return valueOf(font, fontSize, color, UILabel.Effect.None, Color.black, Vector2.one);
    }

    public static Style valueOf(Font font, int fontSize, string color, UILabel.Effect effect, Color effectColor, Vector2 effectDistance)
    {
        return valueOf(font, fontSize, color, effect, effectColor, effectDistance, Vector2.zero);
    }

    public static Style valueOf(Font font, int fontSize, string color, UILabel.Effect effect, Color effectColor, Vector2 effectDistance, Vector2 spacing)
    {
        Style style = new Style();
        style.font = font;
        style.fontSize = ScaleUtils.scaledPosition(fontSize);
        style.color = parseColor(color);
        style.effect = effect;
        style.effectColor = effectColor;
        style.effectDistance = effectDistance;
        style.spacing = ScaleUtils.scaledVector(spacing);
        return style;
    }

    public static Color parseColor(string hex)
    {
        // The hex is read as base 16 and split into bytes, so "FFDAB5" gives red 255/255 = 1,
        // green 218/255 ≈ 0.85 and blue 181/255 ≈ 0.71, with alpha left at 1; text that is not hex
        // throws.
        int rgb = System.Convert.ToInt32(hex, 16);
        return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f);
    }
}
