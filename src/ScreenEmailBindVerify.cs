/*
 * The PIN step of an e-mail binding. setEmail stores the address that create puts into the text,
 * so it has to be called before show for the address to appear. The send button trims the typed
 * PIN, ignores an empty one and sends it. The reset button asks for a new PIN. Neither waits for
 * or handles an answer here. showBackOverrided opens this screen as the root and sets a flag, so
 * that back goes to ScreenStartSelect as the root instead of the default back.
 */
using UnityEngine;

/// <summary>
/// PIN check of an e-mail binding: the PIN mailed to the address is typed and sent, or a new one asked for.
/// </summary>
public class ScreenEmailBindVerify : ScreenParent
{
    private static readonly ScreenEmailBindVerify _instance = new ScreenEmailBindVerify();

    public static ScreenEmailBindVerify Instance { get { return _instance; } }

    /// <summary>
    /// Empty by default, and setEmail turns null into empty, so the format at create never receives
    /// null.
    /// </summary>
    private string email = string.Empty;
    // Set when this screen stands in for the character select root; back then goes to that screen.
    private bool backOverrided;
    private UIInput pinInput;
    private Style style;
    private Style inputStyle;
    private Style buttonStyle;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("email_bind");
        base.show(_sm);
        if (_sm.gSize == GSize.G480)
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
    }

    /// <summary>
    /// Opens the check as the root screen in place of the character select screen.
    /// </summary>
    public static void showBackOverrided()
    {
        Instance.backOverrided = true;
        // The flag is set before showAsRoot, so it is already in place for any back press on the
        // new root.
        Instance.showAsRoot(ScreenManager.Instance);
    }

    public void setEmail(string email)
    {
        // Null becomes empty so the PIN text never formats a null address.
        this.email = email ?? string.Empty;
    }

    private void create(ScreenManager _sm)
    {
        int butW, butH, textY;
        Vector4 inputRect;
        if (_sm.gSize == GSize.G480)
        {
            butW = ScaleUtils.scaledPosition(193);
            butH = ScaleUtils.scaledPosition(45);
            textY = -ScaleUtils.scaledPosition(67);
            inputRect = ScaleUtils.scaledVector(new Vector4(0, -130f, -28, 130));
        }
        else
        {
            butW = ScaleUtils.scaledPosition(367);
            butH = ScaleUtils.scaledPosition(64);
            textY = -ScaleUtils.scaledPosition(112);
            inputRect = ScaleUtils.scaledVector(new Vector4(0, -293f, -38, 293));
        }
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        // As on the other forms, the width is twice the negated inputRect.y, so it matches the
        // span used for the input.
        UILabel text = ScreenUtils.addLabel(panelScreen.gameObject, "text", style, FormatUtils.localizeFormat("email_pin_sent_format", email),
                                            UIWidget.Pivot.Center, -2 * (int)inputRect.y, 3, 1);
        text.transform.localPosition = new Vector3(0, textY);
        // The number pad keyboard and integer validation keep the field to digits; the input is
        // kept so that the send handler can read it.
        pinInput = ScreenUtils.addInput(panelScreen.gameObject, text.transform, inputRect, new Vector4(0, 0.5f, 0, 0.5f), 10, UIInput.InputType.Standard,
                                        UIInput.KeyboardType.NumberPad, UIInput.Validation.Integer, "email_pin", inputStyle).input;

        // Send on the left, a new PIN on the right, as the bank's two-column buttons.
        ImageButtonControl send = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "emailPinSend", "a1_button-scale", "a1_button-scale-selected",
                                                                   butW, butH, buttonStyle, "email_pin_send");
        // Send is centred at -butW/2 and reset at +butW/2; with integer division, an odd width
        // shifts each of them by half a pixel.
        ScreenUtils.setPosition(send.gameObject, UIWidget.Pivot.Center, new Vector3(-butW / 2, -2 * butH, 0));
        send.button.addClickEvent(delegate
        {
            // A null value becomes empty and spaces are trimmed; an empty PIN returns without a
            // message or a request.
            string pin = pinInput.value == null ? string.Empty : pinInput.value.Trim();
            if (pin.Length == 0) return;
            NetworkManagerAsync.instance.sendEmailPin(pin);
        });
        ImageButtonControl reset = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "emailPinReset", "a1_button-scale", "a1_button-scale-selected",
                                                                    butW, butH, buttonStyle, "email_pin_reset");
        ScreenUtils.setPosition(reset.gameObject, UIWidget.Pivot.Center, new Vector3(butW / 2, -2 * butH, 0));
        // Asking for a new PIN locks nothing and changes no field.
        reset.button.addClickEvent(delegate { NetworkManagerAsync.instance.sendEmailPinReset(); });
    }

    public override void onBackPressed()
    {
        if (backOverrided)
        {
            // The flag is cleared before leaving, so a later normal opening uses the default back.
            backOverrided = false;
            ScreenStartSelect.Instance.showAsRoot(ScreenManager.Instance);
        }
        else
        {
            base.onBackPressed();
        }
    }
}
