/*
 * Builds and runs the shop screen: a row of category buttons along the bottom, a paged vertical
 * list of item slots with All/Available/MyLevel filter tabs above it, and a fight-effects panel
 * whose diff labels follow the selected item. show picks font styles for the screen size, fetches
 * the Shop for the current location and calls create, which builds the panels in a fixed order.
 * The filter tabs trigger the first list fill, so the item scroll view and slot layout must
 * already exist when they are built. Changing category or filter goes through refillTabs to
 * createFilterSlot, which picks the source list and stores a closure in action that appends the
 * next page; each drag end calls action again through nextPageRequest while more items remain.
 * Because the screen is one static instance, the chosen category, filter tab, scroll position and
 * loaded count survive between visits.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using JsonFx.Json;

public class ScreenShop : ScreenParent {
    /// <summary>
    /// Signature of the stored page loader kept in action; it takes nothing and returns nothing, so
    /// the closure itself carries the list and gSize it was built with.
    /// </summary>
    private delegate void OnAction();

    /// <summary>
    /// Describes one category button: its caption, its icon sprite and the Shop tab whose list it
    /// shows. Instances are compared by reference throughout the screen, so only the static
    /// instances below can be matched.
    /// </summary>
    public class OutfitType {
        public string name;
        public string imageName;
        /// <summary>
        /// Passed to Shop.get when the category lists shop thing types, and matched by searchOutfit
        /// when a compass pointer chooses the starting category.
        /// </summary>
        public Shop.Tab tab;

        public OutfitType () {
        }
    }

    /// <summary>
    /// The only instance, created once; every show reuses it, so field values left from the
    /// previous visit are still set when show runs again.
    /// </summary>
    static readonly ScreenShop _instance = new ScreenShop();

    static readonly OutfitType SELL_OUTFIT = new OutfitType () {
        name = "Sell",
        imageName = "a1_shop-sale",
        tab = Shop.Tab.SELL
    };
    /// <summary>
    /// Sets no tab, so its tab holds the default value of Shop.Tab; shop.get and searchOutfit see
    /// that value for this category.
    /// </summary>
    static readonly OutfitType WEAPONS_OUTFIT = new OutfitType () {
        name = "Weapon",
        imageName = "a1_shop-shield"
    };
    static readonly OutfitType ARMOURS_OUTFIT = new OutfitType () {
        name = "Armour",
        imageName = "a1_shop-armour",
        tab = Shop.Tab.ARMOURS
    };
    static readonly OutfitType POTS_OUTFIT = new OutfitType () {
        name = "Pots",
        imageName = "a1_shop-magic",
        tab = Shop.Tab.POTS
    };
    static readonly OutfitType AMULETS_OUTFIT = new OutfitType () {
        name = "Amulets",
        imageName = "a1_shop-amulet",
        tab = Shop.Tab.AMULETS
    };
    static readonly OutfitType MISC_OUTFIT = new OutfitType () {
        name = "Misc",
        imageName = "a1_shop-miscellaneous",
        tab = Shop.Tab.MISC
    };
    /// <summary>
    /// Not listed in outfitTypes, so it gets no button and searchOutfit never returns it; when it
    /// is the current category, createFilterSlot leaves the list empty.
    /// </summary>
    static readonly OutfitType CHARACTERS_OUTFIT = new OutfitType () {
        name = "Personages",
        imageName = "shop-pers",
        tab = Shop.Tab.CHARACTERS
    };
    static readonly OutfitType REPAIR_OUTFIT = new OutfitType () {
        name = "Repair",
        imageName = "a1_shop-repair",
        tab = Shop.Tab.REPAIR
    };

    /// <summary>
    /// Buttons are created in this order, and searchOutfit returns the first entry whose tab
    /// matches, so the order also breaks ties.
    /// </summary>
    static readonly OutfitType[] outfitTypes = new OutfitType[] {SELL_OUTFIT, WEAPONS_OUTFIT, ARMOURS_OUTFIT, POTS_OUTFIT, AMULETS_OUTFIT, MISC_OUTFIT, REPAIR_OUTFIT};

    Shop shop;
    /// <summary>
    /// Current category; compared by reference with the static outfits to choose the slot source
    /// and the buttons each slot shows.
    /// </summary>
    OutfitType filterButton = WEAPONS_OUTFIT;
    /// <summary>
    /// When false, refillTabs skips one rebuild and sets the flag back to true.
    /// </summary>
    bool refill = true;

    /// <summary>
    /// Active filter tab: 0 shows every shop type, 1 shows types up to the player's level, 2 shows
    /// only the player's exact level. It also picks which tab starts selected when the tabs are
    /// rebuilt.
    /// </summary>
    int filterTabActive = 0;

    ScrollView outfitView;
    GameObject selectedSlotGo;
    ScrollView filterSrollControl;

    GSize filterGSize;
    SlotCoords slotCoords;

    public Style fightEffectStyle, shopFilterStyle, outfitStyle, slotStyle, moneyStyle, nameStyle, infoStyle, sellStyle;

    FightEffectsPanel fightEffectsPanel;
    ScreenShopScene sceneObject;

    public static ScreenShop Instance {
        get {
            return _instance;
        }
    } 

    /// <summary>
    /// Reference comparison, so this is true only while the static Sell outfit is the current
    /// category.
    /// </summary>
    public bool isSellTab() {
        return filterButton == SELL_OUTFIT;
    }

    public bool isRepairTab() {
        return filterButton == REPAIR_OUTFIT;
    }

    /// <summary>
    /// Sets the localized title and unlocks the screen before base.show, then fills every style
    /// field, because create and the slot builders read these styles while building widgets.
    /// </summary>
    public override void show(ScreenManager _sm) {
        screenName = Localization.Get("Shop");
        screenUnlock();
        base.show(_sm);

        // The G480 layout uses smaller fonts (12–16) than the other sizes (16–24); colours and
        // outline effects are the same in both branches.
        if (_sm.gSize == GSize.G480) {
            fightEffectStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            shopFilterStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 12, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            outfitStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 12, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            slotStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 12, "000000");
            moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            nameStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            infoStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 12, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            sellStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        } else {
            fightEffectStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            shopFilterStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            outfitStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            slotStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "000000");
            moneyStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            nameStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            infoStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            sellStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        // shop must be set before create, since slots read buy and sell prices from it and the buy
        // and sell actions pass it on.
        shop = ShopManager.Instance.getShop(locationId);
        create(_sm);
    }

    /// <summary>
    /// Shortcut that shows the single instance through the global ScreenManager.
    /// </summary>
    public static void show() {
        ScreenShop.Instance.show(ScreenManager.Instance);
    }

    /// <summary>
    /// Adds the screen's own panel at depth 1 and chooses the starting category, then builds the
    /// fight-effects panel, the category buttons and the item list in that order.
    /// </summary>
    void create(ScreenManager _sm) {
        UIPanel shopPanel = _sm._panel;
        UIPanel spanel = ScreenUtils.addPanel(shopPanel.gameObject, "shopPanel", -1);
        spanel.depth = 1;
        panelScreen = spanel;

        // If the compass points at shop items in this location, the first pointed type decides the
        // starting category. For example, a pointed type whose usesType maps to Shop.Tab.POTS
        // opens the Pots category.
        List<int> compassTypeIds = Compass.Instance.getPointerIdsByType(locationId, PacketCompassPointer.Type.SHOP);
        if (compassTypeIds.Count > 0) {
            PacketThingType pThingType = ThingTypeManager.Instance.getType(compassTypeIds[0]);
            Shop.Tab tab = Shop.usesTypeToTab(pThingType.usesType);
            filterButton = searchOutfit(tab);
        }

        // searchOutfit returns null when no outfit has the mapped tab; Weapons is then used so
        // that filterButton is never null when slots are built.
        if (filterButton == null) {
            filterButton = WEAPONS_OUTFIT;
        }

        createFightEffects(_sm, spanel);

        // The category buttons read filterButton to mark the selected one, so they are built after
        // it is resolved above; the item list comes last because it starts the first fill.
        createOutfitDragPanel(_sm, spanel);
        createFilterDragPanel(_sm, spanel);

		// The 3D scene object is created only when the field is still null, so repeated shows
		// reuse the existing one.
		if (sceneObject == null) {
            sceneObject = ScreenShopScene.create();
        }
    }

    /// <summary>
    /// Chooses pixel offsets for the fight-effects panel by screen size and hands them to
    /// FightEffectsPanel, which builds its labels under the given panel.
    /// </summary>
    void createFightEffects(ScreenManager _sm, UIPanel uipanel) {
        int yOffset;
        int px;
        int py;
        int visibleDif;
        int spaceBetween;
        int charAdjustHeight;
        int charAdjustWidth;
        float spaceToModel;

        GSize gSize = _sm.gSize;
        if (gSize == GSize.G480) {
            yOffset = -ScaleUtils.scaledPosition(18);
            px = ScaleUtils.scaledPosition(4);
            py = ScaleUtils.scaledPosition(62);
            visibleDif = ScaleUtils.scaledPosition(140);
            // The spacing is seven times the row step; yOffset is negative, so negating it gives a
            // positive distance (seven scaled 18-unit steps on G480, seven scaled 26-unit steps
            // otherwise).
            spaceBetween = -yOffset * 7;
            charAdjustHeight = ScaleUtils.scaledPosition(138);
            charAdjustWidth = ScaleUtils.scaledPosition(19);
            spaceToModel = 6.4f;
        } else {
            yOffset = -ScaleUtils.scaledPosition(26);
            px = ScaleUtils.scaledPosition(7);
            py = ScaleUtils.scaledPosition(73);
            visibleDif = ScaleUtils.scaledPosition(187);
            spaceBetween = -yOffset * 7;
            charAdjustHeight = ScaleUtils.scaledPosition(185);
            charAdjustWidth = ScaleUtils.scaledPosition(26);
            spaceToModel = 6f;
        }

        fightEffectsPanel = new FightEffectsPanel(uipanel.gameObject, fightEffectStyle, px, py, visibleDif, spaceBetween, UIWidget.Pivot.BottomLeft, spaceToModel, yOffset, charAdjustHeight, charAdjustWidth, false, true);
    }

    /// <summary>
    /// Adds a pressable "a1_premium" sprite button under the panel, with a press-scale effect and a
    /// box collider sized for the touch area.
    /// </summary>
    void createPremiumButton(ScreenManager _sm, UIPanel uipanel) {
        int xOffset;
        int boxLeftX;
        int boxWidth;
        int boxHeight;
        GSize gSize = _sm.gSize;
        if (gSize == GSize.G480) {
            xOffset = ScaleUtils.scaledPosition(36);
            boxLeftX = ScaleUtils.scaledPosition(70);
            boxWidth = ScaleUtils.scaledPosition(70);
            boxHeight = ScaleUtils.scaledPosition(85);
        } else {
            xOffset = ScaleUtils.scaledPosition(57);
            boxLeftX = ScaleUtils.scaledPosition(99);
            boxWidth = ScaleUtils.scaledPosition(109);
            boxHeight = ScaleUtils.scaledPosition(130);
        }

        GameObject pnp = NGUITools.AddChild(uipanel.gameObject);
        pnp.name = "a1_premium";
        // The Left pivot is placed with xOffset as x and boxLeftX as y, at z -1.
        ScreenUtils.setPosition(pnp, UIWidget.Pivot.Left, new Vector3(
            xOffset,
            boxLeftX,
            -1f
        ));
        ScreenUtils.addSprite(pnp, "button", "a1_premium", UIWidget.Pivot.Center);

        // The button shrinks to 90% while pressed and keeps its normal size on hover; the collider
        // added next is recentred and resized so touches cover boxWidth by boxHeight.
        UIButtonScale shadow = pnp.AddComponent<UIButtonScale>();
        shadow.pressed = new Vector3(0.9f, 0.9f, 0.9f);
        shadow.hover = Vector3.one;
        shadow.tweenTarget = pnp.transform;
        NGUITools.AddWidgetCollider(pnp);
        var cl = pnp.gameObject.GetComponent<BoxCollider>();
        cl.center = new Vector3(
            0f,
            0f,
            0f
        );
        cl.size = new Vector3(
            boxWidth,
            boxHeight,
            0f
        );
    }

    /// <summary>
    /// Builds the three filter tabs side by side at the top right of the list, wires each to
    /// switchTabFilter, and ends by filling the list with the current filter.
    /// </summary>
    void createShopFilter(GameObject parent, GSize gSize) {
        int ySpace;
        Vector3 xy;
        if (gSize == GSize.G480) {
            ySpace = ScaleUtils.scaledPosition(27);
            xy = ScaleUtils.scaledVector(new Vector3(-15f, -55f));
        } else {
            ySpace = ScaleUtils.scaledPosition(40);
            xy = ScaleUtils.scaledVector(new Vector3(-30f, -77f));
        }

        // Each tab is a third of the list's clip width. For example, a clip width of 300 gives
        // xSpace 100, so the three tabs together span the width of the list.
        int xSpace = (int) (filterSrollControl.panel.finalClipRegion.z / 3);

        GameObject obj = NGUITools.AddChild(parent);
        obj.name = "tabs";
        ScreenUtils.setPosition(obj, UIWidget.Pivot.TopRight);

        TabControl tab = ScreenUtils.addTab(obj, "filter-all", 1, "All", true, shopFilterStyle, "a1_inset-1", "a1_inset-1-selected", xSpace, ySpace, filterTabActive == 0);
        ScreenUtils.addSound(tab.gameObject, "tab_select");
        // Tabs are placed leftwards from xy: All is shifted 2.5 xSpace, Available 1.5 and MyLevel
        // 0.5, so with xSpace 100 their centres sit 250, 150 and 50 left of xy, and half a sprite
        // height down.
        tab.gameObject.transform.localPosition = xy - new Vector3(2 * xSpace + xSpace / 2, tab.sprite.height / 2);
        TabControl current = tab;
        EventDelegate.Add(current.toggle.onChange, delegate() {
            // The onChange handlers of a toggle group also fire for the tab being switched off, so
            // only the toggle that is current and now on starts the filter change.
            if (UIToggle.current == current.toggle && current.toggle.value) {
                switchTabFilter(0, true);
            }
        });

        tab = ScreenUtils.addTab(obj, "filter-available", 1, "Available", true, shopFilterStyle, "a1_inset-1", "a1_inset-1-selected", xSpace, ySpace, filterTabActive == 1);
        ScreenUtils.addSound(tab.gameObject, "tab_select");
        tab.gameObject.transform.localPosition = xy - new Vector3(xSpace + xSpace / 2, tab.sprite.height / 2);
        TabControl current1 = tab;
        EventDelegate.Add(current1.toggle.onChange, delegate() {
            if (UIToggle.current == current1.toggle && current1.toggle.value) {
                switchTabFilter(1, true);
            }
        });

        tab = ScreenUtils.addTab(obj, "filter-level", 1, "MyLevel", true, shopFilterStyle, "a1_inset-1", "a1_inset-1-selected", xSpace, ySpace, filterTabActive == 2);
        ScreenUtils.addSound(tab.gameObject, "tab_select");
        tab.gameObject.transform.localPosition = xy - new Vector3(xSpace / 2, tab.sprite.height / 2);
        TabControl current2 = tab;
        EventDelegate.Add(current2.toggle.onChange, delegate() {
            if (UIToggle.current == current2.toggle && current2.toggle.value) {
                switchTabFilter(2, true);
            }
        });

        // The first fill passes reset false, so count keeps the value createFilterDragPanel set
        // from the saved scroll position instead of being set back to two pages.
        switchTabFilter(filterTabActive, false);
    }

    int count;

    /// <summary>
    /// Applies a filter tab and rebuilds the list. A user-driven change resets the first load to
    /// two pages, and any previewed model and diff labels are cleared because the selected slot is
    /// destroyed by the rebuild.
    /// </summary>
    void switchTabFilter(int val, bool reset) {
        if (reset) {
            // With ITEMS_PER_PAGE at 4, the first load after a tab change brings 8 items.
            count = 2 * ITEMS_PER_PAGE;
        }
        filterTabActive = val;

        // Only touches the preview when a 3D object exists; on the first fill during create it may
        // not exist yet.
        if (object3d != null) {
            fightEffectsPanel.hideDiffLabels();
            showModelArmour(null);
        }

        refillTabs();
    }

    /// <summary>
    /// Builds the footer: two corner sprites at the bottom screen corners and a horizontally
    /// scrolling row of category buttons clipped between them.
    /// </summary>
    public void createOutfitDragPanel (ScreenManager _sm, UIPanel uipanel) {
        GSize gSize = _sm.gSize;

        int ySpace;
        if (gSize == GSize.G480) {
            ySpace = ScaleUtils.scaledPosition(15);
        } else {
            ySpace = ScaleUtils.scaledPosition(19);
        }
        // Half the screen width, negated, so the left corner sits at the left screen edge and
        // -xSpace puts the right corner at the right edge; both are raised ySpace above the
        // bottom.
        int xSpace = -ScreenUtils.screenWidth / 2;

        GameObject obj = NGUITools.AddChild(uipanel.gameObject);
        obj.name = "Footer";

        UISprite mark = ScreenUtils.addSprite(obj, "corner", "a1_corner-left", UIWidget.Pivot.BottomLeft, 2);
        mark.transform.localPosition = new Vector3(xSpace, -ScreenUtils.screenHeight + ySpace);

        mark = ScreenUtils.addSprite(obj, "corner", "a1_corner-right", UIWidget.Pivot.BottomRight, 2);
        mark.transform.localPosition = new Vector3(-xSpace, -ScreenUtils.screenHeight + ySpace);

        int itemWidth;
        int itemHeight;
        if (gSize == GSize.G480) {
            itemWidth = ScaleUtils.scaledPosition(80);
            itemHeight = ScaleUtils.scaledPosition(44);
        } else {
            itemWidth = ScaleUtils.scaledPosition(134);
            itemHeight = ScaleUtils.scaledPosition(48);
        }
        // The clip insets come from the corner sprite sizes measured just above, so the button row
        // stays between the two corners.
        Vector4 clip = new Vector4(ySpace + mark.height, mark.width, 0, -mark.width);
        
        outfitView = ScreenUtils.addScrollView(
            obj,
            uipanel.transform,
            clip,
            new Vector4(0, 0, 0, 1),
            1,
            itemWidth,
            itemHeight,
            0,
            UIGrid.Arrangement.Horizontal,
            UIScrollView.Movement.Horizontal,
            null,
            null,
            UIProgressBar.FillDirection.TopToBottom,
            UIAnchor.Side.Left);

        createOutfitButtons();

    }

    /// <summary>
    /// Adds one toggle button per outfit type to the footer grid, in toggle group 2, with the
    /// current category pre-selected.
    /// </summary>
    void createOutfitButtons() {
        GameObject obj = outfitView.grid.gameObject; 

        for (int i = 0; i < outfitTypes.Length; i++) {
            OutfitType outfitType = outfitTypes[i];
            TabControl tab = ScreenUtils.addTab(obj, "button-" + outfitType.name, 2, outfitType.name, true, outfitStyle, "a1_button-1",
                "a1_button-1-selected", (int)outfitView.grid.cellWidth, (int)outfitView.grid.cellHeight, outfitType == filterButton);
            ScreenUtils.addSound(tab.gameObject, "button_click");

            OutfitType localOutfitType = outfitType;

            // The category is copied into a local, and the closure below calls showTab with that
            // copy.
            Action function = delegate() {
                showTab(localOutfitType);
            };
            TabControl current = tab;
            EventDelegate.Add(current.toggle.onChange, delegate() {
                // As with the filter tabs, the group's onChange also fires for the button being
                // deselected, so only the current toggle turning on switches the category.
                if (UIToggle.current == current.toggle) {
                    bool value = current.toggle.value;
                    if (value) {
                        function();
                    }
                }
            });

            ScreenUtils.addSprite(tab.gameObject, "button", outfitType.imageName, UIWidget.Pivot.Center, 2);
            // The caption is moved below the icon: its top edge is placed at half the button
            // sprite's height under the centre.
            tab.label.pivot = UIWidget.Pivot.Top;
            tab.label.transform.localPosition = new Vector3(0, -tab.sprite.height / 2, 0);

            // Dragging on a button scrolls the footer row instead of being consumed by the button.
            outfitView.addDragScrollView(tab.gameObject);
        }

        // Lays out the grid once after all buttons have been added.
        outfitView.reposition();
    }

    /// <summary>
    /// Rebuilds the item list by clearing every slot and running createFilterSlot for the current
    /// category and filter.
    /// </summary>
    void refillTabs() {
        if (refill) {
            filterSrollControl.clearAll();
            createFilterSlot(filterGSize);
        } else {
            refill = true;
        }
    }

    /// <summary>
    /// Last known position of the list's scroll bar, updated on every change; it outlives the
    /// screen, so the next visit can restore it. null means none has been recorded.
    /// </summary>
    float? scrollBarValue;

    /// <summary>
    /// Builds the item list: an anchored background with its own collider and a vertical scroll
    /// view with a scroll bar. It also wires paging on drag end and restoring the scroll position,
    /// sets up the slot layout, then builds the filter tabs that start the first fill.
    /// </summary>
    public void createFilterDragPanel (ScreenManager _sm, UIPanel uipanel) {
        GSize gSize = _sm.gSize;

        int rel;
        Vector4 position;
        if (gSize == GSize.G480) {
            rel = ScaleUtils.scaledPosition(60);
            position = ScaleUtils.scaledVector(new Vector4(-81, -308, 62, -15));
        } else {
            rel = ScaleUtils.scaledPosition(91);
            position = ScaleUtils.scaledVector(new Vector4(-117, -468, 68, -30));
        }

        GameObject obj = uipanel.gameObject;
        UISprite filterBg = ScreenUtils.addSlicedSprite(obj, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        UISprite uisprite = filterBg;
        AnchorsUtils.unified(uisprite, obj.transform, position, new Vector4(1, 1, 0, 1));
        NGUITools.AddWidgetCollider(filterBg.gameObject);

        filterSrollControl = ScreenUtils.addScrollView(
            obj,
            filterBg.transform,
            new Vector4(-ScreenUtils.topLeft.y, 0),
            2,
            uisprite.width,
            rel,
            1,
            UIGrid.Arrangement.Horizontal,
            UIScrollView.Movement.Vertical,
            "a1_scroll",
            "a1_scroll-handler",
            UIProgressBar.FillDirection.TopToBottom,
            UIAnchor.Side.Right);

        // The adapter reports the indexes of the first and last visible items; they are kept in
        // captured locals so the drag-finished handler can ask nextPageRequest whether to load
        // more.
        UIDragAdapter ui = filterSrollControl.grid.gameObject.AddComponent<UIDragAdapter>();
        int firstEl = 0;
        int lastEl = 0; 
        ui.getPosition = delegate(int first, int last) {
            firstEl = first;
            lastEl = last;
        };
        filterSrollControl.scrollView.onDragFinished = delegate() {
            nextPageRequest(firstEl, lastEl);
        };
            
        // Restoring the old scroll position needs enough items loaded first. curIndex still holds
        // the previous visit's loaded count here, so with curIndex 20 and a bar value of 0.5,
        // count is 10 + 8 = 18; with no saved value, count is 8.
        float barValur = scrollBarValue != null ? (float)scrollBarValue : 0f;
        if (barValur > 0f) {
            count = (int)(curIndex * barValur) + 2 * ITEMS_PER_PAGE;
        } else {
            count = 2 * ITEMS_PER_PAGE;
        }

        EventDelegate.Add(filterSrollControl.scrollBar.onChange, delegate() {
            onChange();
        });
        // On the first reset the scroll bar is set back to the saved value, and barValur is then
        // zeroed, so later resets in this build go back to the top.
        filterSrollControl.onReset = delegate() {
            filterSrollControl.scrollBar.value = barValur;
            scrollBarValue = barValur;
            barValur = 0;
        };

        // slotCoords and filterGSize must be set before createShopFilter, because that call ends
        // in the first createFilterSlot, which reads both.
        filterGSize = gSize;
        slotCoords = new SlotCoords(filterGSize);

        createShopFilter(obj, gSize);
    }

    /// <summary>
    /// Loads the next page when the last visible index plus a page size passes the number of loaded
    /// items. For example, with 8 loaded, count 4 and last visible 5, 5 + 4 = 9 &gt; 8, so action
    /// runs; with last visible 3 it does not.
    /// </summary>
    void nextPageRequest(int first, int last) {
        if (hasMore && last + count > curIndex) {
            if (!requestSend) {
                requestSend = true;
                action();
            }
        }
    }

    /// <summary>
    /// Set while a page load is running and cleared by the action closure when it finishes, so a
    /// second drag end cannot start an overlapping load.
    /// </summary>
    bool requestSend = false;

    void onChange() {
        scrollBarValue = filterSrollControl.scrollBar.value;
    }

    /// <summary>
    /// Index just past the last loaded item in the current source list; each page starts here.
    /// </summary>
    int curIndex = 0;

    /// <summary>
    /// False once the loaded count reaches the list size; nextPageRequest then stops asking for
    /// pages.
    /// </summary>
    bool hasMore = true;

    /// <summary>
    /// Loads the next page of the current source list; replaced every time createFilterSlot picks a
    /// new source.
    /// </summary>
    OnAction action;

    /// <summary>
    /// Picks the source list for the current category and loads its first page. Sell uses the
    /// character's things for sale and Repair uses worn things. Other categories use the shop's
    /// types for the tab, filtered by level, with compass-pointed types moved to the front.
    /// Selection and paging state are reset first, because the old slots are already gone.
    /// </summary>
    void createFilterSlot(GSize gSize) {
        Debug.Log("ScreenShop createFilterSlot: " + filterButton);
        selectedSlotGo = null;
        CharacterState cs = CharacterState.Instance;
        // The Personages category shows an empty list; curIndex, hasMore and action are left as
        // they were.
        if (filterButton == CHARACTERS_OUTFIT) {
            return;
        }

        curIndex = 0;
        hasMore = true;
        // Owned things are captured once here, so later pages read the same list even if the
        // character's things change meanwhile.
        if (filterButton == SELL_OUTFIT) {
            List<PacketThing> notWearedThings = cs.getThingsForSale();
            action = delegate() {
                createFilterSlot(gSize, notWearedThings, curIndex, count);
                requestSend = false;
            };
            action();
            return;
        }
        // Same paging as Sell, over worn things. In both branches count is left unchanged after
        // the first page.
        if (filterButton == REPAIR_OUTFIT) {
            List<PacketThing> wornThings = cs.getWornThings();
            action = delegate() {
                createFilterSlot(gSize, wornThings, curIndex, count);
                requestSend = false;
            };
            action();
            return;
        }

        List<PacketThingType> types1;
        // Tab 2 keeps only types whose level equals the player's level; tab 1 keeps types at or
        // below it. For a level-5 player, a level-3 type appears under Available but not under
        // MyLevel.
        if (filterTabActive == 2) {
            types1 = new List<PacketThingType>();

            int level = UserState.Instance.Level;

            foreach (var thingType in shop.get(filterButton.tab)) {
                if (thingType.level == level) {
                    types1.Add(thingType);
                }
            }

        } else if (filterTabActive == 1) {
            types1 = new List<PacketThingType>();

            int level = UserState.Instance.Level;

            foreach (var thingType in shop.get(filterButton.tab)) {
                if (thingType.level <= level) {
                    types1.Add(thingType);
                }
            }
        } else {
            types1 = shop.get(filterButton.tab);
        }

        List<int> compassTypeIds = Compass.Instance.getPointerIdsByType(locationId, PacketCompassPointer.Type.SHOP);
        if (compassTypeIds.Count > 0) {
            // Each pointed type is moved to index 0. Items before it shift right by one, so the
            // next unchecked item is still at i + 1, and j stops the walk once as many types have
            // moved as there are pointer ids. For example, [A, B, C] with pointers on B and C
            // becomes [B, A, C] and then [C, B, A].
            for (int i = 0, j = 0; i < types1.Count && j < compassTypeIds.Count; i++) {
                PacketThingType pThingType = types1[i];
                if (compassTypeIds.Contains(pThingType.typeId)) {
                    types1.RemoveAt(i);
                    types1.Insert(0, pThingType);
                    j++;
                }
            }
        }

        action = delegate() {
            createFilterSlot(gSize, types1, compassTypeIds, curIndex, count);
            requestSend = false;
        };
        action();
        // The first page used the larger count; later pages from nextPageRequest load
        // ITEMS_PER_PAGE at a time.
        count = ITEMS_PER_PAGE;
    }

    /// <summary>
    /// Page size used both for the paging threshold and, doubled, for the first load after a filter
    /// change.
    /// </summary>
    int ITEMS_PER_PAGE = 4;

    /// <summary>
    /// Appends slots for shop types from start up to start + count, stopping at the list end, and
    /// marks pointed types so their buy button gets a compass arrow.
    /// </summary>
    void createFilterSlot (GSize gSize, List<PacketThingType> types, List<int> compassTypeIds, int start, int count) {
        int tmp = start + count;
        // Clamped to the list size. With 10 types, start 8 and count 4, curIndex becomes 10, only
        // indexes 8 and 9 are built, and hasMore turns false.
        curIndex = tmp >= types.Count ? types.Count : tmp;

        for (int i = start; i < start + count && i < types.Count; i++) {
            PacketThingType pThingType = types[i];
            createFilterSlot0(gSize, pThingType, null, compassTypeIds.Contains(pThingType.typeId));
        }
        // A first page lays out the whole scroll view; later pages only reposition the grid and
        // refresh the scroll bars, so the current scroll position is kept while items are
        // appended.
        if (start == 0) {
            filterSrollControl.reposition();
        } else {
            filterSrollControl.grid.Reposition();
            filterSrollControl.scrollView.UpdateScrollbars(true);
        }

        hasMore = curIndex < types.Count;
    }

    /// <summary>
    /// Same paging as the overload above, for owned things; each slot is built from the thing's
    /// type with the thing attached and no compass arrow.
    /// </summary>
    void createFilterSlot (GSize gSize, List<PacketThing> types, int start, int count) {
        int end = start + count;
        curIndex = end >= types.Count ? types.Count : end;
        
        for (int i = start; i < end && i < types.Count; i++) {
            PacketThing thing = types[i];
            createFilterSlot0(gSize, thing.getThingType(), thing, false);
        }
        if (start == 0) {
            filterSrollControl.reposition();
        } else {
            filterSrollControl.grid.Reposition();
            filterSrollControl.scrollView.UpdateScrollbars(true);
        }

        hasMore = curIndex < types.Count;
    }

	/// <summary>
	/// Loaded from Resources on first use and cached for every later slot.
	/// </summary>
	private GameObject shopItemPrefab = null;

    /// <summary>
    /// Instantiates one shop item prefab under the list grid and fills it through the public
    /// overload.
    /// </summary>
    GameObject createFilterSlot0(GSize gSize, PacketThingType _type, PacketThing thing, bool point) {
        GameObject obj = filterSrollControl.grid.gameObject; 

		if (shopItemPrefab == null) {
			shopItemPrefab = Resources.Load("Prefabs/shopItem") as GameObject;
		}

		GameObject item = NGUITools.AddChild(obj, shopItemPrefab);
        return createFilterSlot0(item, gSize, _type, thing, point);
    }

    /// <summary>
    /// Fills a ShopItemScript slot for one type. A non-null thing means an owned item, which gets
    /// repair or sell controls; a null thing means a shop offer with a buy button and
    /// click-to-preview. Returns the slot's item button object.
    /// </summary>
    public GameObject createFilterSlot0 (GameObject item, GSize gSize, PacketThingType _type, PacketThing thing, bool point) {

        string name = _type.name;
        string style = _type.style;
        string level = "" + _type.level;

        int x = slotCoords.lx;
        int y = slotCoords.ly;

        ShopItemScript container = item.GetComponent<ShopItemScript>();

        //info
        container.info.transform.localPosition = new Vector3(slotCoords.x7, 0, 0);
        //infoBg
        container.infoBg.width = slotCoords.w;
        container.infoBg.height = slotCoords.h;
        container.infoBg.MakePixelPerfect();
        //infoSlot
        container.infoSlot.transform.localPosition = new Vector3(0, slotCoords.y1, 0);
        //infoLabel
        container.infoLabel.transform.localPosition = new Vector3(0, slotCoords.y2, 0);
        //infoImage
        if (_type.shopItem != null && _type.shopItem.Length > 0) {
            // The info image is shown only when the type names a shop item sprite, looked up with
            // the "a4_" prefix.
            NGUITools.SetActive(container.infoImage.gameObject, true);
            container.infoImage.spriteName = "a4_" + _type.shopItem;
            container.infoImage.MakePixelPerfect();
            container.infoImage.transform.localPosition = new Vector3(0, slotCoords.y1, 0);
        } else {
            NGUITools.SetActive(container.infoImage.gameObject, false);
        }
        // The info button opens the item details screen; thing is null for shop offers.
        container.infoAction.action = () => {
            ScreenShopItem.show(thing, _type, shop);
        };
        //itemCollider
        container.itemCollider.size = new Vector3(slotCoords.w, slotCoords.h, 0);

        // Drags started on the slot scroll the item list.
        container.dragScrollView.scrollView = filterSrollControl.scrollView;

        //outfitBg
        container.outfitBg.width = slotCoords.slotWidth;
        container.outfitBg.height = slotCoords.slotHeight;
        container.outfitBg.MakePixelPerfect();
        //outfitItemButton
        container.outfitItemButton.localPosition = new Vector3(slotCoords.x1, 0, 0);
        //outfitSellButton

        NGUITools.SetActive(container.outfitSellButton.gameObject, false);

        // Owned item: both status widgets start active and the current category then narrows them.
        // The buy button is hidden below.
        if (thing != null) {
            NGUITools.SetActive(container.outfitRepair.gameObject, true);
            NGUITools.SetActive(container.outfitSell.gameObject, true);
            // In Repair the repair widget is placed at x2 and the sell widget hidden; in Sell both
            // are hidden and the sell button takes the x2 position.
            if (filterButton == REPAIR_OUTFIT) {
                //outfitRepair
                NGUITools.SetActive(container.outfitRepair.gameObject, true);
                container.outfitRepair.transform.localPosition = new Vector3(slotCoords.x2, 0, 0);
                //outfitSell
                NGUITools.SetActive(container.outfitSell.gameObject, false);
            } else if (filterButton == SELL_OUTFIT) {
                //outfitSell
                NGUITools.SetActive(container.outfitSell.gameObject, false);
                //outfitRepair
                NGUITools.SetActive(container.outfitRepair.gameObject, false);
                //outfitSellButton
                NGUITools.SetActive(container.outfitSellButton.gameObject, true);
                container.outfitSellButton.transform.localPosition = new Vector3(slotCoords.x2, 0, 0);
                // The thing is stored before the dialog opens, because saled reads saleThing
                // instead of a parameter.
                container.outfitSellAction.action = () => {
                    saleThing = thing;
                    ScreenMsgBox.showSaleDialog(shop, _type, thing, saled);
                };
            }
            container.outfitAction.action = () => {
                ScreenShopItem.show(thing, _type, shop);
            };
            NGUITools.SetActive(container.outfitBuy.gameObject, false);
        } else {
            // Shop offer: the buy button is shown and enabled first, then disabled below when
            // nothing is left to buy here or the player's level is too low.
            NGUITools.SetActive(container.outfitBuy.gameObject, true);
            NGUITools.SetActive(container.outfitRepair.gameObject, false);
            NGUITools.SetActive(container.outfitSell.gameObject, false);

            container.activateButtonBuy();

            container.outfitBuy.localPosition = new Vector3(slotCoords.x2, 0, 0);
            // On a completed purchase the slot highlight, diff labels and model preview are
            // cleared, and the button is disabled once no stock remains for this location. The
            // other callback switches to the Sell tab.
            container.outfitBuyAction.action = () => {
                BuyManager.Instance.confirmBuy(shop, _type, false, false, delegate {
                    if (selectedSlotGo != null) {
                        setSpriteName(selectedSlotGo, "a1_slot");
                        selectedSlotGo = null;
                    }

                    fightEffectsPanel.hideDiffLabels();
                    showModelArmour(null);

                    if (BuyManager.Instance.getCount(_type.typeId, locationId) == 0) {
                        container.disableButtonBuy();
                    }
                }, () => { showSellTab(); });
            };

            Debug.Log("_type.name=" + _type.name + "; " + BuyManager.Instance.getCount(_type.typeId, locationId));
            if (BuyManager.Instance.getCount(_type.typeId, locationId) == 0 || UserState.Instance.Level < _type.level) {
                container.disableButtonBuy();
            }

            // удалим прежний компас
            Transform compas = container.outfitBuy.FindChild("compas");
            // The public overload can be given an item that already carries an arrow, so the old
            // one is removed before a new one may be added, leaving at most one arrow.
            if (compas != null) {
                NGUITools.Destroy(compas.gameObject);
            }
            if (point) {
                CompassArrow.SHOP_ITEM.point(container.outfitBuy.gameObject, container.outfitBuySprite.gameObject);
            }

            // Clicking a slot selects it, highlights it and previews the type on the model with
            // stat diffs; clicking the selected slot again clears the selection and the preview.
            // Choosing another slot first sets the old highlight back.
            container.outfitAction.action = () => {
                if (selectedSlotGo != null) {
                    setSpriteName(selectedSlotGo, "a1_slot");
                } 
                if (selectedSlotGo != container.outfitBg.gameObject) {
                    selectedSlotGo = container.outfitBg.gameObject;
                    setSpriteName(container.outfitBg.gameObject, "a1_slot-selected");
                    fightEffectsPanel.updateDiffLabels(_type);
                    showModelArmour(_type);
                } else {
                    selectedSlotGo = null;
                    fightEffectsPanel.hideDiffLabels();
                    showModelArmour(null);
                }
            };
        }

        //outfitName
        container.outfitName.text = name;
        // Text rows step down from (lx, ly): name, then style and level on the same row, then
        // durability or quantity, then price.
        container.outfitName.transform.localPosition = new Vector3(x, y, 0);

        //outfitStyle
        string labelStyle = Localization.Get("style") + " : ";
        container.outfitStyle.text = labelStyle;
        if (gSize == GSize.G480) {
            // Moves one row down; the step is larger for the bigger layout.
            y += - ScaleUtils.scaledPosition(15);
        } else {
            y += - ScaleUtils.scaledPosition(22);
        }
        container.outfitStyle.transform.localPosition = new Vector3(x, y, 0);
        container.outfitStyleValue.text = style;
        container.outfitStyleValue.color = FormatUtils.toColor(_type.color);

        //outfitLevel
        labelStyle = Localization.Get("level") + " : ";
        container.outfitLevel.text = labelStyle;
        // The level label shares the style row and sits at levelOffset instead of at x.
        container.outfitLevel.transform.localPosition = new Vector3(slotCoords.levelOffset, y, 0);
        container.outfitLevelValue.text = level;

        //outfitDurability
        if (gSize == GSize.G480) {
            y += - ScaleUtils.scaledPosition(10);
        } else {
            y += - ScaleUtils.scaledPosition(17);
        }
        int durabilityMax = _type.durabilityMax;
        int quantity = _type.initValue;
        // Durability takes precedence over quantity; a type with neither hides both rows, but the
        // price row still moves down one step.
        if (durabilityMax > 0) {
            NGUITools.SetActive(container.outfitDurability.gameObject, true);
            NGUITools.SetActive(container.outfitDurabilityValue.gameObject, true);

            labelStyle = Localization.Get("durability") + " : ";
            container.outfitDurability.text = labelStyle;
            container.outfitDurability.transform.localPosition = new Vector3(x, y, 0);
            // An owned item shows current over max, such as 40/100; a shop offer shows only the
            // max, such as 100.
            var durability = thing != null ? thing.durabilityCurrent + "/" + durabilityMax : "" + durabilityMax;
            container.outfitDurabilityValue.text = durability;

            NGUITools.SetActive(container.outfitQuantity.gameObject, false);
            NGUITools.SetActive(container.outfitQuantityValue.gameObject, false);

        } else if (quantity > 0) {
            NGUITools.SetActive(container.outfitQuantity.gameObject, true);
            NGUITools.SetActive(container.outfitQuantityValue.gameObject, true);

            labelStyle = Localization.Get("quantity") + " : ";
            container.outfitQuantity.text = labelStyle;
            container.outfitQuantity.transform.localPosition = new Vector3(x, y, 0);
            var quantityBuf = thing != null ? thing.value + "/" + quantity : "" + quantity;
            container.outfitQuantityValue.text = quantityBuf;

            NGUITools.SetActive(container.outfitDurability.gameObject, false);
            NGUITools.SetActive(container.outfitDurabilityValue.gameObject, false);
        } else {
            NGUITools.SetActive(container.outfitQuantity.gameObject, false);
            NGUITools.SetActive(container.outfitQuantityValue.gameObject, false);

            NGUITools.SetActive(container.outfitDurability.gameObject, false);
            NGUITools.SetActive(container.outfitDurabilityValue.gameObject, false);
        }

        //outfitPrice
        if (gSize == GSize.G480) {
            y += - ScaleUtils.scaledPosition(10);
        } else {
            y += - ScaleUtils.scaledPosition(16);
        }
        container.outfitPrice.transform.localPosition = new Vector3(x, y, 0);
        // удалим прежнюю цену
        Transform money = container.outfitItemButton.FindChild("money-item");
        // As with the compass arrow, an item filled before may already hold a price widget, so it
        // is removed before a new one is added.
        if (money != null) {
            NGUITools.Destroy(money.gameObject);
        }
        // The price shows the shop's buy prices in real and game money, anchored to the right of
        // the price label.
        GameObject moneyGo = ScreenUtils.addMoney(container.outfitItemButton.gameObject, moneyStyle, shop.priceBuyReal(_type), shop.priceBuyGame(_type));
        ScreenUtils.addAnchor(moneyGo, container.outfitPrice.gameObject, Vector2.zero, UIAnchor.Side.Right);

        //outfitCollider
        BoxCollider cl = container.outfitCollider;
        cl.size = new Vector3(slotCoords.slotWidth, slotCoords.slotHeight, 0);
        // The collider matches the slot background size so the whole slot takes clicks.
        return container.outfitItemButton.gameObject;
    }

    /// <summary>
    /// Thing chosen in the last sale dialog; set by the sell button just before showSaleDialog.
    /// </summary>
    private PacketThing saleThing;

    /// <summary>
    /// Completes a sale: informs the server, drops the thing from the character and credits the
    /// shop's sell price. It then refreshes money, plays the sale sound and rebuilds the Sell list
    /// so the sold thing disappears.
    /// </summary>
    void saled() {
        NetworkManagerAsync.instance.sendThingSell(locationId, saleThing.thingId);
        CharacterState.Instance.removeThing(saleThing.thingId);

        PacketThingType pThingType = saleThing.getThingType();
        int realPrice = shop.priceSellReal(pThingType);
        int gamePrice = shop.priceSellGame(pThingType);

        UserState.Instance.addMoney(realPrice, gamePrice);
        updateMoney();

        ScreenUtils.addSound(ScreenManager.Instance._panel.gameObject, "sale", true);

        showSellTab();
    }

    /// <summary>
    /// Expects a UISprite on the given object; used to switch a slot between the normal and
    /// selected backgrounds.
    /// </summary>
    void setSpriteName(GameObject slotGo, string spriteName) {
        UISprite spr = slotGo.GetComponent<UISprite>();
        spr.spriteName = spriteName;
    }

    /// <summary>
    /// Resets the model preview to show no shop item.
    /// </summary>
    public void updateModelArmour() {
        showModelArmour(null);    
    }

    public void showSellTab() {
        showTab(SELL_OUTFIT);
    }

    /// <summary>
    /// Switching category rebuilds the list and clears the preview, since the selected slot no
    /// longer exists.
    /// </summary>
    public void showTab(OutfitType outfitType) {
        filterButton = outfitType;
        refillTabs();

        fightEffectsPanel.hideDiffLabels();
        showModelArmour(null);
    }

    /// <summary>
    /// Returns the first outfit in button order with the given tab, or null when none matches.
    /// </summary>
    OutfitType searchOutfit(Shop.Tab tab) {
        foreach (OutfitType outfitType in outfitTypes) {
            if (outfitType.tab == tab) {
                return outfitType;
            }
        }
        return null;
    }

    /// <summary>
    /// Stops the manager's running coroutines and destroys the preview model before the base
    /// handles going back.
    /// </summary>
    public override void onBackPressed() {
        ScreenManager.Instance.StopAllCoroutines();

        if (object3d != null) {
            UnityEngine.Object.Destroy(object3d);
            object3d = null;
        }

        base.onBackPressed();
    }

    public override void hide(ScreenManager sm) {
        base.hide(sm);
        SceneObject.destroy();
    }

    /// <summary>
    /// Pixel layout of one item slot for a screen size, scaled through ScaleUtils. A struct
    /// constructor must assign every field, so a new field needs a value in both branches.
    /// </summary>
    struct SlotCoords {

        public int slotWidth;
        public int slotHeight;
        public int x7;
        public int lx;
        public int ly;
        public int levelOffset;
        public int w;
        public int h;
        public int y1;
        public int y2;
        public int x1;
        public int x2;

        public SlotCoords (GSize gSize) {
            if (gSize == GSize.G480) {
                slotWidth = ScaleUtils.scaledPosition(241);
                slotHeight = ScaleUtils.scaledPosition(57);
                x7 = -ScaleUtils.scaledPosition(123);
                levelOffset = -ScaleUtils.scaledPosition(26);
                w = ScaleUtils.scaledPosition(50);
                h = ScaleUtils.scaledPosition(57);
                x1 = ScaleUtils.scaledPosition(23);
                y1 = ScaleUtils.scaledPosition(5);
                y2 = -ScaleUtils.scaledPosition(15);

                x2 = ScaleUtils.scaledPosition(78);

                lx = -ScaleUtils.scaledPosition(108);
                ly = ScaleUtils.scaledPosition(26);
            } else {
                slotWidth = ScaleUtils.scaledPosition(360);
                slotHeight = ScaleUtils.scaledPosition(92);

                x7 = -ScaleUtils.scaledPosition(180);

                lx = -ScaleUtils.scaledPosition(170);
                ly = ScaleUtils.scaledPosition(37);

                levelOffset = -ScaleUtils.scaledPosition(30);

                w = ScaleUtils.scaledPosition(74);
                h = ScaleUtils.scaledPosition(92);
                x1 = ScaleUtils.scaledPosition(38);
                y1 = ScaleUtils.scaledPosition(6);
                y2 = -ScaleUtils.scaledPosition(25);

                x2 = ScaleUtils.scaledPosition(123);
            }
        }
    }
}
