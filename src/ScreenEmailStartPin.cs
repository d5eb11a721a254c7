/*
 * Confirms mailing a PIN to an address. The static show(string) stores the address, lifts any
 * screen lock and opens the screen. The text names the address. The send button locks the screen,
 * disables the account button and requests a PIN for the stored address. Cancel runs the same code
 * as back.
 */
using UnityEngine;

/// <summary>
/// Shown when an e-mail has no characters yet: the player confirms and the server mails a PIN to bind it.
/// </summary>
public class ScreenEmailStartPin : ScreenParent
{
    private static readonly ScreenEmailStartPin _instance = new ScreenEmailStartPin();

    public static ScreenEmailStartPin Instance { get { return _instance; } }

    /// <summary>
    /// Set by the static show before the instance show, so the text built in create shows the
    /// current address.
    /// </summary>
    private string email = string.Empty;
    private Style style;
    private Style buttonStyle;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("email_bind");
        base.show(_sm);
        if (_sm.gSize == GSize.G480)
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
    }

    public static void show(string email)
    {
        Instance.email = email;
        // Any lock is lifted before this screen opens, so its buttons respond.
        ScreenParent.screenUnlock();
        Instance.show(ScreenManager.Instance);
    }

    private void create(ScreenManager _sm)
    {
        int butW, butH, textW;
        if (_sm.gSize == GSize.G480)
        {
            butW = ScaleUtils.scaledPosition(193);
            butH = ScaleUtils.scaledPosition(45);
            // The text gets a fixed width, not one taken from an input rectangle as on the other
            // e-mail forms.
            textW = ScaleUtils.scaledPosition(400);
        }
        else
        {
            butW = ScaleUtils.scaledPosition(367);
            butH = ScaleUtils.scaledPosition(64);
            textW = ScaleUtils.scaledPosition(700);
        }
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        // The label isn't kept; its text is fixed until the screen is rebuilt.
        ScreenUtils.addLabel(panelScreen.gameObject, "text", style, FormatUtils.localizeFormat("email_start_pin_format", email), UIWidget.Pivot.Center, textW, 4, 1);

        ImageButtonControl send = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "emailSendPin", "a1_button-scale", "a1_button-scale-selected",
                                                                   butW, butH, buttonStyle, "email_send_pin");
        // Send is centred half a button width left of centre and cancel half a width right, so the
        // two buttons meet at the centre.
        ScreenUtils.setPosition(send.gameObject, UIWidget.Pivot.Center, new Vector3(-butW / 2, -2 * butH, 0));
        send.button.addClickEvent(delegate
        {
            // Locked until PacketEmailPinState answers; it unlocks and opens the PIN check. The account button stays
            // disabled till then.
            ScreenParent.screenLock(ScreenManager.Instance);
            AccountManager.Instance.AccountButtonEnabled = false;
            // Sends the email field as it stands at click time.
            NetworkManagerAsync.instance.sendEmailRequest(email);
        });
        ImageButtonControl cancel = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "cancel", "a1_button-scale", "a1_button-scale-selected",
                                                                     butW, butH, buttonStyle, "Cancel");
        ScreenUtils.setPosition(cancel.gameObject, UIWidget.Pivot.Center, new Vector3(butW / 2, -2 * butH, 0));
        // Cancel goes back the same way the back button does.
        cancel.button.addClickEvent(onBackPressed);
    }
}
