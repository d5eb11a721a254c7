/*
 * Builds a bank screen for paying by phone number: a localized title, a numeric input prefilled
 * from getPhoneNumber, and a two-column grid of price buttons. Prices arrive through setPrices and
 * isAvailable reports whether any are held. create reads prices.Count, so setPrices must have been
 * given a non-null list before show. On click the field must hold exactly ten digits. If it does,
 * a confirmation dialog is shown whose accept sends sendMCPurchase with the number and price id,
 * and the number is saved to Settings. Otherwise a wrong-format dialog appears.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class ScreenBankMC : ScreenParent
{
    /// <summary>
    /// Stays null until setPrices is called. It must be non-null before show, because create loops
    /// over prices.Count.
    /// </summary>
    private List<PacketBankMCPrice> prices = null;

    private static readonly ScreenBankMC _instance = new ScreenBankMC();
    
    public static ScreenBankMC Instance
    {
        get { return ScreenBankMC._instance; }
    }
    
    /// <summary>
    /// Kept as a field so that click handlers read the current text at click time.
    /// </summary>
    private UIInput phoneNumberInput;
    private Style inputStyle;
    private Style textStyle;
    private Style moneyStyle;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("Bank");
        
        base.show(_sm);

        // G480 uses fonts of 16, 16 and 15 for the input, title and money text. Other sizes use
        // 24, 18 and 20.
        if (_sm.gSize == GSize.G480)
        {
            this.inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 15, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            this.inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
    }

    private void create(ScreenManager _sm)
    {
        UIPanel _panel = _sm._panel;
        GSize gSize = _sm.gSize;

        int butW;
        int butH;
        int paddingW;
        int paddingH;
        int inputY;
        Vector4 inputRect;
        if (gSize == GSize.G480)
        {
            butW = ScaleUtils.scaledPosition(193);
            butH = ScaleUtils.scaledPosition(45);
            paddingW = ScaleUtils.scaledPosition(125);
            paddingH = -ScaleUtils.scaledPosition(140);
            inputY = -ScaleUtils.scaledPosition(67);
            // inputRect.y also sizes the title below: -2 * y is 260 before scaling on G480 and 586
            // otherwise.
            inputRect = ScaleUtils.scaledVector(new Vector4(0, -130f, -28, 130));
        }
        else
        {
            butW = ScaleUtils.scaledPosition(367);
            butH = ScaleUtils.scaledPosition(64);
            paddingW = ScaleUtils.scaledPosition(190);
            paddingH = -ScaleUtils.scaledPosition(220);
            inputY = -ScaleUtils.scaledPosition(112);
            inputRect = ScaleUtils.scaledVector(new Vector4(0, -293f, -38, 293));
        }

        UIPanel panel = ScreenUtils.addPanel(_panel.gameObject, "panel", -1);
        panelScreen = panel;

        UILabel title = ScreenUtils.addLabelLocalized(panelScreen.gameObject, "title", textStyle, "qiwi_title",
                                                      UIWidget.Pivot.Center, -2 * (int)inputRect.y, 2, 1);
        // The title sits inputY below center. The input is laid out relative to title.transform,
        // so moving the title moves the field with it.
        title.transform.localPosition = new Vector3(0, inputY);

        // The number pad and integer validation restrict the characters that can be typed, but
        // they do not force ten digits. That is why checkInput checks again on click.
        InputControl phoneNumberInput = ScreenUtils.addInput(panel.gameObject, title.transform, inputRect, new Vector4(0, 0.5f, 0, 0.5f), 10, 
                                                             UIInput.InputType.Standard, UIInput.KeyboardType.NumberPad, UIInput.Validation.Integer, 
                                                             string.Empty, inputStyle);
        this.phoneNumberInput = phoneNumberInput.input;
        // The field is prefilled from getPhoneNumber, so a number saved by an earlier purchase
        // shows up again.
        this.phoneNumberInput.value = getPhoneNumber();

        // Two columns, like the other bank screens. With unscaled non-G480 values, i = 2 gives x =
        // -190 and y = -220 - 1*64 = -284.
        for (int i = 0; i < prices.Count; i++)
        {
            int x = -paddingW + (i % 2) * paddingW * 2;
            int y = paddingH - (i / 2) * butH;
            addPriceButton(panelScreen.gameObject, x, y, butW, butH, prices[i]);
        }
	}
    
    private void addPriceButton(GameObject parent, int x, int y, int w, int h, PacketBankMCPrice price)
    {
        string buttonText = FormatUtils.formatPrice(price);
        
        ImageButtonControl butt = ScreenUtils.addImageSlicedButton(parent, "qiwi", "a1_button-scale", "a1_button-scale-selected", w, h,
                                                                   moneyStyle, buttonText, false, w, UIWidget.Pivot.Top);
        butt.gameObject.transform.localPosition = new Vector3(x, y);
        addMoney(butt.gameObject, price.gameMoney);
        butt.button.addClickEvent(delegate()
        {
            // The value is read when the button is clicked, not when it was built, so edits made
            // after show are used.
            string phoneNumber = phoneNumberInput.value;

            if (this.checkInput(phoneNumber))
            {
                // The number is saved as soon as it passes validation, before the user answers the
                // dialog. The network call happens only if the user accepts.
                ScreenMsgBox.showBuyGameCurrencyDialog(price, () => NetworkManagerAsync.instance.sendMCPurchase(phoneNumber, price.id));
                Settings.setPhoneNumber(phoneNumber);
                Settings.save();
            }
            else
            {
                ScreenMsgBox.showWrongPhoneFormatDialog();
            }
        });
    }
    
    private void addMoney(GameObject _parent, int money)
    {
        UILabel label = ScreenUtils.addLabel(_parent, "label", moneyStyle, money.ToString(), UIWidget.Pivot.Bottom, 1);
        GameObject moneyIcon = ScreenUtils.addSprite(_parent, "money", "a1_money-platinum", UIWidget.Pivot.Right, 1).gameObject;
        ScreenUtils.addAnchor(moneyIcon, label.gameObject, new Vector2(-0.6f, 0.05f), UIAnchor.Side.Center);
    }

    private bool checkInput(string text)
    {
        // The pattern is anchored at both ends, so the whole string must be exactly ten digit
        // characters. "123456789" (nine digits), an eleventh digit, or a leading "+" all fail.
        return Regex.IsMatch(text, '^' + "\\d{10}" + '$');
    }

    public void setPrices(List<PacketBankMCPrice> prices)
    {
        this.prices = prices;
    }

    /// <summary>
    /// Returns false for both a null list and an empty list.
    /// </summary>
    public bool isAvailable()
    {
        return prices != null && prices.Count > 0;
    }
}
