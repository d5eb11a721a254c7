/*
 * Collects a WebMoney purse code, checks its format and hands it to the price screen. show picks
 * font sizes for the size preset and then calls create, which builds the panel: a title, an input
 * filled with the purse saved earlier, and a next button. On click the entered text is trimmed,
 * upper-cased and matched against one letter followed by twelve digits. A match is stored in
 * Settings and passed to ScreenBankWebMoneyChoose.show; any other text opens the wrong-format
 * dialog.
 */
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// First WebMoney step: the player enters the purse number, then picks a price on ScreenBankWebMoneyChoose.
/// </summary>
public class ScreenBankWebMoney : ScreenParent
{
    private static readonly ScreenBankWebMoney _instance = new ScreenBankWebMoney();

    public static ScreenBankWebMoney Instance { get { return _instance; } }

    private UIInput purseInput;
    private Style inputStyle;
    private Style textStyle;
    private Style buttonStyle;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("Bank");
        base.show(_sm);
        // Only G480 gets the smaller fonts; every other preset takes the larger set in the else
        // branch.
        if (_sm.gSize == GSize.G480)
        {
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
    }

    private void create(ScreenManager _sm)
    {
        int butW, butH, inputY;
        Vector4 inputRect;
        if (_sm.gSize == GSize.G480)
        {
            butW = ScaleUtils.scaledPosition(193);
            butH = ScaleUtils.scaledPosition(45);
            inputY = -ScaleUtils.scaledPosition(69);
            // The y of this rect also sets the title width further down: -2 * inputRect.y, so at
            // scale 1 on G480 that is -2 * -130 = 260.
            inputRect = ScaleUtils.scaledVector(new Vector4(0, -130f, -28, 130));
        }
        else
        {
            butW = ScaleUtils.scaledPosition(367);
            butH = ScaleUtils.scaledPosition(64);
            inputY = -ScaleUtils.scaledPosition(112);
            inputRect = ScaleUtils.scaledVector(new Vector4(0, -293f, -38, 293));
        }
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);

        UILabel title = ScreenUtils.addLabelLocalized(panelScreen.gameObject, "title", textStyle, "web_money_title",
                                                      UIWidget.Pivot.Center, -2 * (int)inputRect.y, 2, 1);
        title.transform.localPosition = new Vector3(0, inputY);

        // A purse is one letter and twelve digits, so the input takes at most 13 characters.
        InputControl input = ScreenUtils.addInput(panelScreen.gameObject, title.transform, inputRect, new Vector4(0, 0.5f, 0, 0.5f), 13,
                                                  UIInput.InputType.Standard, UIInput.KeyboardType.Default, UIInput.Validation.Alphanumeric,
                                                  string.Empty, inputStyle);
        purseInput = input.input;
        // The field starts with the purse stored by the last valid click, so a returning player
        // does not type it again.
        purseInput.value = Settings.getWebMoneyNumber();

        ImageButtonControl next = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "webMoneyNext", "a1_button-scale", "a1_button-scale-selected",
                                                                   butW, butH, buttonStyle, "next");
        // The button is centred two button heights below the panel centre, e.g. -90 at scale 1 on
        // G480.
        ScreenUtils.setPosition(next.gameObject, UIWidget.Pivot.Center, new Vector3(0, -butH * 2, 0));
        next.button.addClickEvent(delegate
        {
            // A null value becomes an empty string, which fails the check and shows the dialog; "
            // z123456789012 " becomes "Z123456789012" and passes.
            string purse = purseInput.value == null ? string.Empty : purseInput.value.Trim().ToUpper();
            if (checkInput(purse))
            {
                // The purse is stored only after a match, so an invalid entry never replaces the
                // saved one.
                Settings.setWebMoneyNumber(purse);
                Settings.save();
                ScreenBankWebMoneyChoose.show(purse);
            }
            else
            {
                ScreenMsgBox.showWrongWebMoneyFormatDialog();
            }
        });
    }

    private bool checkInput(string text)
    {
        // The anchors require the whole string to match, which is exactly 13 characters, the same
        // as the input's length limit.
        return Regex.IsMatch(text, "^[A-Z]\\d{12}$");
    }
}
