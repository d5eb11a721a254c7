/*
 * Shows one chat message together with its sender, and offers one button per configured ban type
 * plus a cancel button. The static show stores the message on the single instance and builds the
 * screen. create lays out a background, a scroll table holding a title row (race icon, name and
 * level) and the message text, and then a two-column button grid. Choosing a ban only opens a
 * confirmation dialog; the dialog's callback sends the ban and goes back to the previous screen.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ScreenBanSelect : ScreenParent {
    #region components
    ScrollView view;
    #endregion

    private Style textStyle;
    private Style buttonStyle;

    /// <summary>
    /// Every label, the race icon and the ban request read from this message, so it must be set
    /// before create runs.
    /// </summary>
    private ScreenChat.Message message;

    private static readonly ScreenBanSelect _instance = new ScreenBanSelect();

    public ScreenBanSelect() {}

    public static ScreenBanSelect Instance {get {return _instance;}}

    public override void show(ScreenManager _sm) {
        screenName = Localization.Get("land");
        base.show(_sm);
        if(_sm.gSize == GSize.G480) {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        } else {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
    }

    public static void show(ScreenChat.Message message) {
        Instance.message = message;
        Instance.show(ScreenManager.Instance);
    }

    private void create(ScreenManager _sm) {
		UIPanel _panel = _sm._panel;
		GSize gSize = _sm.gSize;
		
		//create panel
        Vector4 panelOffset;
        Vector2 contentPadding;
        if(gSize == GSize.G480) {
            panelOffset = new Vector4(-55, 15, 30, 0);
            contentPadding = ScaleUtils.scaledVector(new Vector2(0, 5));
        } else {
            panelOffset = new Vector4(-77, 30, 60, 0);
            contentPadding = ScaleUtils.scaledVector(new Vector2(0, 10));
        }
        
		UIPanel panel = ScreenUtils.addPanel(_panel.gameObject, "panel");
		panelScreen = panel;
		
		//create bg
        UISprite bg = ScreenUtils.addSlicedSprite(panel.gameObject, "a1_bg", "a1_bg", 2, 2);
        AnchorsUtils.unified(bg, panel.transform,
            panelOffset,
            new Vector4(1, 0, 0, 0.5f));
		
		//scroll
		view = ScreenUtils.addScrollView(panel.gameObject, 
			bg.transform, 
			new Vector4(-ScreenUtils.topLeft.y, 0), 
			1, 
			1, 
			UITable.Direction.Down, 
			UIScrollView.Movement.Vertical,
			"a1_scroll",
			"a1_scroll-handler",
			UIProgressBar.FillDirection.TopToBottom, 
			UIAnchor.Side.Left);
        // The padding puts a vertical gap between the title row and the message body.
        view.table.padding = contentPadding;
		
		//message
        StringBuilder title = new StringBuilder();
        // The title is the sender name followed by the level in brackets; a sender at level 12
        // gives "name[12]".
        title.Append(message.senderName).Append("[").Append(message.senderLevel).Append("]");
		addContent(title.ToString());
		
		//buttons
		addButtons(panel.gameObject, gSize);
	}	
	
	private void addContent(string title) {
		GameObject grid = view.table.gameObject;
		
		//title
		GameObject item = NGUITools.AddChild(grid.gameObject);
		item.name = "item";
		// The race icon sits at the row's top left, and the title label is anchored to the icon's
		// right side.
		GameObject raceSprite = ScreenUtils.addSprite(item, "race", FormatUtils.raceMarker(message.race), UIWidget.Pivot.TopLeft).gameObject;
		UILabel label = ScreenUtils.addLabel(item, "title", textStyle, title, UIWidget.Pivot.Left);
		ScreenUtils.addAnchor(label.gameObject, raceSprite, Vector2.zero, UIAnchor.Side.Right);
		view.addDragScrollView(item);

		item = NGUITools.AddChild(grid.gameObject);
		item.name = "item";
        // The message label is sized from the scroll panel's clip width, so long text stays inside
        // the visible area.
        label = ScreenUtils.addLabel(item, "msg", textStyle, message.message, UIWidget.Pivot.TopLeft, (int) view.panel.finalClipRegion.z, 0);
        view.addDragScrollView(item);
		
		view.reposition();
	}

	private void addButtons(GameObject _parent, GSize gSize) {
        int buttonHeight;
        int buttonWidth;
        Vector3 buttonOffset;
        if(gSize == GSize.G480) {
            buttonHeight = ScaleUtils.scaledPosition(35);
            buttonWidth = ScaleUtils.scaledPosition(115);
            buttonOffset = ScaleUtils.scaledVector(new Vector3(-62, -80));
        } else {
            buttonHeight = ScaleUtils.scaledPosition(55);
            buttonWidth = ScaleUtils.scaledPosition(185);
            buttonOffset = ScaleUtils.scaledVector(new Vector3(-100, -113));
        }
        
		GameObject bgGrid = NGUITools.AddChild(_parent);
		bgGrid.name = "buttons";
        // The button block hangs from the top-right corner, and its Offset child then moves it by
        // buttonOffset.
        ScreenUtils.addAnchor(bgGrid, null, Vector2.zero, UIAnchor.Side.TopRight);

		GameObject grid = NGUITools.AddChild(bgGrid);
		grid.name = "Offset";
        grid.transform.localPosition = buttonOffset;
        
        List<PacketBan> bans = UserState.Instance.BansConfig;
        int ic = 0;
        for(; ic < bans.Count; ic++) {
            PacketBan ban = bans[ic];
            // Buttons fill two columns. Even indexes go to x = -buttonWidth and odd indexes to x =
            // 0, and every second index drops one row, so index 3 lands at (0, -buttonHeight).
            Vector3 pos = new Vector3(-buttonWidth + buttonWidth * (ic % 2), -buttonHeight * (ic / 2));
            addButton(grid, buttonWidth, buttonHeight, pos, ban);
        }
        
        // ic equals bans.Count here, so Cancel takes the next free cell. With 2 bans it starts a
        // new row at (-buttonWidth, -buttonHeight), and with no bans it takes the first cell.
        Vector3 posc = new Vector3(-buttonWidth + buttonWidth * (ic % 2), -buttonHeight * (ic / 2));
        addCancelButton(grid, buttonWidth, buttonHeight, posc);
    }

    private void addButton(GameObject _parent, int w, int h, Vector3 pos, PacketBan ban) {
        ImageButtonControl tmp = ScreenUtils.addImageSlicedButton(_parent, "item", 
			"a1_button-scale",
			"a1_button-scale-selected",
			w, h, 
			buttonStyle, ban.name);
        tmp.gameObject.transform.localPosition = pos;
        // The click only opens the confirmation dialog, which receives this message, the ban and
        // banConfirmed as its callback.
        tmp.button.addClickEvent(delegate {
            ScreenMsgBox.showBanConfirmDialog(message, ban, banConfirmed);
        });   
    }
    
    /// <summary>
    /// Sends the ban with the current chat id, this message's id and the ban id. It leaves only
    /// while this screen is still the current one, so a late confirmation does not close some other
    /// screen.
    /// </summary>
    private void banConfirmed(PacketBan ban) {
        NetworkManagerAsync.instance.sendBanGive(ScreenChat.Instance.getChatId(), message.id, ban.id);
        if(ScreenManager.Instance.getCurrentScreen() == Instance) {
            ScreenManager.Instance.showPreviousScreen();
        }
    }

    private void addCancelButton(GameObject _parent, int w, int h, Vector3 pos) {
        ImageButtonControl tmp = ScreenUtils.addImageSlicedButton(_parent, "item", 
            "a1_button-scale",
			"a1_button-scale-selected",
			w, h, 
			buttonStyle, "Cancel", true);
        tmp.gameObject.transform.localPosition = pos;
        tmp.button.addClickEvent(delegate {
			ScreenManager.Instance.showPreviousScreen();
		});
    }
}
