/*
 * Shows the fighters of one fight in two side-by-side scroll lists, and offers a refresh button
 * and, for fights other than the current one, a join button. The static show stores the fight id
 * and duel flag on the single instance and then builds the screen. The instance show picks styles
 * by screen size, builds both lists, a wait indicator and the buttons, and sends a details
 * request. setDetails is the counterpart that hides the wait indicator and refills both lists from
 * the packet. A join request locks the screen, and fightJoinError releases that lock.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenActiveFight : ScreenParent {
    /// <summary>
    /// Fight id 0 marks the current fight; createButtons compares fightId against it and adds the
    /// join button only for any other id.
    /// </summary>
    public const long CURRENT_FIGHT_ID = 0;

    #region components
    ScrollView leftView;
    ScrollView rightView;
    #endregion

    /// <summary>
    /// fightId and duel are set by the static show before the screen is built and go out with every
    /// details request, so they must be assigned before show(ScreenManager) runs.
    /// </summary>
    private long fightId;
    private bool duel;

    private Style style;
    private Style buttonStyle;

    /// <summary>
    /// The static show and the public callbacks all work on this one shared instance, so its fields
    /// carry over between visits.
    /// </summary>
    private static readonly ScreenActiveFight _instance = new ScreenActiveFight();

    public ScreenActiveFight() {}

    public static ScreenActiveFight Instance {get {return _instance;}}

    /// <summary>
    /// Styles are chosen before create because createDragPanel, addContent and WaitPanel.create
    /// read style and createButtons reads buttonStyle. The refresh request goes out only after the
    /// views and the wait panel exist.
    /// </summary>
    public override void show(ScreenManager _sm) {
		screenName = Localization.Get("curFights");
        base.show(_sm);
        if(_sm.gSize == GSize.G480) {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
        } else {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
        }
        create(_sm);
        sendRefreshCommand();
    }

    /// <summary>
    /// Stores the fight to display, then builds the screen and starts loading its details.
    /// </summary>
    public static void show(long fightId, bool duel) {
        Instance.fightId = fightId;
        Instance.duel = duel;
        Instance.show(ScreenManager.Instance);
    }

    /// <summary>
    /// Empties both lists, shows the wait panel and asks the server for the details of fightId. The
    /// null checks let this run even when no list has been created yet.
    /// </summary>
    public void sendRefreshCommand() {
        if(leftView != null) {
            leftView.clearAll();
        }
        if(rightView != null) {
            rightView.clearAll();
        }
        WaitPanel.setVisi(true);
        NetworkManagerAsync.instance.sendFightDetailsRequest(fightId, duel);
    }

    /// <summary>
    /// Each call builds a fresh panel holding two lists, a wait indicator and the buttons, and
    /// replaces the stored views with the new ones.
    /// </summary>
    private void create(ScreenManager _sm) {
		UIPanel _panel = _sm._panel;
		GSize gSize = _sm.gSize;
		
		//create panel
		UIPanel panel = ScreenUtils.addPanel(_panel.gameObject, "panel");
		panelScreen = panel;
		
		//drag panels
		leftView = createDragPanel(panel.gameObject, gSize, UIAnchor.Side.Left);
		rightView = createDragPanel(panel.gameObject, gSize, UIAnchor.Side.Right);
		
		//create wait
		GameObject wait = NGUITools.AddChild(panel.gameObject);
		wait.name = "wait";
		ScreenUtils.setPosition(wait, UIWidget.Pivot.Center);
        WaitPanel.create(wait, style);
		
		//buttons
        createButtons(_sm, panel.gameObject);
	}
	
	/// <summary>
	/// Builds one side's framed list: a background sprite anchored to the parent, a name header
	/// near its left edge, a health header near its right edge, and a scroll view under the
	/// headers. The Right offsets mirror the Left ones, so on G480 15..235 becomes -235..-15 and
	/// both sides keep the same size.
	/// </summary>
	public ScrollView createDragPanel(GameObject _parent, GSize gSize, UIAnchor.Side side) {
        int dragPanelOffset;
        UnityEngine.Vector4 dragPanelOffsets;
        int nameOffset;
        int healthOffset;
        if(gSize == GSize.G480) {
            dragPanelOffset = ScaleUtils.scaledPosition(20);
            dragPanelOffsets = ScaleUtils.scaledVector(side == UIAnchor.Side.Left ? 
                new Vector4(-55f, 15f, 75f, 235f) :
                new Vector4(-55f, -235f, 75f, -15f));
            
            nameOffset = ScaleUtils.scaledPosition(30);
            healthOffset = -ScaleUtils.scaledPosition(15);
		} else {
            dragPanelOffset = ScaleUtils.scaledPosition(28);
            dragPanelOffsets = ScaleUtils.scaledVector(side == UIAnchor.Side.Left ? 
                new Vector4(-77f, 30f, 103f, 394f) :
                new Vector4(-77f, -394f, 103f, -30f));
            
            nameOffset = ScaleUtils.scaledPosition(68 + 10);
            healthOffset = -ScaleUtils.scaledPosition(26);
        }
        // The Right anchor set differs from the Left set only in its second and fourth components,
        // and it pairs with the mirrored offsets above.
        Vector4 dragPanelAnchors = side == UIAnchor.Side.Left ? 
            new Vector4(1, 0, 0, 0) :
            new Vector4(1, 1, 0, 1);
        
        //create drag panel
        UISprite dragPanel = ScreenUtils.addSlicedSprite(_parent, 
            side == UIAnchor.Side.Left ? "bg-left" : "bg-right", 
            "a1_fight_result_table",
            2, 2, UIWidget.Pivot.Center);
        AnchorsUtils.unified(dragPanel, _parent.transform, dragPanelOffsets, dragPanelAnchors);
        // The collider lets the background sprite itself receive input.
        NGUITools.AddWidgetCollider(dragPanel.gameObject);
        
        //create name
        UILabel tmpLabel = ScreenUtils.addLabelLocalized(dragPanel.gameObject, "item", style, "name", UIWidget.Pivot.Top);
        // The name header sits nameOffset in from the panel's left edge, and its box is sized from
        // the label's own width and height.
        AnchorsUtils.unified(tmpLabel, 
            dragPanel.transform, 
            new Vector4(0, nameOffset, -tmpLabel.height, nameOffset + tmpLabel.width), 
            new Vector4(1, 0, 1, 0));
        
        //create health
        tmpLabel = ScreenUtils.addLabelLocalized(dragPanel.gameObject, "item", style, "health", UIWidget.Pivot.Top);
        // The health header ends healthOffset, a negative value, from the right edge, so it stays
        // inside the panel. tmpLabel now holds this label, and the scroll view below takes its top
        // offset from it.
        AnchorsUtils.unified(tmpLabel, 
            dragPanel.transform, 
            new Vector4(0, healthOffset - tmpLabel.width, -tmpLabel.height, healthOffset), 
            new Vector4(1, 1, 1, 1));

        // The scroll view starts one header height below the panel top and takes the panel's
        // width. addContent later sizes each row sprite from the grid's cellWidth and cellHeight.
        ScrollView scroll = ScreenUtils.addScrollView(_parent, 
            dragPanel.transform,
            new Vector4(-tmpLabel.height, 0), 
            1, 
            (int) dragPanel.width, 
            dragPanelOffset,
            1, 
            UIGrid.Arrangement.Horizontal, 
            UIScrollView.Movement.Vertical,
            "a1_scroll", 
            "a1_scroll-handler",
            UIProgressBar.FillDirection.TopToBottom,
            side);
		
		return scroll;
	}
	
	/// <summary>
	/// Adds one row per fighter to the view's grid, in list order. A fighter with 0 hits is marked:
	/// its hits text goes through formatColor and a skull sprite is placed at fHitsSkull, just
	/// right of the hits column. An empty list adds no rows but still repositions the grid.
	/// </summary>
	private void addContent(ScrollView view, GSize gSize, List<PacketFightDetailingItem> fighters) {
        int fName;
        int fHits;
        int fHitsSkull;
        if(gSize == GSize.G480) {
            fName = -ScaleUtils.scaledPosition(99);
            fHits = ScaleUtils.scaledPosition(85);
            fHitsSkull = ScaleUtils.scaledPosition(105);
        } else {
            fName = -ScaleUtils.scaledPosition(148);
            fHits = ScaleUtils.scaledPosition(140);
            fHitsSkull = ScaleUtils.scaledPosition(170);
        }
        
        GameObject grid = view.grid.gameObject;

		foreach(PacketFightDetailingItem item in fighters) {
            bool isSkull = item.hits == 0;
            
			GameObject fighter = NGUITools.AddChild(grid);
			fighter.name = "item";

            ScreenUtils.addSlicedSprite(fighter, 
                "item", 
                "a1_fight-result-line", 
                (int) view.grid.cellWidth,
                (int) view.grid.cellHeight, 
                UIWidget.Pivot.Center, 
                -1);
			
			//name
			UILabel label = ScreenUtils.addLabel(fighter, "label0", style, item.name, UIWidget.Pivot.Left);
			label.transform.localPosition = new Vector3(fName, 0);
			
			//race
			string race = FormatUtils.raceMarker(item.race);
			// raceMarker may return null, and then the row has no race icon. Otherwise the icon is
			// anchored to the left side of the name label.
			if(race != null) {
				GameObject raceSprite = ScreenUtils.addSprite(fighter, "race", race, UIWidget.Pivot.Right).gameObject;
                ScreenUtils.addAnchor(raceSprite.gameObject, label.gameObject, Vector2.zero, UIAnchor.Side.Left);
			}
			
			//hits
			string text = item.hits.ToString();
			if(isSkull) {
				text = FormatUtils.formatColor(text, 0xff0000);
			}
			label = ScreenUtils.addLabel(fighter, "label1", style, text, UIWidget.Pivot.Right);
			label.transform.localPosition = new Vector3(fHits, 0);
			if(isSkull) {
                GameObject sprite = ScreenUtils.addSprite(fighter, "item", "a1_fight-result-skull", UIWidget.Pivot.Right).gameObject;
				sprite.transform.localPosition = new Vector3(fHitsSkull, 0);			
			}
			
			// Registering the row lets a drag that starts on it scroll the list.
			view.addDragScrollView(fighter);
		}

        // The grid is laid out once, after all rows are added, rather than once per row.
        view.reposition();
	}
	
	private void createButtons(ScreenManager _sm, GameObject _parent) {
		GSize gSize = _sm.gSize;
        int buttonWidth;
        int buttonHeight;
        int buttonXOffset;
        int buttonYOffset;
        int joinButtonXOffset;
        if(gSize == GSize.G480) {
            buttonWidth = ScaleUtils.scaledPosition(110);
            buttonHeight = ScaleUtils.scaledPosition(43);
            
            buttonXOffset = ScaleUtils.scaledPosition(70);
            buttonYOffset = ScaleUtils.scaledPosition(47);
            
            joinButtonXOffset = ScaleUtils.scaledPosition(200);
        } else {
            buttonWidth = ScaleUtils.scaledPosition(166);
            buttonHeight = ScaleUtils.scaledPosition(64);
            
            buttonXOffset = ScaleUtils.scaledPosition(116);
            buttonYOffset = ScaleUtils.scaledPosition(68);
            
            joinButtonXOffset = ScaleUtils.scaledPosition(300);
        }
		
        //refresh
        ImageButtonControl tmp = ScreenUtils.addImageSlicedButton(_parent, 
            "refresh", 
            "a1_button-scale",
            "a1_button-scale-selected",
			buttonWidth, buttonHeight, 
			buttonStyle, "refresh");
        ScreenUtils.setPosition(tmp.gameObject, 
			UIWidget.Pivot.BottomLeft, 
			new Vector3(buttonXOffset, buttonYOffset, 0));
        tmp.button.addClickEvent(delegate {
			sendRefreshCommand();
		});
		
        // Only fights other than CURRENT_FIGHT_ID get a join button. It sits on the refresh
        // button's row at joinButtonXOffset.
        if(fightId != CURRENT_FIGHT_ID) {
        //join
            tmp = ScreenUtils.addImageSlicedButton(_parent, 
                "joinFight", 
                "a1_button-scale",
                "a1_button-scale-selected",
                buttonWidth, buttonHeight, 
                buttonStyle, "joinFight");
            ScreenUtils.setPosition(tmp.gameObject, 
                UIWidget.Pivot.BottomLeft, 
                new Vector3(joinButtonXOffset, buttonYOffset, 0));
            tmp.button.addClickEvent(delegate {
                // Joining goes through checkFightConstrains, which receives joinFight as the
                // action to run.
                checkFightConstrains(delegate {
                    joinFight();
                });
            });
        }
	}
    
    /// <summary>
    /// Sends the join request and locks the screen. fightJoinError is the method that unlocks it
    /// again.
    /// </summary>
    private void joinFight() {
        NetworkManagerAsync.instance.sendFightJoin(fightId);
        ScreenParent.screenLock(ScreenManager.Instance);
    }

	/// <summary>
	/// Hides the wait panel, then fills the left list from items1 and the right list from items2.
	/// </summary>
	public void setDetails(PacketFightDetailing details) {
		WaitPanel.setVisi(false);
		
        updateScrollControl(leftView, details.items1);
        updateScrollControl(rightView, details.items2);
    }
    
    /// <summary>
    /// Clears the list first, so a repeated detail packet replaces the rows instead of adding to
    /// them.
    /// </summary>
    private void updateScrollControl(ScrollView scrollControl, List<PacketFightDetailingItem> fighters) {
        scrollControl.clearAll();
        
        ScreenManager sm = ScreenManager.Instance;
        GSize gSize = sm.gSize;

        addContent(scrollControl, gSize, fighters);
    }
    
    public void fightJoinError() {
        ScreenParent.screenUnlock();
    }
}
