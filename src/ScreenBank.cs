/*
 * Lists payment providers as buttons, each opening that provider's own screen, and also holds the
 * generic bank entry point. The static show picks a single screen: ScreenBankGooglePlayUsa when
 * in-app purchases are enabled, otherwise the SMS screen. The instance show picks a text style by
 * screen size and builds a panel, raised by offset from the centre, with a two-column grid of
 * provider buttons. A provider that reports itself unavailable keeps its button, but the button is
 * disabled.
 */
using UnityEngine;

public class ScreenBank : ScreenParent {
    private Style textStyle;

    private static readonly ScreenBank _instance = new ScreenBank();

    public ScreenBank() {}

    public static ScreenBank Instance {get {return _instance;}}

    public override void show(ScreenManager _sm) {
        screenName = Localization.Get("Bank");
        base.show(_sm);
        if(_sm.gSize == GSize.G480) {
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        } else {
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
    }
    
    /// <summary>
    /// Chooses one payment screen from the IAPEnabled flag without building this screen's provider
    /// list.
    /// </summary>
    public static void show() {
        if(UserState.Instance.IAPEnabled) {
            ScreenBankGooglePlayUsa.Instance.show(ScreenManager.Instance);
        } else {
            ScreenBankSMS.show();
        }
    }

    private void create(ScreenManager _sm) {
		UIPanel _panel = _sm._panel;
		GSize gSize = _sm.gSize;
		
        int paymentSystemButtonWidth;
        int paymentSystemButtonHeight;
        int offset;
        // Button size and the panel's upward shift depend on the screen size class, and every
        // value passes through ScaleUtils.
        if(gSize == GSize.G480) {
            paymentSystemButtonWidth = ScaleUtils.scaledPosition(193);
            paymentSystemButtonHeight = ScaleUtils.scaledPosition(45);
            offset = ScaleUtils.scaledPosition(70);
        } else {
            paymentSystemButtonWidth = ScaleUtils.scaledPosition(287);
            paymentSystemButtonHeight = ScaleUtils.scaledPosition(64);
            offset = ScaleUtils.scaledPosition(80);
        }
		//create panel
		UIPanel panel = ScreenUtils.addPanel(_panel.gameObject, "panel");
        ScreenUtils.setPosition(panel.gameObject, UIWidget.Pivot.Center, new Vector3(0, offset, 0));
		panelScreen = panel;

		//qiwi
        ImageButtonControl tmp = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, 
            "qiwi", 
			"a1_button-scale",
			"a1_button-scale-selected",
			paymentSystemButtonWidth, paymentSystemButtonHeight, 
			textStyle, Localization.Get("QIWI"));
		// Buttons start at the panel centre and shift by half a width. The left column therefore
		// spans -width..0 and the right column 0..width.
		tmp.gameObject.transform.localPosition -= new Vector3(paymentSystemButtonWidth / 2, 0, 0);
		tmp.button.addClickEvent(delegate {
			ScreenBankQIWI.Instance.show(_sm);	
		});
		// A button for an unavailable provider stays on screen and is drawn with DISABLE_COLOR and
		// DISABLE_ALPHA.
		if(!ScreenBankQIWI.Instance.isAvailable()) {
			tmp.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		}
		
		//webMoney
        tmp = ScreenUtils.addImageSlicedButton(panelScreen.gameObject,
            "webMoney", 
			"a1_button-scale",
			"a1_button-scale-selected",
			paymentSystemButtonWidth, paymentSystemButtonHeight,
			textStyle, "WebMoney");
		tmp.gameObject.transform.localPosition += new Vector3(paymentSystemButtonWidth / 2, 0, 0);
		tmp.button.addClickEvent(delegate {
			ScreenBankWebMoney.Instance.show(_sm);
		});
		if(!ScreenBankWebMoneyChoose.Instance.isAvailable()) {
			tmp.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		}

		//sms
        tmp = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, 
            "sms", 
			"a1_button-scale",
			"a1_button-scale-selected",
			paymentSystemButtonWidth, paymentSystemButtonHeight,
			textStyle, "SMS");
		// SMS goes on the second row, one button height lower, in the left column.
		tmp.gameObject.transform.localPosition -= new Vector3(paymentSystemButtonWidth / 2, paymentSystemButtonHeight, 0);
		tmp.button.addClickEvent(delegate {
            ScreenBankSMS.show();
		});
		if(!ScreenBankSMS.Instance.isAvailable()) {
			tmp.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		}
		
		//oplata
        tmp = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, 
            "mc", 
            "a1_button-scale",
			"a1_button-scale-selected",
			paymentSystemButtonWidth, paymentSystemButtonHeight,
			textStyle, Localization.Get("MC"));
		tmp.gameObject.transform.localPosition += new Vector3(paymentSystemButtonWidth / 2, -paymentSystemButtonHeight, 0);
		tmp.button.addClickEvent(delegate {
			ScreenBankMC.Instance.show(_sm);
		});
		if(!ScreenBankMC.Instance.isAvailable()) {
			tmp.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		}
		
		//google play
        tmp = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, 
            "googlePlay", 
            "a1_button-scale",
			"a1_button-scale-selected",
            2 * paymentSystemButtonWidth, paymentSystemButtonHeight,
            textStyle, "Google Play");
        // Google Play spans both columns at double width, centred on the third row.
        tmp.gameObject.transform.localPosition -= new Vector3(0, 2 * paymentSystemButtonHeight);
		tmp.button.addClickEvent(delegate {
            ScreenBankGooglePlay.Instance.show(_sm);
		});
		if(!ScreenBankGooglePlay.Instance.isAvailable()) {
			tmp.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		}
        
		//platExchange
        tmp = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, 
            "platExchange", 
            "a1_button-scale",
			"a1_button-scale-selected",
            paymentSystemButtonWidth, paymentSystemButtonHeight,
			textStyle, Localization.Get("platExchange"));
        // The exchange button is centred 3.5 heights down, which leaves half a row of space below
        // Google Play. This is the only button that is never disabled.
        tmp.gameObject.transform.localPosition += new Vector3(0, -3.5f * paymentSystemButtonHeight);
		tmp.button.addClickEvent(delegate {
            ScreenBankPlatExchange.Instance.show(_sm);
		});
    }
}
