/*
 * Builds a bank screen that sells game-money packs by SMS for one country at a time. The static
 * show(countryId) first checks telephony. Without it, the screen opens showing only a
 * not-available message. Otherwise an id of -1 diverts to the country chooser, and any other id is
 * stored before the screen is shown. create then draws either that message or a three-column grid
 * of buttons, one per price whose countryId matches. Accepting a price's dialog sends the price's
 * SMS text to its number and then shows a sent dialog. Prices arrive through setSmsPrices.
 */
using UnityEngine;

public class ScreenBankSMS : ScreenParent
{
    /// <summary>
    /// Holds prices for every country. Filtering by countryId happens when the buttons are built.
    /// </summary>
    private PacketBankSmsPriceList smsPrices = null;

    private static readonly ScreenBankSMS _instance = new ScreenBankSMS();

    public static ScreenBankSMS Instance
    {
        get { return ScreenBankSMS._instance; }
    }

    /// <summary>
    /// The country id supplied from outside. show() with no arguments uses it, and -1 makes the
    /// user pick a country.
    /// </summary>
    public int ServerCountryId { get; set; }
    
    /// <summary>
    /// Set only by static show with an id other than -1. The instance show and create use whatever
    /// value was stored last.
    /// </summary>
    private int countryId;
    /// <summary>
    /// Written by static show just before the instance show, because create reads it to choose
    /// between the message and the buttons.
    /// </summary>
    private bool telephonyNotAvailable;
    
    /// <summary>
    /// These are static, unlike the other bank screens' styles, but they are still reassigned on
    /// every show.
    /// </summary>
    private static Style moneyStyle;
    private static Style textStyle;
    
    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("Bank");
        
        base.show(_sm);
        
        // G480 uses 14 for captions and 18 for amounts. Other sizes use 16 and 20.
        if (_sm.gSize == GSize.G480)
        {
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        create(_sm);
    }

    public static void show()
    {
        show(Instance.ServerCountryId);
    }

    public static void show(int countryId)
    {
        // Telephony is checked first, so without it neither the chooser nor the country id matter.
        Instance.telephonyNotAvailable = !HardwareWrapper.Instance.isTelephonyAvailable();
        if (Instance.telephonyNotAvailable)
        {
            Instance.show(ScreenManager.Instance);
            return;
        }

        // -1 means no country is known. The chooser calls back into show(countryId) with the
        // picked id.
        if (countryId == -1)
        {
            ScreenBankSMSChooseCountry.Instance.show(ScreenManager.Instance);
        }
        else
        {
            Instance.countryId = countryId;
            Instance.show(ScreenManager.Instance);
        }
    }
	
	private void create(ScreenManager _sm)
	{
		UIPanel _panel = _sm._panel;
		GSize gSize = _sm.gSize;
		UIPanel panel = ScreenUtils.addPanel(_panel.gameObject, "panel", -1);
		panelScreen = panel;

	    // With no telephony, the screen shows only a centered localized message and no buttons.
	    if (telephonyNotAvailable)
	    {
	        var text = ScreenUtils.addLabelLocalized(panel.gameObject, "empty", textStyle, "sms_bank_not_available", UIWidget.Pivot.Center);
            ScreenUtils.setPosition(text.gameObject, UIWidget.Pivot.Center);
	    }
	    else
	    {
	        createButtons(panel.gameObject, gSize);
        }
	}

    private void createButtons(GameObject _parent, GSize gSize)
    {
        // If the price data is missing, the panel is left empty and no message is shown.
        if (_parent == null || smsPrices == null || smsPrices.prices == null)
        {
            return;
        }

        int butW;
        int butH;
        int paddingW;
        int paddingH;
        int paddingX;
        int paddingY;
        
        if (gSize == GSize.G480)
        {
            butW = ScaleUtils.scaledPosition(154);
            butH = ScaleUtils.scaledPosition(54);
            paddingW = -ScaleUtils.scaledPosition(159);
            paddingH = -ScaleUtils.scaledPosition(80);
            paddingX = ScaleUtils.scaledPosition(160);
            paddingY = ScaleUtils.scaledPosition(55);
        }
        else
        {
            butW = ScaleUtils.scaledPosition(244);
            butH = ScaleUtils.scaledPosition(64);
            paddingW = -ScaleUtils.scaledPosition(249);
            paddingH = -ScaleUtils.scaledPosition(120);
            paddingX = ScaleUtils.scaledPosition(250);
            paddingY = ScaleUtils.scaledPosition(70);
        }
        
        int index = 0;
        foreach (PacketBankSmsPrice price in smsPrices.prices)
        {
            // Only matching prices take a grid slot, because index counts only those, so skipped
            // countries leave no gaps. With unscaled non-G480 values, the fourth match (index 3)
            // lands at x = -249 and y = -120 - 1*70 = -190.
            if (countryId == price.countryId)
            {
                int x = paddingW + (index % 3) * paddingX;
                int y = paddingH - (index / 3) * paddingY;
                index++;
                addPriceButton(_parent, x, y, butW, butH, price);
            }
        }
    }

    private void addPriceButton(GameObject parent, int x, int y, int w, int h, PacketBankSmsPrice price)
    {
        string buttonText = FormatUtils.formatPrice(price);

        ImageButtonControl butt = ScreenUtils.addImageSlicedButton(parent, "sms", "a1_button-scale", "a1_button-scale-selected", w, h,
                                                                   textStyle, buttonText, false, w, UIWidget.Pivot.Top);
        // The button is set at z = -1, in front of the panel's depth.
        butt.gameObject.transform.localPosition = new Vector3(x, y, -1);
        addMoney(butt.gameObject, price.gameMoney);
        butt.button.addClickEvent(delegate()
        {
            // Both steps run only if the user accepts. The sent dialog is shown right after
            // sendSms is called.
            ScreenMsgBox.showBuyGameCurrencyDialog(price, () =>
            {
                HardwareWrapper.Instance.sendSms(price.smsNumber, price.smsText);
                ScreenMsgBox.showSMSSentDialog();
            });
        });
    }

    private void addMoney(GameObject _parent, int money)
    {
        UILabel label = ScreenUtils.addLabel(_parent, "label", moneyStyle, money.ToString(), UIWidget.Pivot.Bottom, 1);
        GameObject moneyIcon = ScreenUtils.addSprite(_parent, "money", "a1_money-platinum", UIWidget.Pivot.Right, 1).gameObject;
        ScreenUtils.addAnchor(moneyIcon, label.gameObject, new Vector2(-0.6f, 0.05f), UIAnchor.Side.Center);
    }

    public void setSmsPrices(PacketBankSmsPriceList prices)
    {
        smsPrices = prices;
    }

    public bool isAvailable()
    {
        // Telephony is checked here as well, so the bank can be reported unavailable even when
        // prices are loaded.
        return HardwareWrapper.Instance.isTelephonyAvailable() && smsPrices != null && smsPrices.prices != null && smsPrices.prices.Count > 0;
    }
}
