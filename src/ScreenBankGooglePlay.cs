/*
 * Shows the Google Play price list as a grid of buy buttons, each with its price text and the
 * platinum amount it grants. Prices come in through setPrices and are kept on the single instance,
 * and isAvailable reports whether there is at least one. Clicking a button opens a purchase
 * confirmation whose callback starts the purchase of that price's productId through GoogleIAP.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenBankGooglePlay : ScreenParent {
    private List<PacketBankGooglePlayPrice> prices;

    private Style moneyStyle;

    private static readonly ScreenBankGooglePlay _instance = new ScreenBankGooglePlay();

    public ScreenBankGooglePlay() {}

    public static ScreenBankGooglePlay Instance {get {return _instance;}}

    public override void show(ScreenManager _sm) {
        screenName = Localization.Get("Bank");
        base.show(_sm);
        if(_sm.gSize == GSize.G480) {
            moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        } else {
            moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
    }
    
    /// <summary>
    /// create iterates prices directly, so setPrices must already have supplied a list. ScreenBank
    /// enables its Google Play button only when isAvailable is true.
    /// </summary>
    private void create(ScreenManager _sm) {
		UIPanel _panel = _sm._panel;
		GSize gSize = _sm.gSize;
        
        int width;
        int height;
        int offset;
        int ofH;
        if(gSize == GSize.G480) {
            width = ScaleUtils.scaledPosition(193);
            height = ScaleUtils.scaledPosition(45);
            offset = ScaleUtils.scaledPosition(125);
            ofH = -ScaleUtils.scaledPosition(140);
        } else {
            width = ScaleUtils.scaledPosition(367);
            height = ScaleUtils.scaledPosition(64);
            offset = ScaleUtils.scaledPosition(190);
            ofH = -ScaleUtils.scaledPosition(220);
        }
		//create panel
		UIPanel panel = ScreenUtils.addPanel(_panel.gameObject, "panel");
		panelScreen = panel;
		
		int ic = 0;
        foreach(PacketBankGooglePlayPrice price in prices) {
			// Prices fill two columns at -offset and +offset, and the rows step down by height
			// from ofH. The fourth price (ic 3) therefore goes to (offset, ofH - height).
			int ofW = -offset + (ic % 2) * (offset * 2);
			int ofH1 = ofH - (ic / 2) * height;
            ic++;
            addPriceButton(panelScreen.gameObject, ofW, ofH1, width, height, price);
        }
    }
    
    private void addPriceButton(GameObject parent, int x, int y, int w, int h, PacketBankGooglePlayPrice price) {
        string text = FormatUtils.formatPrice(price);
        ImageButtonControl tmp = ScreenUtils.addImageSlicedButton(parent, "web-money",
            "a1_button-scale",
			"a1_button-scale-selected",
			w, h,
			moneyStyle, text, false, w, UIWidget.Pivot.Top);
		tmp.gameObject.transform.localPosition = new Vector3(x, y, 0);
    
		// The amount label and coin icon are added as children of the button, so they move with
		// it.
		addMoney(tmp.gameObject, price.gameMoney);
	
		// Each click handler keeps its own price, so the confirmation and the purchase always
		// refer to the button that was pressed.
		tmp.button.addClickEvent(delegate {
            ScreenMsgBox.showBuyGameCurrencyDialog(price, delegate {
                GoogleIAP.Instance.purchaseProduct(price.productId);
            });
		});
	}
	
	private void addMoney(GameObject _parent, int money) {
        UILabel label = ScreenUtils.addLabel(_parent, "label", moneyStyle, money.ToString(), UIWidget.Pivot.Bottom);
        UISprite sprite = ScreenUtils.addSprite(_parent, "money", "a1_money-platinum", UIWidget.Pivot.Right);
        
        // The coin icon is anchored to the amount label with a small relative offset.
        ScreenUtils.addAnchor(sprite.gameObject, label.gameObject, new Vector2(-0.6f, 0.05f), UIAnchor.Side.Center);
	}
	
	public void setPrices(List<PacketBankGooglePlayPrice> prices) {
		this.prices = prices;
	}
	
	public bool isAvailable() {
		// A null list and an empty list both count as unavailable.
		return prices != null && prices.Count > 0;
	}
	
	public List<PacketBankGooglePlayPrice> getPrices() {
		return prices;
	}
}
