/*
 * Converts the player's real-currency balance into game money at ExchangeRate, with one button per
 * amount in Packets laid out in a three-column grid. ExchangeRate and Packets are assigned from
 * outside and must be set before show, because create loops over Packets and each caption
 * multiplies by the rate. A click compares the amount with UserState.MoneyReal. If the amount is
 * larger, a dialog offers to go back to the previous screen; otherwise a confirmation dialog is
 * shown whose action is exchange. exchange adds to MoneyGame locally, calls updateMoney, sends the
 * nominal to the server and then opens the location screen.
 */
using UnityEngine;

public class ScreenBankPlatExchange : ScreenParent
{
    private Style textStyle;

    private static readonly ScreenBankPlatExchange _instance = new ScreenBankPlatExchange();

    public static ScreenBankPlatExchange Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Game money granted per unit of real money. With a rate of 100, a packet of 5 yields 500.
    /// </summary>
    public int ExchangeRate { get; set; }
    /// <summary>
    /// Real-money amounts offered, placed in array order across the grid.
    /// </summary>
    public int[] Packets { get; set; }

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("Bank");

        base.show(_sm);

        if (_sm.gSize == GSize.G480)
        {
            this.textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                                                  20,
                                                  "F2CE3D",
                                                  UILabel.Effect.Outline,
                                                  Color.black,
                                                  Vector2.one);
        }
        else
        {
            this.textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
                                                  24,
                                                  "F2CE3D",
                                                  UILabel.Effect.Outline,
                                                  Color.black,
                                                  Vector2.one);
        }

        create(_sm);
    }

    private void create(ScreenManager _sm)
    {
        var _panel = _sm._panel;
        var gSize = _sm.gSize;
        var panel = ScreenUtils.addPanel(_panel.gameObject, "panel", -1);
        panelScreen = panel;
        // The panel is centered, so the button coordinates below are relative to the middle of the
        // screen.
        ScreenUtils.setPosition(panel.gameObject, UIWidget.Pivot.Center);

        int w, h, axisX;
        int paddingW, paddingH;
        int paddingX, paddingY;
        
        if (gSize == GSize.G480)
        {
            w = ScaleUtils.scaledPosition(154);
            h = ScaleUtils.scaledPosition(70);
            axisX = -ScaleUtils.scaledPosition(159);
            // The first row sits half a button height above center. For example, h = 70 gives
            // paddingY = 35.
            paddingY = h / 2;
            paddingX = ScaleUtils.scaledPosition(160);
            paddingH = ScaleUtils.scaledPosition(71);
        }
        else
        {
            w = ScaleUtils.scaledPosition(244);
            h = ScaleUtils.scaledPosition(86);
            axisX = -ScaleUtils.scaledPosition(249);
            paddingY = h / 2;
            paddingX = ScaleUtils.scaledPosition(250);
            paddingH = ScaleUtils.scaledPosition(86);
        }

        int priceIndex = 0;
        foreach (int price in Packets)
        {
            // Three columns start at axisX and step by paddingX, and every three items move down
            // one paddingH. With unscaled G480 values, index 4 gives x = -159 + 1*160 = 1 and y =
            // 35 - 1*71 = -36.
            int x = axisX + (priceIndex % 3) * paddingX;
            int y = paddingY - (priceIndex / 3) * paddingH;
            priceIndex++;
            addPriceButton(panel.gameObject, x, y, w, h, price);
        }
    }

    private void addPriceButton(GameObject parent, int x, int y, int w, int h, int nominal)
    {
        // The caption has two lines built with formatMoney: the first passes nominal *
        // ExchangeRate in the second argument, and the second passes nominal in the first
        // argument.
        string title = FormatUtils.formatMoney(0, nominal * ExchangeRate) + "\n" + FormatUtils.formatMoney(nominal, 0);
        ImageButtonControl butt = ScreenUtils.addImageSlicedButton(parent,
                                                                   "product",
                                                                   "a1_button-scale",
                                                                   "a1_button-scale-selected",
                                                                   w, h,
                                                                   textStyle,
                                                                   title,
                                                                   false,
                                                                   w,
                                                                   UIWidget.Pivot.Center);

        // z = -1 places the button at a different depth from the panel at 0.
        butt.gameObject.transform.localPosition = new Vector3(x, y, -1);
        butt.button.addClickEvent(() =>
        {
            // The comparison is strict, so an amount equal to the balance is allowed through to
            // the exchange dialog.
            if (nominal > UserState.Instance.MoneyReal)
            {
                ScreenMsgBox.showNotEnoughExchangeMoneyDialog(toBank);
            }
            else
            {
                ScreenMsgBox.showPlatinumExchangeDialog(nominal, nominal * ExchangeRate, exchange);
            }
        });
    }

    private void exchange(int nominal)
    {
        // MoneyGame is credited locally before the request is sent, and updateMoney then refreshes
        // the display. The server receives only the nominal, not the rate.
        UserState.Instance.MoneyGame += nominal * ExchangeRate;
        updateMoney();
        NetworkManagerAsync.instance.sendChangePlata(nominal);
        ScreenLocation.Instance.show(ScreenManager.Instance);
    }

    private void toBank()
    {
        // This is the action of the not-enough-money dialog. It returns to whichever screen was
        // shown before this one.
        ScreenManager.Instance.showPreviousScreen();
    }
}
