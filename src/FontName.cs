/// <summary>
/// Fonts a CustomFont can stand for; the name is also the folder under Resources/Fonts.
/// </summary>
public enum FontName
{
    ALT_S,
    LehmannC,
    ChaparralPro_Bold
}
