/*
 * Shows a two-column clan robbery screen. The left column lists online clan members and the right
 * column lists current fights, which arrive from the network. `show` picks font sizes for the
 * screen size and builds the layout with `create`. It then calls `sendRefreshCommand`, which shows
 * a wait indicator, hides the empty notice and the ambush button, and requests the fight list.
 * Replies come back through `setCurrentFights` and `enableRobbery`, which need the widgets that
 * `create` sets up, so they only work after `show`.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenClanRobbery : ScreenParent
{
	
	private ScrollView clanScrollControl;
	private ScrollView curFightsScrollControl;
	private EmptyPanel emptyPanel;
	private ImageButtonControl robberyButton;
	
	private Style style;
	private Style titleStyle;
	private Style buttonBottomStyle;
	
	/// <summary>
	/// The most recent list passed to `setCurrentFights`; `fillCurFights` iterates it and it stays
	/// null until the first reply.
	/// </summary>
	private List<PacketFightListItem> currentFights;
	
	public ScreenClanRobbery()
	{
	}
	
	private static readonly ScreenClanRobbery _instance = new ScreenClanRobbery ();
	
	public static ScreenClanRobbery Instance {
		get {
			return _instance;
		}
	}
	
	public override void show(ScreenManager _sm)
	{
		screenName = Localization.Get("Robberies");
		base.show(_sm);
		// G480 gets smaller fonts: title and button 18 instead of 24, body 14 instead of 18.
		if (_sm.gSize == GSize.G480) {
			titleStyle			= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
				18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			style				= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
				14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonBottomStyle	= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
				18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		} else {
			titleStyle			= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 
				24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			style				= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 
				18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonBottomStyle	= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
				24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		// `create` must run first because `sendRefreshCommand` dereferences `emptyPanel` and
		// `robberyButton`, both built there.
		create(_sm);
		sendRefreshCommand();
	}
	
	private void sendRefreshCommand()
	{
		// Drops any fight rows so stale entries are not shown while the new request is pending.
		if (curFightsScrollControl != null) {
			curFightsScrollControl.clearAll();
		}
		WaitPanel.setVisi(true);
		emptyPanel.setVisible(false);
		// The ambush button stays hidden until the network side calls `enableRobbery`.
		NGUITools.SetActive(robberyButton.gameObject, false);
		NetworkManagerAsync.instance.sendClanFightsRequest();
	}
	
	private void create(ScreenManager _sm)
	{
		UIPanel panel = _sm._panel;
		GSize gSize = _sm.gSize;
		// `width` is the distance between the two column titles, placed at -width/2 and +width/2;
		// for non-G480 the scaled 366 puts them about 183 either side of centre.
		int width, bottomY;
		if (gSize == GSize.G480) {
			width	= ScaleUtils.scaledPosition(198);
			bottomY	= -ScaleUtils.scaledPosition(72);
		} else {
			width	= ScaleUtils.scaledPosition(366);
			bottomY	= -ScaleUtils.scaledPosition(102);
		}
		
		UIPanel panel2 = ScreenUtils.addPanel(panel.gameObject, "panel", -1);
		panelScreen = panel2;
		
		UILabel c = ScreenUtils.addLabelLocalized(panel2.gameObject, "title", titleStyle, 
			"Clan", UIWidget.Pivot.Bottom);
		c.transform.localPosition = new Vector3(-width / 2, bottomY);
		c = ScreenUtils.addLabelLocalized(panel2.gameObject, "title", titleStyle, 
			"current_battles", UIWidget.Pivot.Bottom);
		c.transform.localPosition = new Vector3(width / 2, bottomY);
		
		// `true` builds the left (clan) column; `false` builds the right (fights) column and also
		// creates `emptyPanel` and the wait panel.
		clanScrollControl = createScrollArea(panel2.gameObject, gSize, true);
		curFightsScrollControl = createScrollArea(panel2.gameObject, gSize, false);
		
		// The clan column is filled once, from local `ClanManager` data, and is not refreshed by
		// `sendRefreshCommand`.
		fillClan();
		addButton(panel2.gameObject, gSize);
	}
	
	private void addButton(GameObject _parent, GSize gSize)
	{
		int width, scHeight, scGap;
		if (gSize == GSize.G480) {
			width	= ScaleUtils.scaledPosition(190);
			scHeight= ScaleUtils.scaledPosition(45);
			scGap	= ScaleUtils.scaledPosition(50);
		} else {
			width	= ScaleUtils.scaledPosition(280);
			scHeight= ScaleUtils.scaledPosition(64);
			scGap	= ScaleUtils.scaledPosition(80);
		}
		
		robberyButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", 
			width, scHeight, buttonBottomStyle, "to_ambush", UIWidget.Pivot.Center, Vector3.zero);
		// Anchored to the bottom of the parent and raised by `scGap`, so it sits below both
		// columns.
		ScreenUtils.setPosition(robberyButton.gameObject, UIWidget.Pivot.Bottom, new Vector3(0, scGap));
		
		// One click both opens the ambush dialog and sends the start request; cancelling the
		// dialog calls `ambushCanceled`, which sends the matching cancel.
		robberyButton.button.addClickEvent(delegate {
			ScreenMsgBox.showAmbushStartDialog(ambushCanceled);
			NetworkManagerAsync.instance.sendClanRobberyStart();
		});
	}
	
	private void ambushCanceled()
	{
		NetworkManagerAsync.instance.sendClanRobberyCancel();
	}
	
	private void fillClan()
	{
		GameObject parent = clanScrollControl.grid.gameObject;
		List<PacketClanUser> members = ClanManager.Instance.Members;
		ImageButtonControl imageButton;
		foreach (PacketClanUser m in members) {
			// Offline members are skipped, so the list reflects who was online when the screen was
			// built.
			if (!UserState.Instance.isOnline(m.id)) {
				continue;
			}
			imageButton	= ScreenUtils.addImageSlicedButton(parent, "item", "a1_line", "a1_line-selected", 
				(int) clanScrollControl.grid.cellWidth, (int) clanScrollControl.grid.cellHeight,
				style, m.name, false, UIWidget.Pivot.Center, Vector3.zero, true);
			// A per-iteration copy so each click handler captures its own member rather than a
			// shared loop variable.
			PacketClanUser localMember = m;
			imageButton.button.addClickEvent(delegate {
				ScreenUserCharacter.show(localMember.id);
			});
			clanScrollControl.addDragScrollView(imageButton.gameObject);
		}
		clanScrollControl.reposition();
	}
	
	private void fillCurFights()
	{
		GameObject parent = curFightsScrollControl.grid.gameObject;
		ImageButtonControl imageButton;
		foreach (PacketFightListItem f in currentFights) {
			imageButton	= ScreenUtils.addImageSlicedButton(parent, "item", "a1_line", "a1_line-selected", 
				(int) curFightsScrollControl.grid.cellWidth, (int) curFightsScrollControl.grid.cellHeight,
				style, FormatUtils.formatName(f), 
				false, UIWidget.Pivot.Center, Vector3.zero, true);
			// Per-iteration copy for the click closure, as in `fillClan`.
			PacketFightListItem localFight = f;
			imageButton.button.addClickEvent(delegate {
				ScreenActiveFight.show(localFight.fightId, true);
			});
			curFightsScrollControl.addDragScrollView(imageButton.gameObject);
		}
		curFightsScrollControl.reposition();
	}
	
	private ScrollView createScrollArea(GameObject _parent, GSize gSize, bool leftPanel)
	{
		int width, gridCellHeight;
		Vector4 an;
		// `offset` gives the left column the 0–0.5 range and the right column 0.5–1 on one anchor
		// axis. `an` mirrors the inner margins (15/-2 versus 2/-15) so the two columns split the
		// area.
		Vector4 offset = leftPanel ?
			new Vector4(1.0f, 0.0f, 0.0f, 0.5f) :
				new Vector4(1.0f, 0.5f, 0.0f, 1.0f);
		
		// `width` is 40 in both branches and is used only as the grid cell height (`gridCellHeight
		// = width`).
		if (gSize == GSize.G480) {
			width			= ScaleUtils.scaledPosition(40);
			an				= leftPanel ?
				ScaleUtils.scaledVector(new Vector4(-71, 15, 75, -2)) :
					ScaleUtils.scaledVector(new Vector4(-71, 2, 75, -15));
		} else {
			width			= ScaleUtils.scaledPosition(40);
			an				= leftPanel ?
				ScaleUtils.scaledVector(new Vector4(-101, 30, 115, -5)) :
					ScaleUtils.scaledVector(new Vector4(-101, 5, 115, -30));
		}
		
		UISprite uic = ScreenUtils.addSlicedSprite(_parent, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		UISprite uis = uic;
		AnchorsUtils.unified(uis, _parent.transform, an, offset);
		NGUITools.AddWidgetCollider(uic.gameObject);
		
		// Cell width equals the background sprite width, so each row spans its whole column.
		ScrollView scrollControl = ScreenUtils.addScrollView(_parent, uic.transform, 
			new Vector4(-ScreenUtils.topLeft.y, 0), 
			1, (int) uis.width, gridCellHeight = width, 1,
			UIGrid.Arrangement.Horizontal,
			UIScrollView.Movement.Vertical,
			"a1_scroll", "a1_scroll-handler", 
			UIProgressBar.FillDirection.TopToBottom,
			leftPanel ? UIAnchor.Side.Left : UIAnchor.Side.Right);

		// Only the fights column gets the empty-notice and wait overlays.
		if (!leftPanel) {
			emptyPanel = new EmptyPanel(uic.gameObject, 
				Localization.Get("empty_current_fights"),
				style, 
				uic.gameObject);
			WaitPanel.create(uic.gameObject, style, uic.gameObject);
		}
		
		return scrollControl;
	}
	
	/// <summary>
	/// Called with the server's fight list: it replaces the rows, hides the wait indicator, and
	/// shows the empty notice only when the list has zero items.
	/// </summary>
	public void setCurrentFights(List<PacketFightListItem> fights)
	{
		currentFights = fights;
		curFightsScrollControl.clearAll();
		fillCurFights();
		WaitPanel.setVisi(false);
		emptyPanel.setVisible(fights.Count == 0);
	}
	
	/// <summary>
	/// Re-shows the ambush button that `sendRefreshCommand` hid.
	/// </summary>
	public void enableRobbery()
	{
		NGUITools.SetActive(robberyButton.gameObject, true);
	}
	
	/// <summary>
	/// Shows the server-reported cancel reason; this differs from `ambushCanceled`, which sends a
	/// cancel the user asked for.
	/// </summary>
	public void ambushServerCancel(PacketClanRobberyCancel.State cancelState)
	{
		ScreenMsgBox.showAmbushCanceledDialog(cancelState);
	}
	
}
