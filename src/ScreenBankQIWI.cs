/*
 * Builds a bank screen that takes a phone number and offers a two-column grid of price packs for
 * that payment route. setPrices supplies the list that create reads through prices.Count, so it
 * must be non-null before show; isAvailable is true only when the list has at least one entry. The
 * input is prefilled from getPhoneNumber. Each button, when clicked, checks for exactly ten
 * digits. It then either opens a confirmation dialog that calls sendQiwiPurchase with the number
 * and price id, or shows the wrong-phone-format dialog. A valid number is written to Settings
 * right away.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class ScreenBankQIWI : ScreenParent
{
    /// <summary>
    /// Null until setPrices is called. create does not check it, so show needs a list already set.
    /// </summary>
    private List<PacketBankQiwiPrice> prices = null;

    private static readonly ScreenBankQIWI _instance = new ScreenBankQIWI();

    public static ScreenBankQIWI Instance
    {
        get { return ScreenBankQIWI._instance; }
    }

    /// <summary>
    /// Read by every price button's click handler, so all buttons share one number.
    /// </summary>
    private UIInput phoneNumberInput;
    private Style inputStyle;
    private Style textStyle;
    private Style moneyStyle;
    
    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("Bank");
        
        base.show(_sm);

        // Font sizes are 16, 16 and 15 on G480 and 24, 18 and 20 otherwise, for the input, title
        // and money labels.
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
            // Sets where the title sits on G480: 69 units below center before scaling.
            inputY = -ScaleUtils.scaledPosition(69);
            // The title width is derived from inputRect.y: -2 * -130 = 260 before scaling on G480
            // and 586 on other sizes.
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
        title.transform.localPosition = new Vector3(0, inputY);

        // The input is placed relative to the title's transform, so the title's position decides
        // where the field appears.
        InputControl phoneNumberInput = ScreenUtils.addInput(panel.gameObject, title.transform, inputRect, new Vector4(0, 0.5f, 0, 0.5f), 10, 
                                                             UIInput.InputType.Standard, UIInput.KeyboardType.NumberPad, UIInput.Validation.Integer, 
                                                             string.Empty, inputStyle);
        this.phoneNumberInput = phoneNumberInput.input;
        // A saved number from an earlier valid purchase attempt shows up here.
        this.phoneNumberInput.value = getPhoneNumber();

        for (int i = 0; i < prices.Count; i++)
        {
            // Item i goes to the left column when i is even and to the right when odd. Row i / 2
            // moves it down butH each time, so with unscaled G480 values item 5 lands at x = 125
            // and y = -140 - 2*45 = -230.
            int x = -paddingW + (i % 2) * paddingW * 2;
            int y = paddingH - (i / 2) * butH;
            addPriceButton(panelScreen.gameObject, x, y, butW, butH, prices[i]);
        }
	}
    
    private void addPriceButton(GameObject parent, int x, int y, int w, int h, PacketBankQiwiPrice price)
    {
        string buttonText = FormatUtils.formatPrice(price);
        
        ImageButtonControl butt = ScreenUtils.addImageSlicedButton(parent, "qiwi", "a1_button-scale", "a1_button-scale-selected", w, h,
                                                                   moneyStyle, buttonText, false, w, UIWidget.Pivot.Top);
        butt.gameObject.transform.localPosition = new Vector3(x, y);
        addMoney(butt.gameObject, price.gameMoney);
        butt.button.addClickEvent(delegate()
        {
            // The number is read at click time, so it reflects what is in the field now.
            string phoneNumber = phoneNumberInput.value;

            if (this.checkInput(phoneNumber))
            {
                // The purchase request is sent only from the dialog's accept action, with the
                // number and id captured at this click.
                ScreenMsgBox.showBuyGameCurrencyDialog(price, () => NetworkManagerAsync.instance.sendQiwiPurchase(phoneNumber, price.id));
                // Saving happens whether or not the user later accepts the dialog.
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
        // Matches exactly ten digits and nothing else. "12345 67890" fails because of the space.
        return Regex.IsMatch(text, '^' + "\\d{10}" + '$');
    }

    public void setPrices(List<PacketBankQiwiPrice> prices)
    {
        this.prices = prices;
    }

    public bool isAvailable()
    {
        // Callers can use this before opening the screen, so that create never runs on an empty
        // list.
        return prices != null && prices.Count > 0;
    }
}
