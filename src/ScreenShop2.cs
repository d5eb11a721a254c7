/*
 * Builds a shop screen with Buy and Sell tabs above a three-column grid of nine equipment-category
 * buttons. show prepares the text styles, then create makes the panel, reads the compass pointer
 * ids for this location, and builds the tabs and the grid. Selecting a tab sets tabState and calls
 * createGrid, which throws away the old grid and rebuilds every slot for the new mode. When
 * buying, a slot lists the location shop's stock; otherwise it lists the character's sellable
 * things. Clicking a slot hands its list to ScreenCharacter2Thing.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenShop2 : ScreenParent
{
	private GameObject gridObject;
	private UIPanel shopPanel;

	public enum TabMode { BUY = 1, SELL = 2, BONUS = 3 };
	private TabMode tabState = TabMode.BUY;
	
	/// <summary>
	/// These sizes are scaled once, when the singleton is constructed. Of gridPosition, only x is
	/// read later.
	/// </summary>
	private int gridCellHeight = ScaleUtils.scaledPosition(115);
	private int gridCellWidth = ScaleUtils.scaledW(247);
	private Vector3 gridPosition = ScaleUtils.scaledVector(new Vector3(0, -ScreenUtils.screenHeight/2 - 46, 0));
	
	/// <summary>
	/// Filled in create and read by createGrid, so it must be set before the first grid is built.
	/// It is also passed on to the item screen.
	/// </summary>
	List<int> compassTypeIds;
	
	private Style textStyle;
	private Style tabStyle;

	/// <summary>
	/// Created eagerly, so every show call reuses the same object and its fields, tabState
	/// included.
	/// </summary>
	private static readonly ScreenShop2 _instance = new ScreenShop2();
	public static ScreenShop2 Instance
	{
		get
		{
			return _instance;
		}
	}
	public ScreenShop2 () {}
	
	public override void show (ScreenManager _sm)
	{
		screenName = Localization.Get("Shop");
		
		// The styles must exist before create runs, because both the tabs and the slot labels read
		// them.
		textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		tabStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		
		base.show(_sm);
		create(_sm);
	}
	
	private void create(ScreenManager _sm)
	{
		UIPanel mainPanel = _sm._panel;
		
		UIPanel panel1 = ScreenUtils.addPanel(mainPanel.gameObject, "shopPanel", 1);
		panelScreen = panel1;
		
		shopPanel = panel1;
		
		compassTypeIds = Compass.Instance.getPointerIdsByType(ScreenParent.locationId, PacketCompassPointer.Type.SHOP);
		
		createTabs(panel1.gameObject);
		createGrid();
	}
	
	private void createGrid()
	{
		// first destroy the previous grid
		if (gridObject != null) {
			Object.Destroy(gridObject);
		}
		
		// create one big grid object and will contain the slots (dynamically grows)
		gridObject = NGUITools.AddChild(shopPanel.gameObject);
		gridObject.name = "grid";
		UIGrid grid = gridObject.AddComponent<UIGrid>();
		
		// This is the same formula createTabs uses. If scaling returned its input and
		// Screen.height were 750, then (750-480)/2.7 = 100, so y = -190. The grid then sits at
		// -190 - 172.5 - 23 = -385.5, which the int cast truncates to -385.
		int y = -ScaleUtils.scaledPosition(90) - (int)((Screen.height - ScaleUtils.scaledPosition(480))/2.7f);
		
		Shop.Tab? tabPointer = null;
		// Only the first pointer id is used, and only in BUY mode. In other modes no slot gets an
		// arrow.
		if (compassTypeIds.Count > 0 && tabState == TabMode.BUY) {
			PacketThingType type = ThingTypeManager.Instance.getType(compassTypeIds[0]);
			tabPointer = Shop.usesTypeToTab(type.usesType);
		}
		grid.transform.localPosition = new Vector3(gridPosition.x, (int)(y - gridCellHeight*1.5f - ScaleUtils.scaledPosition(46)/2), 0);
		grid.maxPerLine = 3;
		grid.cellHeight = gridCellHeight;
		grid.cellWidth = gridCellWidth;
		grid.pivot = UIWidget.Pivot.Center;
		
		addSlot(gridObject, "a1_shop2-weapons", Shop.Tab.WEAPONS, "Weapon", PacketThingType.UsesType.WEAPON, tabPointer);
		addSlot(gridObject, "a1_shop2-shields", Shop.Tab.SHIELD, "Shield", PacketThingType.UsesType.SHIELD, tabPointer);
		addSlot(gridObject, "a1_shop2-pots", Shop.Tab.POTS, "Pots", PacketThingType.UsesType.BELT, tabPointer);
		addSlot(gridObject, "a1_shop2-helmets", Shop.Tab.HELMET, "Helmets", PacketThingType.UsesType.HELMET, tabPointer);
		addSlot(gridObject, "a1_shop2-armors", Shop.Tab.ARMOURS, "Armour", PacketThingType.UsesType.ARMOUR, tabPointer);
		addSlot(gridObject, "a1_shop2-arms", Shop.Tab.GLOVES, "Hands", PacketThingType.UsesType.GLOVES, tabPointer);
		addSlot(gridObject, "a1_shop2-rings", Shop.Tab.AMULETS, "Amulets_and_Rings", PacketThingType.UsesType.RING, tabPointer);
		addSlot(gridObject, "a1_shop2-boots", Shop.Tab.BOOTS, "Legs", PacketThingType.UsesType.BOOTS, tabPointer);
		addSlot(gridObject, "a1_shop2-amulets", Shop.Tab.MISC, "Misc", PacketThingType.UsesType.MISC, tabPointer);
	}
 
	private void addSlot(GameObject parent, string sprite, Shop.Tab tab, string name, PacketThingType.UsesType sellUsesType, Shop.Tab? tabPointer)
	{
		List<SCTAdaptor> listCur;
		// A slot is pointed only when tabPointer holds a value equal to this slot's tab.
		bool pointed = tabPointer == tab && tabPointer != null;
		
		if (tabState == TabMode.BUY) {
			Shop shop = ShopManager.Instance.getShop(locationId);
			listCur = SCTAdaptor.getList(shop.get(tab));
		}
		else
		{
			// In any mode other than BUY, the slot's list comes from the character's things of the
			// given uses type.
			listCur = SCTAdaptor.getList(SCTAdaptor.filterForSell(CharacterState.Instance.getThingAllByUsesType(sellUsesType)));
		}
		
		bool hasItems = listCur.Count > 0;
		
		// The background suffix is 1 for a non-empty slot in SELL mode, 2 for a non-empty slot in
		// any other mode, and 4 for an empty slot.
		ImageButtonControl button = ScreenUtils.addImageSlicedButton(parent, "item", "a1_ch_slot-button"+(hasItems?(tabState == TabMode.SELL?1:2):4), "a1_ch_slot-button3", ScaleUtils.scaledW(245), ScaleUtils.scaledPosition(115));
		UISprite bS = ScreenUtils.BAddSprite(button, sprite, UIWidget.Pivot.Center, ScaleUtils.scaledVector(new Vector3(-58, 0, 0)));
		if (pointed)
			CompassArrow.SHOP_ITEM.point(bS.gameObject, bS.gameObject);
		UILabel bL = ScreenUtils.BAddLabel(button, textStyle, Localization.Get(name), UIWidget.Pivot.Bottom, ScaleUtils.scaledVector(new Vector3(58, -45, 0)), UILabel.Overflow.ResizeHeight); bL.SetDimensions(ScaleUtils.scaledPosition(100), ScaleUtils.scaledPosition(0));

		// The count badge appears only in SELL mode, in the slot's upper right area.
		if (hasItems && tabState == TabMode.SELL) {
			bS = ScreenUtils.addSprite(button.gameObject, "nslot", "a1_ch_slot-nslot", UIWidget.Pivot.Center); bS.transform.localPosition = ScaleUtils.scaledVector(new Vector3(90, 30+2, 0));
			bL = ScreenUtils.addLabel(button.gameObject, "nlabel", tabStyle, listCur.Count.ToString(), UIWidget.Pivot.Center); bL.transform.localPosition = ScaleUtils.scaledVector(new Vector3(90, 30+2, 0));
		}
		
		// add callback
		button.button.addClickEvent( () => {
			// Each lambda captures this slot's own listCur. tabState, however, is read at click
			// time; this is consistent because a tab change rebuilds every button.
			List<SCTAdaptor> listCur2 = listCur;
			
			// Any mode other than BUY, BONUS included, opens the item screen in SELL mode.
			ScreenCharacter2Thing.Instance.setData(listCur2, null, 0, (tabState == TabMode.BUY? ScreenCharacter2Thing.Mode.BUY: ScreenCharacter2Thing.Mode.SELL), false, compassTypeIds);
			ScreenCharacter2Thing.Instance.show(ScreenManager.Instance);
		});
	}
	
	private TabControl createTabs(GameObject _parent)
	{
		// The tabs are 1.5 cells wide. Sell sits offsetFromSide from the right edge, and Buy sits
		// directly to its left.
		int bigTabWidth = (int)(gridCellWidth * 1.5f);
		int tabHeight = ScaleUtils.scaledPosition(46);
		int offsetFromSide = ScaleUtils.scaledPosition(30);
		int y = -ScaleUtils.scaledPosition(90) - (int)((Screen.height - ScaleUtils.scaledPosition(480))/2.7f);

		TabControl tab;
		TabControl tabControl;
		
		tab = ScreenUtils.addTab(_parent, "tab-info", 2, "sell", true, tabStyle, "a1_inset-1", "a1_inset-1-selected", bigTabWidth, tabHeight, tabState == TabMode.SELL);
		tabControl = tab;
		TabControl tabControlCopy2 = tabControl;
		EventDelegate.Add(tabControlCopy2.toggle.onChange, () =>
		{
			// onChange can run while UIToggle.current is another toggle, and it also runs on
			// deselection. Both checks make the switch happen only when this tab becomes selected.
			if (UIToggle.current == tabControlCopy2.toggle && tabControlCopy2.toggle.value)
			   tabSwitchToSell();
		});
		ScreenUtils.addSound(tab.gameObject, "tab_select");
		tab.gameObject.transform.localPosition = new Vector3(ScreenUtils.screenWidth/2-bigTabWidth/2-offsetFromSide, y);
		
		tab = ScreenUtils.addTab(_parent, "tab-belt", 2, "Buy", true, tabStyle, "a1_inset-1", "a1_inset-1-selected", bigTabWidth, tabHeight, tabState == TabMode.BUY);
		tabControl = tab;
		TabControl tabControlCopy = tabControl;
		EventDelegate.Add(tabControlCopy.toggle.onChange, () =>
				          {
			if (UIToggle.current == tabControlCopy.toggle && tabControlCopy.toggle.value)
				tabSwitchToBuy();
		});
		ScreenUtils.addSound(tab.gameObject, "tab_select");
		tab.gameObject.transform.localPosition = new Vector3(ScreenUtils.screenWidth/2-bigTabWidth-bigTabWidth/2-offsetFromSide, y);
		
		// Returns the Buy tab's control; create discards the value.
		return tabControlCopy;
	}
	
	private void tabSwitchToBuy()
	{
		tabState = TabMode.BUY;
		createGrid();
	}
	
	private void tabSwitchToSell()
	{
		tabState = TabMode.SELL;
		createGrid();
	}
	
	private void tabSwitchToBonuses()
	{
		tabState = TabMode.BONUS;
		createGrid();
	}
}
