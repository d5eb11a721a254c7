/*
 * The e-mail bind form: two address fields and a bind button. onBindClick trims both values,
 * checks the first one's shape with isEmail, then compares the two without regard to case. Only
 * when both checks pass does it lock the screen, disable the account button and send the address.
 * textKey is the only virtual member, so a subclass can swap the explanation text while keeping
 * this layout and these checks.
 */
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Binds the account to an e-mail: the address is typed twice and sent; the server then mails a PIN and
/// PacketEmailPinState moves on to ScreenEmailBindVerify.
/// </summary>
public class ScreenEmailSimpleBind : ScreenParent
{
    private static readonly ScreenEmailSimpleBind _instance = new ScreenEmailSimpleBind();

    public static ScreenEmailSimpleBind Instance { get { return _instance; } }

    private UIInput emailInput;
    private UIInput repeatInput;
    private Style style;
    private Style inputStyle;
    private Style buttonStyle;

    /// <summary>
    /// Read once in create for the explanation label; override it to change the text and nothing
    /// else.
    /// </summary>
    protected virtual string textKey { get { return "email_bind_text"; } }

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

    private void create(ScreenManager _sm)
    {
        int butW, butH, textY, gap;
        Vector4 inputRect;
        if (_sm.gSize == GSize.G480)
        {
            butW = ScaleUtils.scaledPosition(193);
            butH = ScaleUtils.scaledPosition(45);
            textY = -ScaleUtils.scaledPosition(60);
            gap = ScaleUtils.scaledPosition(40);
            inputRect = ScaleUtils.scaledVector(new Vector4(0, -130f, -28, 130));
        }
        else
        {
            butW = ScaleUtils.scaledPosition(367);
            butH = ScaleUtils.scaledPosition(64);
            textY = -ScaleUtils.scaledPosition(100);
            gap = ScaleUtils.scaledPosition(56);
            inputRect = ScaleUtils.scaledVector(new Vector4(0, -293f, -38, 293));
        }
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        // As on the other forms, the label's width is twice the negated inputRect.y.
        UILabel text = ScreenUtils.addLabelLocalized(panelScreen.gameObject, "text", style, textKey, UIWidget.Pivot.Center, -2 * (int)inputRect.y, 3, 1);
        text.transform.localPosition = new Vector3(0, textY);
        // The email address keyboard is requested here, but no validation is applied; the address
        // is checked only on click.
        emailInput = ScreenUtils.addInput(panelScreen.gameObject, text.transform, inputRect, new Vector4(0, 0.5f, 0, 0.5f), 64, UIInput.InputType.Standard,
                                          UIInput.KeyboardType.EmailAddress, UIInput.Validation.None, "email", inputStyle).input;
        // The repeat field sits one gap below the first one.
        UILabel under = ScreenUtils.addLabel(panelScreen.gameObject, "repeat", style, string.Empty, UIWidget.Pivot.Center, 1);
        // The empty label only anchors the repeat field one gap below the text label: on G480
        // textY -60 and gap 40 put it at -100 (scaled).
        under.transform.localPosition = new Vector3(0, textY - gap);
        repeatInput = ScreenUtils.addInput(panelScreen.gameObject, under.transform, inputRect, new Vector4(0, 0.5f, 0, 0.5f), 64, UIInput.InputType.Standard,
                                           UIInput.KeyboardType.EmailAddress, UIInput.Validation.None, "email_repeat", inputStyle).input;

        ImageButtonControl bind = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "emailBind", "a1_button-scale", "a1_button-scale-selected",
                                                                   butW, butH, buttonStyle, "email_bind");
        // The button is centred two button heights below the panel's centre.
        ScreenUtils.setPosition(bind.gameObject, UIWidget.Pivot.Center, new Vector3(0, -2 * butH, 0));
        bind.button.addClickEvent(onBindClick);
    }

    private void onBindClick()
    {
        // Both values are trimmed, so outer spaces affect neither the shape check nor the
        // comparison.
        string email = emailInput.value == null ? string.Empty : emailInput.value.Trim();
        string repeat = repeatInput.value == null ? string.Empty : repeatInput.value.Trim();
        // The shape is checked before equality, so a bad address shows the not-an-email dialog
        // even if the two fields differ.
        if (!isEmail(email))
        {
            ScreenMsgBox.showNotEmailDialog();
        }
        else if (!email.Equals(repeat, System.StringComparison.OrdinalIgnoreCase))
        {
            ScreenMsgBox.showEmailsNotEqualsDialog();
        }
        else
        {
            // Locked until PacketEmailPinState answers; it unlocks and opens the PIN check. The account button stays
            // disabled till then.
            ScreenParent.screenLock(ScreenManager.Instance);
            AccountManager.Instance.AccountButtonEnabled = false;
            // Only the trimmed first field is sent.
            NetworkManagerAsync.instance.sendEmailRequest(email);
        }
    }

    private static bool isEmail(string text)
    {
        return Regex.IsMatch(text, "^[^@\\s]+@[^@\\s]+\\.[^@\\s]+$");
    }
}
