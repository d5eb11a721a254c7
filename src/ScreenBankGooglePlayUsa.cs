/*
 * Builds a bank screen that lists purchasable game-money packs as a two-column grid of price
 * buttons, with one more button that leads to the platinum exchange screen. The static show checks
 * ScreenBankGooglePlay.Instance.isAvailable and opens the screen only if it returns true;
 * otherwise it just calls screenUnlock. The instance show picks label styles for the screen size
 * and then calls create, which takes its prices from ScreenBankGooglePlay. Each price button opens
 * a confirmation dialog, and accepting it calls GoogleIAP with that price's productId. The styles
 * must be set before create runs, because addPriceButton and addMoney read them.
 */
using UnityEngine;

public class ScreenBankGooglePlayUsa : ScreenParent
{
    private Style textStyle;
	private Style moneyStyle;

    /// <summary>
    /// One shared instance. Its style fields are replaced on every show.
    /// </summary>
    private static readonly ScreenBankGooglePlayUsa _instance = new ScreenBankGooglePlayUsa();

    public static ScreenBankGooglePlayUsa Instance
    {
        get { return ScreenBankGooglePlayUsa._instance; }
    }

    public static void show()
    {
        // Availability and the price list both come from ScreenBankGooglePlay, not from this
        // class.
        if (ScreenBankGooglePlay.Instance.isAvailable())
        {
            Instance.show(ScreenManager.Instance);
        }
        else
        {
            // No screen is opened in this branch. ScreenParent.screenUnlock is the only thing
            // called.
            ScreenParent.screenUnlock();
        }
    }

	public override void show(ScreenManager _sm)
	{
        screenName = Localization.Get("Bank");

		base.show(_sm);
		// G480 uses smaller fonts (18 for money, 20 for text) than other sizes (20 and 24).
		// moneyStyle is used for price captions and amounts, and textStyle for the exchange
		// button.
		if(_sm.gSize == GSize.G480)
		{
			this.moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			this.textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		else
		{
			this.moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			this.textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		
		this.create(_sm);
	}
	
	private void create(ScreenManager _sm)
	{
		UIPanel _panel = _sm._panel;
		GSize gSize = _sm.gSize;
		
		int butW;
		int butH;
		int paddingW;
		int paddingH;
		if(gSize == GSize.G480)
		{
			butW = ScaleUtils.scaledPosition(193);
			butH = ScaleUtils.scaledPosition(45);
			paddingW = ScaleUtils.scaledPosition(125);
			paddingH = -ScaleUtils.scaledPosition(140);
		}
		else
		{
			butW = ScaleUtils.scaledPosition(367);
			butH = ScaleUtils.scaledPosition(64);
			paddingW = ScaleUtils.scaledPosition(190);
			paddingH = -ScaleUtils.scaledPosition(120);
		}
		
		UIPanel panel = ScreenUtils.addPanel(_panel.gameObject, "panel", -1);
		panelScreen = panel;

        int index = 0;
        foreach (PacketBankGooglePlayPrice price in ScreenBankGooglePlay.Instance.getPrices())
        {
            // Two columns: an even index puts the button at -paddingW and an odd index at
            // +paddingW, and each pair moves down one button height. With unscaled G480 values,
            // index 3 gives x = -125 + 1*2*125 = 125 and y = -140 - 1*45 = -185.
            int x = -paddingW + (index % 2) * paddingW * 2;
            int y = paddingH - (index / 2) * butH;
            index++;
            addPriceButton(panelScreen.gameObject, x, y, butW, butH, price);
        }

	    ImageButtonControl platExchangeButton = ScreenUtils.addImageSlicedButton(panelScreen.gameObject,
                                                                                 "platExchange",
                                                                                 "a1_button-scale",
                                                                                 "a1_button-scale-selected",
                                                                                 butW, butH,
                                                                                 textStyle,
                                                                                 Localization.Get("platExchange"));
        // The exchange button's offset is a fixed 5.5 button heights down. It does not change with
        // the number of price buttons above it.
        platExchangeButton.gameObject.transform.localPosition += new Vector3(0, -5.5f * butH);
        // The click hands over the same ScreenManager that showed this screen.
        platExchangeButton.button.addClickEvent(() => ScreenBankPlatExchange.Instance.show(_sm));
	}

    private void addPriceButton(GameObject parent, int x, int y, int w, int h, PacketBankGooglePlayPrice price)
    {
        string buttonText = FormatUtils.formatPrice(price);

        ImageButtonControl butt = ScreenUtils.addImageSlicedButton(parent, "web-money", "a1_button-scale", "a1_button-scale-selected", w, h,
                                                                   moneyStyle, buttonText, false, w, UIWidget.Pivot.Top);
        butt.gameObject.transform.localPosition = new Vector3(x, y);
        addMoney(butt.gameObject, price.gameMoney);
        butt.button.addClickEvent(delegate()
                                  {
                                      // The purchase starts only from the dialog's accept action.
                                      // The closure captures this button's price, so each button
                                      // buys its own productId.
                                      ScreenMsgBox.showBuyGameCurrencyDialog(price, () => GoogleIAP.Instance.purchaseProduct(price.productId));
                                  });
    }

    private void addMoney(GameObject _parent, int money)
    {
        // The amount is pinned to the bottom of the button. The platinum icon is anchored to the
        // label's center with an offset of (-0.6, 0.05), so it sits next to the number.
        UILabel label = ScreenUtils.addLabel(_parent, "label", moneyStyle, money.ToString(), UIWidget.Pivot.Bottom, 1);
        GameObject moneyIcon = ScreenUtils.addSprite(_parent, "money", "a1_money-platinum", UIWidget.Pivot.Right, 1).gameObject;
        ScreenUtils.addAnchor(moneyIcon, label.gameObject, new Vector2(-0.6f, 0.05f), UIAnchor.Side.Center);
    }
}
