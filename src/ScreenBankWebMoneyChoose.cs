/*
 * Shows the WebMoney price packets as buttons for a purse chosen on the previous step. setPrices
 * must supply the list before the screen is drawn, because create loops over prices directly;
 * isAvailable reports whether any packet is present. The static show(purse) stores the purse on
 * the singleton and then shows it, and create writes that purse into the title. Each packet
 * becomes a button with its price, its game-money amount and a platinum icon. A click opens the
 * buy dialog, with a callback that sends the purchase for that purse and packet id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Second WebMoney step: the price packets for the purse entered on ScreenBankWebMoney.
/// </summary>
public class ScreenBankWebMoneyChoose : ScreenParent
{
    /// <summary>
    /// Stays null until setPrices is called; isAvailable treats both null and an empty list as
    /// nothing to offer.
    /// </summary>
    private List<PacketBankWebMoneyPrice> prices = null;
    private string purse = string.Empty;

    private static readonly ScreenBankWebMoneyChoose _instance = new ScreenBankWebMoneyChoose();

    public static ScreenBankWebMoneyChoose Instance { get { return _instance; } }

    private Style textStyle;
    private Style moneyStyle;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("Bank");
        base.show(_sm);
        if (_sm.gSize == GSize.G480)
        {
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 15, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
    }

    /// <summary>
    /// The purse has to be set before show runs, because create reads it for the title and the
    /// click handlers read it later.
    /// </summary>
    public static void show(string purse)
    {
        Instance.purse = purse;
        Instance.show(ScreenManager.Instance);
    }

    private void create(ScreenManager _sm)
    {
        int butW, butH, paddingW, paddingH, titleY;
        if (_sm.gSize == GSize.G480)
        {
            butW = ScaleUtils.scaledPosition(193);
            butH = ScaleUtils.scaledPosition(45);
            paddingW = ScaleUtils.scaledPosition(125);
            paddingH = -ScaleUtils.scaledPosition(140);
            titleY = -ScaleUtils.scaledPosition(69);
        }
        else
        {
            butW = ScaleUtils.scaledPosition(367);
            butH = ScaleUtils.scaledPosition(64);
            paddingW = ScaleUtils.scaledPosition(190);
            paddingH = -ScaleUtils.scaledPosition(220);
            titleY = -ScaleUtils.scaledPosition(112);
        }
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);

        UILabel title = ScreenUtils.addLabel(panelScreen.gameObject, "purse", textStyle, "WebMoney: " + purse, UIWidget.Pivot.Center, 1);
        title.transform.localPosition = new Vector3(0, titleY);

        // Even indices go left and odd indices go right, one row for each pair. With paddingW 125,
        // paddingH -140 and butH 45 at scale 1: i=0 is (-125,-140), i=1 is (125,-140), i=2 is
        // (-125,-185).
        for (int i = 0; i < prices.Count; i++)
        {
            int x = -paddingW + (i % 2) * paddingW * 2;
            int y = paddingH - (i / 2) * butH;
            addPriceButton(panelScreen.gameObject, x, y, butW, butH, prices[i]);
        }
    }

    private void addPriceButton(GameObject parent, int x, int y, int w, int h, PacketBankWebMoneyPrice price)
    {
        // The object name carries the packet id, and the caption is the formatted price.
        ImageButtonControl butt = ScreenUtils.addImageSlicedButton(parent, "price" + price.id, "a1_button-scale", "a1_button-scale-selected", w, h,
                                                                   moneyStyle, FormatUtils.formatPrice(price), false, w, UIWidget.Pivot.Top);
        butt.gameObject.transform.localPosition = new Vector3(x, y);
        // The game-money amount is placed at the button's bottom, and the platinum icon at 219 is
        // anchored beside this label.
        UILabel label = ScreenUtils.addLabel(butt.gameObject, "label", moneyStyle, price.gameMoney.ToString(), UIWidget.Pivot.Bottom, 1);
        GameObject moneyIcon = ScreenUtils.addSprite(butt.gameObject, "money", "a1_money-platinum", UIWidget.Pivot.Right, 1).gameObject;
        ScreenUtils.addAnchor(moneyIcon, label.gameObject, new Vector2(-0.6f, 0.05f), UIAnchor.Side.Center);
        // The purse is read when clicked, so it is the one entered on the previous step.
        butt.button.addClickEvent(delegate
        {
            string purchasePurse = purse;
            // The purchase request is the dialog's callback, so it goes out with the purse and
            // packet id only if the dialog invokes it.
            ScreenMsgBox.showBuyGameCurrencyDialog(price, () => NetworkManagerAsync.instance.sendWebMoneyPurchase(purchasePurse, price.id));
        });
    }

    public void setPrices(List<PacketBankWebMoneyPrice> prices)
    {
        this.prices = prices;
    }

    public bool isAvailable()
    {
        // Returns false for a null list and for an empty list.
        return prices != null && prices.Count > 0;
    }
}
