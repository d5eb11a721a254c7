using UnityEngine;

/// <summary>
/// Waiting for an opponent of a started duel; cancel asks the server to call the duel off, and its answer
/// (PacketDuelsCancelResponse) closes the screen. A found opponent starts the fight instead.
/// </summary>
public class ScreenWait : ScreenParent
{
    private static readonly ScreenWait _instance = new ScreenWait();

    public static ScreenWait Instance { get { return _instance; } }

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("duels");
        base.show(_sm);
        bool small = _sm.gSize == GSize.G480;
        Style style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 18 : 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        Style buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 18 : 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        int butW = ScaleUtils.scaledPosition(small ? 193 : 287), butH = ScaleUtils.scaledPosition(small ? 45 : 64);
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        ScreenUtils.addLabelLocalized(panelScreen.gameObject, "waitOpponent", style, "wait_opponent", UIWidget.Pivot.Center).transform.localPosition = new Vector3(0, butH);
        ImageButtonControl cancel = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "cancel", "a1_button-scale", "a1_button-scale-selected", butW, butH,
                                                                     buttonStyle, "Cancel");
        cancel.transform.localPosition = new Vector3(0, -butH);
        cancel.button.addClickEvent(onBackPressed);
    }

    // Leaving the wait calls the duel off first.
    public override void onBackPressed()
    {
        NetworkManagerAsync.instance.sendDuelCancelRequest();
    }

    public void cancelReceived()
    {
        if (ScreenManager.Instance.getCurrentScreen() == this) ScreenManager.Instance.showPreviousScreen();
    }
}
