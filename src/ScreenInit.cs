using UnityEngine;

/// <summary>
/// The screen shown while the client connects and logs in: one label with the connection state that
/// NetworkManagerAsync and the init packets set (a localization key).
/// </summary>
public class ScreenInit : ScreenParent
{
    private static string state = string.Empty;
    private static UILabel stateLabel;

    public override void show(ScreenManager _sm)
    {
        base.show(_sm);
        Style style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, _sm.gSize == GSize.G480 ? 18 : 24, "FFDAB5",
                                           UILabel.Effect.Outline, Color.black, Vector2.one);
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        stateLabel = ScreenUtils.addLabel(panelScreen.gameObject, "initState", style, Localization.Get(state), UIWidget.Pivot.Center);
        ScreenUtils.setPosition(stateLabel.gameObject, UIWidget.Pivot.Bottom, new Vector3(0, 2 * stateLabel.height));
    }

    public override void hide(ScreenManager sm)
    {
        base.hide(sm);
        stateLabel = null;
    }

    public static void setState(string key)
    {
        state = key ?? string.Empty;
        if (stateLabel != null) stateLabel.text = Localization.Get(state);
    }
}
