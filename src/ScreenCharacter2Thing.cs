/*
 * Shows a list of item adaptors in two linked horizontal scroll views: a large detail card per
 * item in the center grid and a compact slot button per item in the footer grid. Both grids are
 * built from the same viewData in the same order, so child i of each grid is always the same item.
 * setData must run before show: it groups the input, moves compass-marked types to the front,
 * applies the tab filter and picks a shop. show then builds styles and calls create, which builds
 * both panels, the filter tabs and centers both grids on the worn item. Tab presses and deleteItem
 * rebuild every row through refresh, updateState rebuilds rows in place, and onBackPressed sends
 * the worn ids when wearedChanged is set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using UnityEngine;

public class ScreenCharacter2Thing : ScreenParent {

    /// <summary>
    /// Eagerly created singleton reached through Instance; its fields keep their values between
    /// shows and are only reset by setData and show.
    /// </summary>
    private static readonly ScreenCharacter2Thing _instance = new ScreenCharacter2Thing();

    /// <summary>
    /// Selects which subset of viewDataSrc applyFilterTab places in viewData.
    /// </summary>
    public enum TabFilter {
        ALL=1,
        AVAILABLE=2,
        MYLEVEL=3
    }

    /// <summary>
    /// Layout sizes in scaled units: the center card height, the footer slot height and the gap
    /// between the two panels.
    /// </summary>
    private static int panelCenterH = ScaleUtils.scaledPosition(340);
    private static int panelFooterH = ScaleUtils.scaledPosition(102);
    private static int panelFooterDH = ScaleUtils.scaledPosition(5);

    /// <summary>
    /// Computed once when the class is loaded, from the screen height at that moment. Worked
    /// example, assuming scaledPosition returns its argument and Screen.height is 480: -(480 - 340
    /// - 102 - 5) + (480 - 480) / 2 = -33.
    /// </summary>
    private static int panelStartY =
        -(Screen.height - panelCenterH - panelFooterH - panelFooterDH)
        + (Screen.height - ScaleUtils.scaledPosition(480)) / 2;

    /// <summary>
    /// The full grouped list in display order; the filter tabs always read from this list, never
    /// from viewData.
    /// </summary>
    private List<SCTAdaptor> viewDataSrc;
    /// <summary>
    /// The list the rows are built from; under ALL it is the same list instance as viewDataSrc.
    /// </summary>
    private List<SCTAdaptor> viewData;

    /// <summary>
    /// Never null once setData has run; an empty SCTAdaptor stands for nothing worn. updateState
    /// and deleteItem replace it.
    /// </summary>
    private SCTAdaptor currentWearedThing;
    /// <summary>
    /// Slot index given to setData; only getSlotIndex reads it back.
    /// </summary>
    private int currentWearedThingIndex;

    /// <summary>
    /// Center-on-child controllers of the two grids, fetched in create; startId on each decides
    /// which row they center on.
    /// </summary>
    private UICenterOnChildExt centerCOC;
    private UICenterOnChildExt footerCOC;

    private Shop shop;

    /// <summary>
    /// Set while the filter tabs are built; the next refresh call clears it and returns without
    /// rebuilding anything.
    /// </summary>
    private bool skipRefresh;

    private ScrollView centerView;

    private EmptyPanel emptyPanel;

    private GameObject _center;
    private GameObject _footer;

    private int cellHeightThing;
    private int cellHeightInfo;

    private ScrollView footerView;

    private Mode mode = Mode.SHOW;

    public static ScreenCharacter2Thing Instance {
        get { return _instance; }
    }

    /// <summary>
    /// compassTypeIds must not be null, since its Count and Contains are used here and again for
    /// every row that is built.
    /// </summary>
    public void setData(List<SCTAdaptor> data, SCTAdaptor currentWearedThing, int index, 
            Mode mode, bool isQuest, List<int> compassTypeIds) {
        tabFilter = TabFilter.ALL;
        this.mode = mode;
        this.isQuest = isQuest;
        // Outside BUY mode, rows that addSCTAdaptor accepts are merged into groups before any
        // reordering happens.
        viewDataSrc = compressData(mode, data);

        this.compassTypeIds = compassTypeIds;
        if (compassTypeIds.Count > 0) {
            // Moves rows whose type is in compassTypeIds to the front. Removing at i and inserting
            // at 0 only shifts rows that come before i, so the next row to test is still at i + 1.
            // j counts the rows moved and stops the scan once it reaches the id count. Example
            // with two ids matching B and D: [A,B,C,D] becomes [B,A,C,D] at i=1 and then [D,B,A,C]
            // at i=3. Later matches therefore end up ahead of earlier ones.
            for (int i=0, j=0; i<viewDataSrc.Count && j<compassTypeIds.Count; i++) {
                SCTAdaptor sct = viewDataSrc[i];
                if (compassTypeIds.Contains(sct.type.typeId)) {
                    viewDataSrc.RemoveAt(i);
                    viewDataSrc.Insert(0, sct);
                    j++;
                }
            }
        }

        // tabFilter was reset to ALL just above, so viewData becomes viewDataSrc itself here.
        applyFilterTab();

        // Only BUY and SELL take prices from a shop; getPrice and getPriceReal read shop only in
        // those two modes.
        if (mode == Mode.SELL || mode == Mode.BUY) {
            shop = ShopManager.Instance.getShop(locationId);
        } else {
            shop = null;
        }

        // A placeholder is stored instead of null so that later code can call isValid on it and
        // compare against it without a null check.
        if (currentWearedThing == null) {
            this.currentWearedThing = new SCTAdaptor();
        } else {
            this.currentWearedThing = currentWearedThing;
        }
        this.currentWearedThingIndex = index;
    }

    /// <summary>
    /// BUY mode returns the caller's list itself, so the compass reordering in setData rearranges
    /// that list in place. In the other modes, each input row is offered to the existing groups in
    /// order. The first group whose addSCTAdaptor returns true absorbs it. If none accepts it, the
    /// row starts a new group, so groups keep the order in which each first appeared.
    /// </summary>
    private List<SCTAdaptor> compressData(Mode mode, List<SCTAdaptor> data) {
        if (mode == Mode.BUY) {
            return data;
        }
        List<SCTAdaptor> result = new List<SCTAdaptor>();
        foreach (SCTAdaptor next in data) {
            bool found = false;
            foreach (SCTAdaptor nextCompressed in result) {
                if (nextCompressed.addSCTAdaptor(next)) {
                    found = true;
                    break;
                }
            }
            if (found) {
                continue;
            }
            result.Add(next);
        }
        return result;
    }

    private TabFilter tabFilter = TabFilter.ALL;

    private void applyFilterTab() {
        if (tabFilter == TabFilter.ALL) {
            // ALL shares the source list instead of copying it. AVAILABLE and MYLEVEL return new
            // lists, so deleteItem under those filters removes from viewDataSrc as well.
            viewData = viewDataSrc;
        } else if (tabFilter == TabFilter.AVAILABLE) {
            viewData = filterAvailable();
        } else {
            viewData = filterMyLevel();
        }
    }

    /// <summary>
    /// Keeps rows at or below the character's current level; for level 5 and rows at levels 3, 5
    /// and 7 it keeps 3 and 5. It builds a new list on every call.
    /// </summary>
    private List<SCTAdaptor> filterAvailable() {
        List<SCTAdaptor> result = new List<SCTAdaptor>();
        int myLevel = CharacterState.Instance.level;
        foreach (SCTAdaptor next in viewDataSrc) {
            if (next.type.level <= myLevel) {
                result.Add(next);
            }
        }
        return result;
    }

    /// <summary>
    /// Keeps only rows at exactly the character's level; with the same example it keeps just the
    /// level 5 row.
    /// </summary>
    private List<SCTAdaptor> filterMyLevel() {
        List<SCTAdaptor> result = new List<SCTAdaptor>();
        int myLevel = CharacterState.Instance.level;
        foreach (SCTAdaptor next in viewDataSrc) {
            if (next.type.level == myLevel) {
                result.Add(next);
            }
        }
        return result;
    }

    /// <summary>
    /// With nothing to show, a dialog appears and base.show is never called, so no panel is built.
    /// </summary>
    public override void show(ScreenManager _sm) {
        if (viewData==null || viewData.Count == 0) {
            ScreenMsgBox.showEmptyThingsListDialog();
            return;
        }

        this.screenName = string.Empty;

        // The current screen is checked before base.show runs, so the list survives only when this
        // screen is opened over ScreenShopItem.
        if (ScreenManager.Instance.getCurrentScreen() != ScreenShopItem.Instance) {
            wornThings.Clear();
        }

        base.show(_sm);

        // The styles are rebuilt on every show and must exist before create, because every row
        // builder and the tab builder read them.
        tabStyle = StyleFactory.valueOf(
            FontManager.Instance.a_AlternaRg.font, 
            14,
            "FFFFFF", 
            UILabel.Effect.Outline, Color.black, Vector2.one);

        buttonStyle = StyleFactory.valueOf(
            FontManager.Instance.a_AlternaRg.font, 
            18,
            "FFFFFF", 
            UILabel.Effect.Outline, Color.black, Vector2.one);

        outfitItemNameStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        outfitItemNameDescStyle = StyleFactory.valueOf(
            LocationSizeSetup.Instance.chatFont800woSmiles,
            16, 
            "FFDAB5");
        outfitItemNameStyledStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "4e9aff", UILabel.Effect.Outline, Color.black, Vector2.one);
        outfitItemBarStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 12, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        outfitItemWearStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFFFFF");

        fightEffectStyle = StyleFactory.valueOf(
            FontManager.Instance.a_AlternaRg.font,
            18,
            "FFDAB5", 
            UILabel.Effect.Outline, Color.black, Vector2.one);

        create(_sm);

        // Cleared on each show; onBackPressed sends worn ids only while this flag is set.
        wearedChanged = false;
    }
    public override void hide(ScreenManager sm) {
        base.hide(sm);
    }

    private ScreenManager _sm;

    /// <summary>
    /// Each panel builder fills its grid with rows before it adds the UICenterOnChildExt component,
    /// so the rows already exist when the controllers are fetched below.
    /// </summary>
    private void create(ScreenManager _sm) {
        this._sm = _sm;

        UIPanel _panelPP = _sm._panel;

        GameObject _obj = _panelPP.gameObject;
        UIPanel _screenPanel = ScreenUtils.addPanel(_obj, "characterPanel", -1);
        _screenPanel.depth = 1;


        this.panelScreen = _screenPanel;

        createCenterPanel(_sm, _screenPanel.gameObject);
        centerView.doScrollViewResetPosition = false;

        createFooterPanel(_sm, _screenPanel.gameObject);
        footerView.doScrollViewResetPosition = false;

        centerView.scrollView.gameObject.AddComponent<ScrollViewFixPosition>();
        ScrollViewFixPosition footerSVFR 
            = footerView.scrollView.gameObject.AddComponent<ScrollViewFixPosition>();
        footerSVFR.fixGridPos = true;
        centerView.scrollView.momentumAmount = 80f;
        footerView.scrollView.setCoef(centerView.scrollView);
        footerView.scrollView.disableDragIfFits = false;
        footerView.scrollView.momentumAmount = 80f;

        centerCOC = centerView.grid.GetComponent<UICenterOnChildExt>();
        footerCOC = footerView.grid.GetComponent<UICenterOnChildExt>();

        // IndexOf returns -1 when the worn adaptor is not in viewData, and that value is stored as
        // startId unchanged.
        if (currentWearedThing != null) {
            int startIndex = viewData.IndexOf(currentWearedThing);
            footerCOC.startId = startIndex;
            centerCOC.startId = startIndex;
        }

        // Only the center controller gets a reference to the other one; the footer controller is
        // not linked back here.
        centerCOC.other = footerCOC;

        centerCOC.Recenter();
        footerCOC.Recenter();

        // Quest lists have no filter tabs, so tabFilter stays ALL for them.
        if (!isQuest) {
            createFilterTab(_screenPanel.gameObject);
        }

        centerView.panel.name = "centerView";
        footerView.panel.name = "footerView";

        // Selection is switched on only after both initial Recenter calls.
        footerCOC.doSelection = true;
    }

    /// <summary>
    /// Three tabs are stacked downward from startY: All at startY, Available one tab height lower
    /// and MyLevel two tab heights lower. The background sits at the Available position. The
    /// Available and MyLevel tabs are disabled when their filter would give no rows; All is never
    /// disabled.
    /// </summary>
    private void createFilterTab(GameObject _objectPP) {
        skipRefresh = true;
        GameObject tab_mouth = NGUITools.AddChild(_objectPP);
        UIPanel _panel = tab_mouth.AddComponent<UIPanel>();
        _panel.name = "filterTab";
        _panel.depth = 3;

        GSize gSize = _sm.gSize;
        int width;
        int height;
        int startX;
        int startY;
        if (gSize == GSize.G480) {
            width = ScaleUtils.scaledPosition(90);
            height = ScaleUtils.scaledPosition(32);
            startX = ScaleUtils.scaledPosition(15);
            startY = -ScaleUtils.scaledPosition(70);
        } else {
            width = ScaleUtils.scaledPosition(108);
            height = ScaleUtils.scaledPosition(33);
            startX = -ScreenUtils.screenWidth/2 + ScaleUtils.scaledPosition(55);
            // Puts the All tab just below the center panel. Worked example with unscaled sizes and
            // panelStartY of -33: -33 - 340 - 5 - 33/2 - 5/2 = -33 - 340 - 5 - 16 - 2 = -396,
            // using integer division.
            startY = panelStartY - panelCenterH - panelFooterDH - height/2 - panelFooterDH/2;
        }
        
        UISprite filterBack = ScreenUtils.addSprite(_panel.gameObject, "filter-bg", "a1_ch_filter-bg", 
            UIWidget.Pivot.Center);
        filterBack.transform.localPosition = new UnityEngine.Vector3(
            startX, startY - height, 0);
            
        TabControl tab1 = ScreenUtils.addTab(tab_mouth, "tab-level", 2, 
            "MyLevel", true, tabStyle, "a1_ch_filter1", 
            "a1_ch_filter3", width, 
            height, tabFilter == TabFilter.MYLEVEL);
        TabControl tlocal1 = tab1;
        // onChange fires for a toggle turning on and for one turning off, so the handler acts only
        // when the event belongs to this toggle and its value is now on.
        EventDelegate.Add(tlocal1.toggle.onChange, () => {
            if (UIToggle.current == tlocal1.toggle) {
                if (tlocal1.toggle.value) {
                    tabFilterPressed(TabFilter.MYLEVEL);
                }
            }
        });
        ScreenUtils.addSound(tab1.gameObject, "tab_select");
        tab1.gameObject.transform.localPosition = new Vector3(
            startX, startY - 2*height);
        // Disabling is judged against the full source list and the level at build time; it is not
        // re-evaluated when rows are deleted.
        if (filterMyLevel().Count == 0) {
            tab1.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
        }

        tab1 = ScreenUtils.addTab(tab_mouth, "tab-available", 2, 
            "Available", true, tabStyle, "a1_ch_filter1", 
            "a1_ch_filter3", width, 
            height, tabFilter == TabFilter.AVAILABLE);
        TabControl tlocal2 = tab1;
        EventDelegate.Add(tlocal2.toggle.onChange, () => {
            if (UIToggle.current == tlocal2.toggle) {
                if (tlocal2.toggle.value) {
                    tabFilterPressed(TabFilter.AVAILABLE);
                }
            }
        });
        ScreenUtils.addSound(tab1.gameObject, "tab_select");
        tab1.gameObject.transform.localPosition = new Vector3(
            startX, startY - height);
        if (filterAvailable().Count == 0) {
            tab1.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
        }

        tab1 = ScreenUtils.addTab(tab_mouth, "tab-all", 2, 
            "All", true, tabStyle, "a1_ch_filter1", 
            "a1_ch_filter3", width, 
            height, tabFilter == TabFilter.ALL);

        TabControl tlocal3 = tab1;
        EventDelegate.Add(tlocal3.toggle.onChange, () => {
            if (UIToggle.current == tlocal3.toggle) {
                if (tlocal3.toggle.value) {
                    tabFilterPressed(TabFilter.ALL);
                }
            }
        });
        ScreenUtils.addSound(tab1.gameObject, "tab_select");
        tab1.gameObject.transform.localPosition = new Vector3(
            startX, startY);
    }

    /// <summary>
    /// Stores the new filter and rebuilds every row with that filter applied.
    /// </summary>
    private void tabFilterPressed(TabFilter value) {
        tabFilter = value;
        refresh(true);
    }

    /// <summary>
    /// Remembers the item centered in the center grid, optionally reapplies the filter, destroys
    /// and rebuilds all rows, and then points both controllers at that item's new index, or at 0
    /// when the filter dropped it. viewData must not be empty when this runs.
    /// </summary>
    private void refresh(bool applyFilter) {
        if (skipRefresh) {
            skipRefresh = false;
            return;
        }
        int currentId = centerCOC.childIndex;
        Debug.Log("refresh.currentId=" + currentId);
        // After deleteItem removes the last row, the centered index can equal the new count.
        // Example: with 5 rows centered at 4, deleting row 4 leaves 4 rows, so currentId steps
        // back to 3. It steps back by one only.
        if (currentId >= viewData.Count) {
            currentId--;
        }
        SCTAdaptor currentSct = viewData[currentId];

        if (applyFilter) {
            applyFilterTab();
        }

        int newIndex = viewData.IndexOf(currentSct);
        Debug.Log("refresh.newId=" + newIndex);

        removeAllChilds(centerView.grid.transform);
        removeAllChilds(footerView.grid.transform);

        centerButtons();
        footerButtons();

        if (newIndex > -1) {
            centerCOC.startId = newIndex;
            footerCOC.startId = newIndex;
        } else {
            centerCOC.startId = 0;
            footerCOC.startId = 0;
        }
    }

    /// <summary>
    /// Same rect scheme as the center panel, shifted down by the center height and the gap. With
    /// the example sizes and a 480 screen height, the first and third components are 480 - 33 - 340
    /// - 5 = 102 and 102 - 102 = 0. The center panel's come to 447 and 102, so the footer's values
    /// start where the center's end.
    /// </summary>
    private void createFooterPanel(ScreenManager _sm, GameObject parent) {
        GSize gSize = _sm.gSize;
        
        _footer = NGUITools.AddChild(parent);
        _footer.name = "Footer";

        int width;
        int height;
        if (gSize == GSize.G480) {
            width = ScaleUtils.scaledPosition(80);
            height = ScaleUtils.scaledPosition(44);
        } else {
            width = ScaleUtils.scaledPosition(138);
            
            height = panelFooterH;
        }

        Vector4 rect = new Vector4(
            ScreenUtils.screenHeight+panelStartY-panelCenterH-panelFooterDH
            , 0, ScreenUtils.screenHeight + panelStartY - panelCenterH - panelFooterDH - height, 0);
        footerView = ScreenUtils.addScrollView(_footer, parent.transform, rect,
            new Vector4(0, 0, 0, 1), 1, width, height, 0, UIGrid.Arrangement.Horizontal,
            UIScrollView.Movement.Horizontal, null, null,
            UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        
        footerButtons();

        footerView.grid.gameObject.AddComponent<UICenterOnChildExt>();
    }

    /// <summary>
    /// The index passed to each slot is its position in viewData, which is also its child index in
    /// both grids; the click handler depends on that match.
    /// </summary>
    private void footerButtons() {
        int index = 0;
        foreach (SCTAdaptor sct in viewData) {
            GameObject item = NGUITools.AddChild(footerView.grid.gameObject);
            item.name = "footer-item";

            footerButton(item, sct, index++, compassTypeIds.Contains(sct.type.typeId));

            footerView.addDragScrollView(item.gameObject);
        }

        footerView.reposition();
    }

    /// <summary>
    /// Builds one footer slot inside item, which may be a fresh child or, from updateStateItems, an
    /// emptied existing one.
    /// </summary>
    private void footerButton(GameObject item, SCTAdaptor adaptor, int id, 
            bool pointer) {
        bool canBuyNow = adaptor.isCanBuyNow();

        UISprite sprite;

        // Background suffix: a worn item gets "2"; an unworn item that can be bought now gets "1";
        // an unworn item that cannot be bought now gets "4".
        sprite = ScreenUtils.addSlicedSprite(item, item.name+"-bg", "a1_ch_slot-button"
            + (!adaptor.isWeared() ? (!canBuyNow ? "4" : "1") : "2"),
            ScaleUtils.scaledPosition(135), panelFooterH, UIWidget.Pivot.Center);
        sprite = ScreenUtils.addSlicedSprite(item, "selection", "a1_ch_slot-button5",
            ScaleUtils.scaledPosition(135), panelFooterH, UIWidget.Pivot.Center);
        sprite.enabled = false;

        sprite = ScreenUtils.addSprite(item, "thing_bg", "a1_item-slot", 
            UIWidget.Pivot.Center);
        sprite.transform.localPosition = ScaleUtils.scaledVector(new Vector3(-34, 18));

        if (pointer) {
            CompassArrow.SHOP_ITEM.point(sprite.gameObject, sprite.gameObject);
        }

        sprite = ScreenUtils.addSprite(item, "item-image", "a4_"+adaptor.getShopItem(), 
            UIWidget.Pivot.Center, 2);
        sprite.transform.localPosition = ScaleUtils.scaledVector(new Vector3(-34, 18));

        // For these two usesType values a quantity label is shown unless initValue is 99. An owned
        // thing shows its own value, and an unowned one shows the type's initValue.
        if (adaptor.type.usesType == 2048
                || adaptor.type.usesType == 1024) {
            if (adaptor.type.initValue != 99) {
                string countStr = string.Empty;
                if (adaptor.thing != null) {
                    countStr = adaptor.thing.value.ToString();
                } else {
                    countStr = adaptor.type.initValue.ToString();
                }
                UILabel thingCountLabel = ScreenUtils.addLabel(item, "thing-count", 
                    outfitItemNameStyle,
                    "x" + countStr, 
                    UIWidget.Pivot.Left);
                thingCountLabel.transform.localPosition = ScaleUtils.scaledVector(new Vector3(-58, -3));
                thingCountLabel.depth = 5;
            }
        }

        string name = adaptor.getName();
        // A name containing '<' gets the blue style and has its markup removed by hyperRemove
        // before display.
        bool isStyled = name.Contains("<");
        UILabel nameLabel = ScreenUtils.addLabel(item, "thing-name", 
            !isStyled ? outfitItemNameStyle : outfitItemNameStyledStyle,
            !isStyled ? adaptor.getName() : FormatUtils.hyperRemove(adaptor.getName()),
            UIWidget.Pivot.Center);
        nameLabel.transform.localPosition = ScaleUtils.scaledVector(new Vector3(0, -28));

        nameLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
        nameLabel.SetDimensions(
            ScaleUtils.scaledPosition(120), 0);

        nameLabel.depth = 3;

        // A slot that cannot be bought now shows a lock; outside quests, the others show their
        // price from getPriceReal and getPrice.
        if (!canBuyNow) {
            sprite = ScreenUtils.addSprite(item, "image-lock", "a1_ch_slot-lock",
                UIWidget.Pivot.Center, 2);
            sprite.transform.localPosition = ScaleUtils.scaledVector(new Vector3(32, 8));
        } else if (!isQuest) {
            GameObject moneyPanel = ScreenUtils.addMoney(item, tabStyle, 
                getPriceReal(adaptor), getPrice(adaptor),
                1, false);
            moneyPanel.transform.localPosition = ScaleUtils.scaledVector(new Vector3(10, 32));
        }

        if (adaptor.type.level > 0) {
            sprite = ScreenUtils.addSprite(item, "item-level", "a1_level",
                UIWidget.Pivot.Center, 2);
            sprite.transform.localPosition = ScaleUtils.scaledVector(new Vector3(10, 40));
            UILabel level = ScreenUtils.addLabel(item, "thing-level", outfitItemNameStyle, 
                adaptor.type.level.ToString(), 
                UIWidget.Pivot.Left);
            level.transform.localPosition = ScaleUtils.scaledVector(new Vector3(23, 40));
        }
        string styleSprite = ScreenCharacter2.getStyleSprite(adaptor.type.styleId);
        if (styleSprite != null) {
            sprite = ScreenUtils.addSprite(item, "item-style", styleSprite,
                UIWidget.Pivot.Center, 2);
            sprite.transform.localPosition = ScaleUtils.scaledVector(new Vector3(54, 40));
        }

        // Shows how many rows compressData merged into this group.
        if (adaptor.getCount() > 1) {
            UILabel count = ScreenUtils.addLabel(item, "thing-count", 
                tabStyle,
                "x" + adaptor.getCount().ToString(), 
                UIWidget.Pivot.TopLeft);
            count.transform.localPosition = ScaleUtils.scaledVector(new Vector3(-62, 48));
            count.depth = 4;
        }

        OnClickAction action = item.AddComponent<OnClickAction>();
        // The click centers both grids on child thisId, so the row must still sit at that index.
        // refresh rebuilds every row, which keeps the indices current after deletions.
        int thisId = id;
        action.action = new OnClickAction.Action(() => {
            centerView.grid.GetComponent<UICenterOnChildExt>()
                .CenterOn(thisId, centerView.grid.transform.GetChild(thisId), false);
            footerView.grid.GetComponent<UICenterOnChildExt>()
                .CenterOn(thisId, footerView.grid.transform.GetChild(thisId), false);
        });
    }

    /// <summary>
    /// Outside G480 the card row spans 98% of the screen width and is 5 units taller than
    /// panelCenterH.
    /// </summary>
    private void createCenterPanel(ScreenManager _sm, GameObject parent) {
        GSize gSize = _sm.gSize;
        _center = NGUITools.AddChild(parent);
        _center.name = "Center";

        int width;
        int height;
        if (gSize == GSize.G480) {
            width = ScaleUtils.scaledPosition(80);
            height = ScaleUtils.scaledPosition(44);
        } else {
            width = (int)(ScreenUtils.screenWidth*0.98f);
            height = panelCenterH + 5;
        }
        
        Vector4 rect = new Vector4(
            ScreenUtils.screenHeight+panelStartY, 0, ScreenUtils.screenHeight + panelStartY - height, 0);
        centerView = ScreenUtils.addScrollView(_center, parent.transform, rect,
            new Vector4(0, 0, 0, 1), 1, width, height, 0, UIGrid.Arrangement.Horizontal,
            UIScrollView.Movement.Horizontal, null, null,
            UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);

        centerButtons();

        centerView.grid.gameObject.AddComponent<UICenterOnChildExt>();
    }

    private void centerButtons() {
        foreach (SCTAdaptor sct in viewData) {
            GameObject item = NGUITools.AddChild(centerView.grid.gameObject);
            item.name = "center-item";

            centerButton(sct, item, compassTypeIds.Contains(sct.type.typeId));
        }

        centerView.reposition();
    }

    /// <summary>
    /// Builds one detail card. The text block is assembled in sections: a count line, a term line,
    /// the effects and then the description. Each non-empty prefix is followed by an extra newline,
    /// which leaves a blank line between sections. Example: with a count of 3, no term and no
    /// effects, the text is "count: x3", a newline, a blank line, then the description. With only a
    /// description, no newlines are added at all.
    /// </summary>
    private void centerButton(SCTAdaptor adaptor, GameObject item, 
            bool pointer) {
        UISprite sprite;

        sprite = ScreenUtils.addSlicedSprite(item, item.name + "-bg", "a1_ch-bg",
            (int)(ScreenUtils.screenWidth * 0.97f), panelCenterH, UIWidget.Pivot.Top);
        sprite.transform.localPosition = ScaleUtils.scaledVector(new Vector3(0, -30));

        sprite = ScreenUtils.addSprite(item, "thing_bg", "a1_item-slot", 
            UIWidget.Pivot.Center);
        sprite.transform.localPosition = ScaleUtils.scaledVector(new Vector3(125, -125));

        sprite = ScreenUtils.addSprite(item, "item-image", "a4_" + adaptor.getShopItem(), 
            UIWidget.Pivot.Center, 2);
        sprite.transform.localPosition = ScaleUtils.scaledVector(new Vector3(125, -125));

        UILabel thingNameLabel = ScreenUtils.addLabel(item, "thing-name",
            outfitItemWearStyle, FormatUtils.hyper(adaptor.getName(), "4e9aff"), UIWidget.Pivot.Center);
        thingNameLabel.transform.localPosition = ScaleUtils.scaledVector(new Vector3(0, -50));
        thingNameLabel.overflowMethod = UILabel.Overflow.ResizeFreely;

        if (adaptor.type.level > 0) {
            sprite = ScreenUtils.addSprite(item, "item-level", "a1_level", 
                UIWidget.Pivot.Center, 2);
            sprite.transform.localPosition = ScaleUtils.scaledVector(new Vector3(210, -50));
            UILabel level = ScreenUtils.addLabel(item, "thing-level", outfitItemNameStyle, 
                adaptor.type.level.ToString(), 
                UIWidget.Pivot.Left);
            level.transform.localPosition = ScaleUtils.scaledVector(new Vector3(222, -50));
        }

        StringBuilder sb = new StringBuilder();
        if (adaptor.type.usesType == 2048
                || adaptor.type.usesType == 1024) {
            if (adaptor.type.initValue != 99) {
                sb
                    .Append(Localization.Get("count"))
                    .Append(": x");
                if (adaptor.thing != null) {
                    sb.Append(adaptor.thing.value);
                } else {
                    sb.Append(adaptor.type.initValue);
                }
            }
        }
        if (sb.Length > 0) {
            sb.Append("\n");
        }
        // For an owned thing the term shown is creation time plus term seconds minus the current
        // server time, so it counts down. An unowned thing shows the full term.
        if (adaptor.type.term > 0) {
            TimeSpan ts;
            if (adaptor.thing != null) {
                DateTime crTime = TimeConverter.fromJavaTimestamp(adaptor.thing.creation);
                crTime = crTime.AddSeconds(adaptor.type.term);
                ts = crTime.Subtract(TimeConverter.currentServerTime());
            } else {
                ts = TimeSpan.FromSeconds(adaptor.type.term);
            }
            string termStr = Localization.Get("term");
            sb.Append(termStr);
            sb.Append(" ");
            FormatUtils.appendInterval(sb, ts);

            sb.Append("\n");
        }
        if (sb.Length > 0) {
            sb.Append("\n");
        }
        foreach (string next in adaptor.type.effects) {
            sb.Append(next).Append("\n");
        }
        if (sb.Length > 0) {
            sb.Append("\n");
        }
        sb.Append(adaptor.getDescription());
        UILabel thingEffectsLabel = ScreenUtils.addLabel(item, "thing-effects",
            outfitItemNameDescStyle, FormatUtils.hyper(sb.ToString(),"4e9aff"), UIWidget.Pivot.Center);
        thingEffectsLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
        thingEffectsLabel.pivot = UIWidget.Pivot.TopLeft;
        thingEffectsLabel.transform.localPosition = ScaleUtils.scaledVector(new Vector3(-370, -75));
        thingEffectsLabel.SetDimensions(
            ScaleUtils.scaledPosition(450), 0);

        centerView.addDragScrollView(item.gameObject);

        // The fight effects panel compares this item with the worn one chosen in
        // createFightEffects.
        createFightEffects(ScreenManager.Instance, item, adaptor);

        createActionButtons(item, adaptor, pointer);

        {
            int durabilityMax = adaptor.getDurabilityMax();
            // The bar fraction is computed in float by the 1f factor; for example, 30 of 120 gives
            // 0.25 and the text "30 / 120".
            if (durabilityMax > 0) {
                UILabel durabilityLabel = ScreenUtils.addLabelLocalized(item.gameObject, "durabilityItem", tabStyle,
                        "durability:",
                        UIWidget.Pivot.Center);
                durabilityLabel.transform.localPosition = ScaleUtils.scaledVector(new Vector3(228, -90));
                ProgressBarControl pb = ScreenUtils.addProgressBar(item.gameObject, "a1_progressbar-border-thin-small",
                        ScaleUtils.scaledPosition(119),
                        ScaleUtils.scaledPosition(18), 2,
                        "a1_progressbar-durability", UIProgressBar.FillDirection.LeftToRight,
                        1f * adaptor.getDurabilityCurrent() / durabilityMax,
                        outfitItemBarStyle, adaptor.getDurabilityCurrent()+" / "+durabilityMax);
                pb.gameObject.transform.localPosition = ScaleUtils.scaledVector(new Vector3(320, -90, 0));
            }
            // The "price:" caption is omitted for quests, but the money object below is added in
            // every mode.
            if (!isQuest) {
                thingNameLabel = ScreenUtils.addLabel(item, "label-price", 
                    outfitItemNameStyle, Localization.Get("price:"), UIWidget.Pivot.Left);
                thingNameLabel.transform.localPosition = 
                    ScaleUtils.scaledVector(new Vector3(200, -68));
            }
            GameObject costObject = ScreenUtils.addMoney(item, tabStyle, 
                    getPriceReal(adaptor), getPrice(adaptor));
            costObject.transform.localPosition = ScaleUtils.scaledVector(new Vector3(245, -68));
        }
    }

    /// <summary>
    /// Starts from the type's second cost entry, which is what SHOW mode returns. BUY and SELL ask
    /// the shop instead, and REPAIR returns 0.
    /// </summary>
    private int getPriceReal(SCTAdaptor adaptor) {
        int result = adaptor.type.cost[1];
        if (mode == Mode.BUY) {
            result = shop.priceBuyReal(adaptor.type);
        } else if (mode == Mode.SELL) {
            result = shop.priceSellReal(adaptor.type);
        } else if (mode == Mode.REPAIR) {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Starts from the first cost entry. In REPAIR mode the operations run left to right in integer
    /// arithmetic before RepairRate is applied, so the division truncates. Example: cost 100, max
    /// 40 and current 25 give 100 * 15 = 1500, then 1500 / 80 = 18, then 18 times RepairRate.
    /// REPAIR needs adaptor.thing set and a non-zero durabilityMax.
    /// </summary>
    private int getPrice(SCTAdaptor adaptor) {
        int result = adaptor.type.cost[0];
        if (mode == Mode.BUY) {
            result = shop.priceBuyGame(adaptor.type);
        } else if (mode == Mode.SELL) {
            result = shop.priceSellGame(adaptor.type);
        } else if (mode == Mode.REPAIR) {
            UserState us = UserState.Instance;
            result = (int)(
                adaptor.type.cost[0]
                * (adaptor.type.durabilityMax - adaptor.thing.durabilityCurrent)
                / (2 * adaptor.type.durabilityMax)
                * us.RepairRate
            );
        }
        return result;
    }

    public enum ButtonType { BUY, BUY_WEAR, WEAR, UNWEAR, REPAIR, SELL, LOCKED, VOID }

    /// <summary>
    /// Chooses a left and a right button kind and a click action for each, with this precedence:
    /// quest, then SELL mode, then buyable, then wearable, then the unwear case. Left-slot
    /// rendering: VOID draws nothing, LOCKED draws a lock sprite, and every other kind draws a
    /// labelled button. Right-slot rendering is the same, except that SELL is never drawn there and
    /// REPAIR is drawn only when canRepairNow is true.
    /// </summary>
    private void createActionButtons(GameObject parent, SCTAdaptor adaptor, 
            bool pointer) {
        bool canBuy = adaptor.isCanBuy();
        bool canBuyNow = adaptor.isCanBuyNow();
        bool canWear = adaptor.isCanWear();
        bool canWearNow = adaptor.isCanWearNow();
        bool canRepairNow = adaptor.isCanRepairNow();

        ButtonType l;
        OnClickAction.Action al;
        ButtonType r;
        OnClickAction.Action ar;
        if (isQuest) {
            l = ButtonType.VOID;
            al = new OnClickAction.Action(adaptor.actionVoid);
            r = ButtonType.VOID;
            ar = new OnClickAction.Action(adaptor.actionVoid);
        } else if (this.mode == Mode.SELL) {
            l = ButtonType.SELL;
            al = new OnClickAction.Action(adaptor.actionSell);
            r = ButtonType.SELL;
            ar = new OnClickAction.Action(adaptor.actionVoid);
        } else if (canBuy) {
            if (canBuyNow) {
                l = ButtonType.BUY_WEAR;
                al = new OnClickAction.Action(adaptor.actionBuyWear);
                r = ButtonType.BUY;
                ar = new OnClickAction.Action(adaptor.actionBuy);
            } else {
                l = ButtonType.LOCKED;
                al = new OnClickAction.Action(adaptor.actionVoid);
                r = ButtonType.LOCKED;
                ar = new OnClickAction.Action(adaptor.actionVoid);
            }
        } else if (canWear) {
            if (canWearNow) {
                l = ButtonType.WEAR;
                al = new OnClickAction.Action(adaptor.actionWear);
                r = ButtonType.REPAIR;
                if (canRepairNow) {
                    ar = new OnClickAction.Action(adaptor.actionRepair);
                } else {
                    ar = new OnClickAction.Action(adaptor.actionVoid);
                }
            } else {
                l = ButtonType.LOCKED;
                al = new OnClickAction.Action(adaptor.actionVoid);
                r = ButtonType.REPAIR;
                if (canRepairNow) {
                    ar = new OnClickAction.Action(adaptor.actionRepair);
                } else {
                    ar = new OnClickAction.Action(adaptor.actionVoid);
                } 
            }
        } else {
            l = ButtonType.UNWEAR;
            al = new OnClickAction.Action(adaptor.actionUnwear);
            r = ButtonType.REPAIR;
            if (canRepairNow) {
                ar = new OnClickAction.Action(adaptor.actionRepair);
            } else {
                ar = new OnClickAction.Action(adaptor.actionVoid);
            }
        }

        if (l == ButtonType.VOID) {
            ;
        } else if (l == ButtonType.LOCKED) {
            UISprite lock2 = ScreenUtils.addSprite(
                parent, "l_lock", "a1_ch_slot-lock", UIWidget.Pivot.Center);
            lock2.gameObject.transform.localPosition =
                ScaleUtils.scaledVector(new Vector3(210, -335));
        } else {
            ImageButtonControl button1 = ScreenUtils.addImageSlicedButton(
                    parent, "buttonLeft", "a1_button-scale", "a1_button-scale-selected",
                    ScaleUtils.scaledPosition(100), ScaleUtils.scaledPosition(50));
            button1.gameObject.transform.localPosition =
                ScaleUtils.scaledVector(new Vector3(210, -335));
            button1.uisprite.depth = 1;
            UILabel button1Label = ScreenUtils.BAddLabel(button1, buttonStyle,
                getButtonLabel(l),
                UIWidget.Pivot.Center,
                ScaleUtils.scaledVector(new Vector3(0, 0, 0)),
                UILabel.Overflow.ResizeFreely);
            button1Label.overflowMethod = UILabel.Overflow.ResizeHeight;
            button1Label.SetDimensions(
                ScaleUtils.scaledPosition(90), 0);
            
            OnClickAction action3 = button1.gameObject.AddComponent<OnClickAction>();
            action3.action = al;
            // The compass arrow goes on the Buy-and-wear button only, and only for rows whose type
            // is compass-marked.
            if (l == ButtonType.BUY_WEAR) {
                if (pointer) {
                    CompassArrow.SHOP_ITEM.point(button1.gameObject, button1.gameObject);
                }
            }
        }

        if (r == ButtonType.VOID) {
            ;
        } else if (r == ButtonType.LOCKED) {
            UISprite lock2 = ScreenUtils.addSprite(
                parent, "r_lock", "a1_ch_slot-lock", UIWidget.Pivot.Center);
            lock2.gameObject.transform.localPosition =
                ScaleUtils.scaledVector(new Vector3(330, -335));
        } else if ((r == ButtonType.REPAIR && canRepairNow) || r != ButtonType.REPAIR) {
            if (r != ButtonType.SELL) {
                ImageButtonControl button2 = ScreenUtils.addImageSlicedButton(
                        parent, "buttonRight", "a1_button-scale", "a1_button-scale-selected",
                        ScaleUtils.scaledPosition(100), ScaleUtils.scaledPosition(50));
                button2.gameObject.transform.localPosition =
                    ScaleUtils.scaledVector(new Vector3(330, -335));
                button2.uisprite.depth = 1;
                UILabel button2Label = ScreenUtils.BAddLabel(button2, buttonStyle,
                    getButtonLabel(r),
                    UIWidget.Pivot.Center,
                    ScaleUtils.scaledVector(new Vector3(0, 0, 0)),
                    UILabel.Overflow.ResizeFreely);
                button2Label.overflowMethod = UILabel.Overflow.ResizeHeight;
                button2Label.SetDimensions(
                    ScaleUtils.scaledPosition(90), 0);
                
                OnClickAction action4 = button2.gameObject.AddComponent<OnClickAction>();
                action4.action = ar;
            }
        }
    }

    /// <summary>
    /// LOCKED and VOID have no label and map to an empty string.
    /// </summary>
    private string getButtonLabel(ButtonType bt) {
        if (bt == ButtonType.BUY) {
            return Localization.Get("Buy");
        } else if (bt == ButtonType.BUY_WEAR) {
            return Localization.Get("Buy_and_wear");
        } else if (bt == ButtonType.WEAR) {
            return Localization.Get("Wear");
        } else if (bt == ButtonType.UNWEAR) {
            return Localization.Get("Unwear");
        } else if (bt == ButtonType.REPAIR) {
            return Localization.Get("repair");
        } else if (bt == ButtonType.SELL) {
            return Localization.Get("Sell");
        } else {
            return string.Empty;
        }
    }

    /// <summary>
    /// Maps a button kind to the matching adaptor action; SELL, LOCKED and VOID all map to
    /// actionVoid here.
    /// </summary>
    private OnClickAction.Action getButtonAction(ButtonType bt, SCTAdaptor adaptor) {
        if (bt == ButtonType.BUY) {
            return new OnClickAction.Action(adaptor.actionBuy);
        } else if (bt == ButtonType.BUY_WEAR) {
            return new OnClickAction.Action(adaptor.actionBuyWear);
        } else if (bt == ButtonType.WEAR) {
            return new OnClickAction.Action(adaptor.actionWear);
        } else if (bt == ButtonType.UNWEAR) {
            return new OnClickAction.Action(adaptor.actionUnwear);
        } else if (bt == ButtonType.REPAIR) {
            return new OnClickAction.Action(adaptor.actionRepair);
        } else {
            return new OnClickAction.Action(adaptor.actionVoid);
        }
    }

    /// <summary>
    /// Lays out the fight effects panel. HEI is eight row offsets, so in G480 with unscaled values
    /// it is -(-18) * 8 = 144. In BUY mode, for usesType values outside the listed set, the
    /// comparison item is the first thing currently worn with the same usesType, if there is one.
    /// Otherwise the comparison item is currentWearedThing.
    /// </summary>
    private FightEffectsThingPanel createFightEffects(ScreenManager _sm, GameObject parent, SCTAdaptor adaptor) {
        int XS, YS, WID, HEI, OffHEI, capWID, posY;
        GSize gSize = _sm.gSize;
        float percentage;
        if (gSize == GSize.G480) {
            XS = ScaleUtils.scaledPosition(10);
            YS = ScaleUtils.scaledPosition(94);
            OffHEI = -ScaleUtils.scaledPosition(18);
            WID = ScaleUtils.scaledPosition(140);
            HEI = -OffHEI * 8;
            capWID = ScaleUtils.scaledPosition(138);
            posY = ScaleUtils.scaledPosition(19);
            percentage = 6.4f;
        } else {
            XS = ScaleUtils.scaledPosition(200);
            YS = -ScaleUtils.scaledPosition(305);
            YS = -ScaleUtils.scaledPosition(110);
            OffHEI = -ScaleUtils.scaledPosition(26);
            WID = ScaleUtils.scaledPosition(233);
            HEI = -OffHEI * 8;
            capWID = ScaleUtils.scaledPosition(230);
            posY = ScaleUtils.scaledPosition(26);
            percentage = 7.7f;
        }
        
        SCTAdaptor wear = currentWearedThing;
        if (mode == Mode.BUY 
                && adaptor.type.usesType != 2048
                && adaptor.type.usesType != 1024
                && adaptor.type.usesType != 8
                && adaptor.type.usesType != 32
                && adaptor.type.usesType != 32768
        ) {
            List<PacketThing> thingList
                = CharacterState.Instance.getThingByUsesTypeWeared(adaptor.type.usesType);
            if (thingList.Count > 0) {
                wear = new SCTAdaptor(thingList[0]);
            }
        }

        FightEffectsThingPanel result = new FightEffectsThingPanel(
            parent,
            fightEffectStyle,
            XS, YS, WID, HEI,
            UIWidget.Pivot.Top,
            percentage, OffHEI,
            capWID, posY, true, false, adaptor, wear
        );

        return result;
    }

    private void setSpriteName(GameObject slotGo, string spriteName) {
        UISprite spriteSlot = slotGo.GetComponent<UISprite>();
        spriteSlot.spriteName = spriteName;
    }

    public enum Mode { BUY=1, SELL=2, SHOW=3, REPAIR=4 }

    /// <summary>
    /// Stops every coroutine on the ScreenManager and destroys the 3D preview. When wearedChanged
    /// is set, it sends the worn ids before the base class handles going back.
    /// </summary>
    public override void onBackPressed() {
        ScreenManager.Instance.StopAllCoroutines();
        if (object3d != null) {
            UnityEngine.Object.Destroy(object3d);
            object3d = null;
        }

        if (wearedChanged) {
            NetworkManagerAsync.instance.sendThingWeared(CharacterState.Instance.getWearedIds());
        }

        base.onBackPressed();
    }

    /// <summary>
    /// A wear or unwear can change how every row looks, since the slot background depends on
    /// isWeared, so every row is rebuilt in place here and not just the one that changed.
    /// </summary>
    public void updateState(SCTAdaptor adaptor, bool wear) {
        ScreenCharacter2.setWearedChanged();
        if (wear) {
            currentWearedThing = adaptor;
        } else {
            currentWearedThing = new SCTAdaptor();
        }
        int index = 0;
        foreach (SCTAdaptor sct in viewData) {
            updateStateItems(sct, index);
            index++;
        }
        footerCOC.RecenterSelect();
    }

    /// <summary>
    /// Rebuilds only the given adaptor's row; its index is looked up in viewData, and nothing
    /// happens if it is not found.
    /// </summary>
    public void updateState(SCTAdaptor adaptor) {
        updateStateItems(adaptor, -1);
    }

    /// <summary>
    /// In a group, only the count goes down. A row removed goes from viewDataSrc too. Removing the
    /// last row leaves the screen, and refresh is not called. When the filter has no row left, the
    /// screen is built again under ALL. Otherwise refresh rebuilds the rows from the current
    /// viewData without reapplying the filter.
    /// </summary>
    public void deleteItem(SCTAdaptor adaptor) {
        if (adaptor.getCount() > 1) {
            adaptor.deleteOneFromGroup();
        } else {
            // Stops the deleted row from remaining the worn reference.
            if (adaptor == currentWearedThing) {
                currentWearedThing = new SCTAdaptor();
            }
            // Under ALL, viewData and viewDataSrc are the same list, so the Remove that follows
            // finds nothing more to remove.
            int index = viewData.IndexOf(adaptor);
            viewData.RemoveAt(index);
            viewDataSrc.Remove(adaptor);
            if (viewDataSrc.Count == 0) {
                ScreenManager.Instance.showPreviousScreen();
                return;
            }
            if (viewData.Count == 0) {
                tabFilter = TabFilter.ALL;
                applyFilterTab();
                ScreenManager.Instance.refreshIfCurrent(this);
                return;
            }
        }
        refresh(false);
    }

    /// <summary>
    /// With index0 below zero, the row is located by IndexOf. The center and footer children at
    /// that index are emptied and refilled in the same GameObjects, so their grid positions stay
    /// unchanged.
    /// </summary>
    private void updateStateItems(SCTAdaptor adaptor, int index0) {
        int index = index0;
        if (index < 0) {
            index = viewData.IndexOf(adaptor);
            Debug.Log("updateStateItems startIndex0=-1"+index);
        }
        if (index > -1) {
            Transform c = centerView.grid.transform.GetChild(index);
            removeAllChilds(c);
            centerButton(adaptor, c.gameObject, compassTypeIds.Contains(adaptor.type.typeId));

            Transform f = footerView.grid.transform.GetChild(index);
            removeAllChilds(f);
            footerButton(f.gameObject, adaptor, index, compassTypeIds.Contains(adaptor.type.typeId));

            footerCOC.RecenterSelect();
        }
    }

    /// <summary>
    /// Destroys every child GameObject of tr, walking from the last child down to the first.
    /// </summary>
    private void removeAllChilds(Transform tr) {
        int count = tr.childCount;
        for (int itr = count - 1; itr >= 0; itr--) {
            UnityEngine.Object.Destroy(tr.GetChild(itr).gameObject);
        }
    }

    /// <summary>
    /// Returns null unless the stored adaptor reports isValid.
    /// </summary>
    public PacketThing getCurrentWeared() {
        if (currentWearedThing.isValid()) {
            return currentWearedThing.thing;
        }
        return null;
    }

    public int getSlotIndex() {
        return currentWearedThingIndex;
    }

    GameObject selectedSlotGo;

    List<KeyValuePair<PacketThing, UILabel>> wearedPairs;

    bool wearedChanged;

    PacketThing selectedThing;
    UILabel selectedLabel;
    ProgressBarControl selectedProgressBar;

    Style tabStyle;
    Style buttonStyle;
    
    private Style fightEffectStyle;

    private Style outfitItemNameStyle;
    private Style outfitItemNameDescStyle;
    private Style outfitItemNameStyledStyle;
    private Style outfitItemBarStyle;
    private Style outfitItemWearStyle;
    
    /// <summary>
    /// Emptied in show unless the screen is opened over ScreenShopItem.
    /// </summary>
    private List<PacketThing> wornThings = new List<PacketThing>();

    /// <summary>
    /// In quest mode the filter tabs are not built, the footer shows no money, the price caption is
    /// omitted and both action slots are VOID.
    /// </summary>
    private bool isQuest = false;

    /// <summary>
    /// Types that get a compass arrow. Rows of these types are moved to the front in setData and
    /// marked in both grids.
    /// </summary>
    private List<int> compassTypeIds;
}
