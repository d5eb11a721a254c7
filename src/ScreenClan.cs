/*
 * Builds and drives the clan screen through one shared instance. show picks font styles for the
 * screen size. create then lays out the help button, the clan name, the background and the fixed
 * buttons, and filter rebuilds the content area for whichever of the four tabs is active. Tab
 * clicks go through showTab, which moves the highlight and calls filter again; filter first
 * destroys everything the previous build left, so each build starts empty. Clan data comes from
 * ClanManager.Instance and is changed locally before the matching NetworkManagerAsync request is
 * sent, for leaving or rejoining, paying into the treasury, assigning foremen and buying totem
 * levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenClan : ScreenParent
{
    /// <summary>
    /// Tab values are cast to int and used as indexes into buttons, so this order must match the
    /// order createButtons fills that array: LAND 0, LIST 1, TREASURY 2, TOTEM 3.
    /// </summary>
    private enum Tab
    {
        LAND,
        LIST,
        TREASURY,
        TOTEM
    }

    /// <summary>
    /// Read by filter and setFilterActive to decide what to build and which left button to
    /// highlight. The static show resets it to LIST before every opening.
    /// </summary>
    private ScreenClan.Tab activeTab;

    /// <summary>
    /// Scroll view that holds the rows of the LIST, LAND and TOTEM tabs. filter destroys and
    /// recreates it on every rebuild and leaves it null on the TREASURY tab, which draws its
    /// content straight onto the background.
    /// </summary>
    private ScrollView view;

    /// <summary>
    /// Content root of every tab: filter anchors headers and the scroll view to it and deletes all
    /// of its children before each rebuild.
    /// </summary>
    private UISprite background;

    private Style style;

    private Style locationStyle;

    private Style titleStyle;

    private Style buttonLeftStyle;

    private Style buttonBottomStyle;

    private Style buttonRatingStyle;

    private ClanManager clan;

    /// <summary>
    /// The four left tab buttons, indexed by Tab value and filled by createButtons; setFilterActive
    /// walks all of them.
    /// </summary>
    private ImageButtonControl[] buttons = new ImageButtonControl[4];

    /// <summary>
    /// Shares its bottom-right spot with cancelLeaveButton; updateLeaveButtons keeps exactly one of
    /// the two active.
    /// </summary>
    private ImageButtonControl leaveButton;

    private ImageButtonControl cancelLeaveButton;

    /// <summary>
    /// Number of members with MASTER status. fillLst counts it and the foreman toggle handlers keep
    /// it current; comparing it with MaxMastersCount decides when the free toggles are greyed out
    /// or restored.
    /// </summary>
    private int foremanCount;

    /// <summary>
    /// One entry per foreman toggle made by fillLst, so the toggles can be disabled or enabled
    /// together. Members who get no toggle are not in the list.
    /// </summary>
    private List<ScreenClan.ForemanTab> foremanTabs;

    /// <summary>
    /// Exists only after the TREASURY tab has been built; updatePurseLabel writes the purse amount
    /// into it.
    /// </summary>
    private UILabel purseLabel;

    private ImageButtonControl purseButton;

    private ImageButtonControl buyTotemButton;

    /// <summary>
    /// Set once by the static constructor and never reassigned, so every static entry point and
    /// button callback works on this same object.
    /// </summary>
    private static readonly ScreenClan _instance;

    public static ScreenClan Instance
    {
        get
        {
            return ScreenClan._instance;
        }
    }

    /// <summary>
    /// Runs before the first use of Instance and creates the single screen object.
    /// </summary>
    static ScreenClan()
    {
        ScreenClan._instance = new ScreenClan();
    }

    public ScreenClan()
    {
    }

    /// <summary>
    /// Styles are assigned before create because create, createButtons and filter pass them to
    /// every label they add. The G480 size gets smaller fonts: 16 against 20 for titles, 14 against
    /// 18 for body text, and 18 against 24 for left and bottom buttons.
    /// </summary>
    public override void show(ScreenManager _sm)
    {
        this.screenName = Localization.Get("Clan");
        base.show(_sm);
        if (_sm.gSize == GSize.G480)
        {
            this.titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.buttonLeftStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.buttonBottomStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.buttonRatingStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.locationStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            this.titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.buttonLeftStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.buttonBottomStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.buttonRatingStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
            this.locationStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        this.create(_sm);
    }

    /// <summary>
    /// Static entry point. It always opens on the member list, then announces a leave that is still
    /// pending.
    /// </summary>
    public static void show()
    {
        ScreenClan.Instance.activeTab = ScreenClan.Tab.LIST;
        ScreenClan.Instance.show(ScreenManager.Instance);
        // Read only after show, because create is what assigns this.clan. A nonzero timestamp
        // means a leave is pending; TimeConverter.fromJavaTimestamp converts the server value
        // before the dialog gets it.
        long leaveServerTimestamp = ScreenClan.Instance.clan.LeaveServerTimestamp;
        if (leaveServerTimestamp != 0L)
        {
            ScreenMsgBox.showDelayedClanLeftDialog(TimeConverter.fromJavaTimestamp(leaveServerTimestamp));
        }
    }

    /// <summary>
    /// Dropping the reference keeps the next filter from destroying a scroll view left over from an
    /// earlier showing; create builds a fresh one.
    /// </summary>
    public override void hide(ScreenManager sm)
    {
        base.hide(sm);
        this.view = null;
    }

    /// <summary>
    /// Back always leads to the location screen, not to whatever screen came before.
    /// </summary>
    public override void onBackPressed()
    {
        ScreenLocation.Instance.show(ScreenManager.Instance);
    }

    /// <summary>
    /// Places the panel, the help button, the clan name and the background, then hands off to
    /// createButtons and filter. num is the clan name's vertical offset, num1 and num2 position the
    /// help button from the top left, and vector4 gives the background's anchor insets for each
    /// screen size.
    /// </summary>
    private void create(ScreenManager _sm)
    {
        UIPanel uIPanel = _sm._panel;
        GSize gSize = _sm.gSize;
        this.clan = ClanManager.Instance;
        int num;
        int num1;
        int num2;
        Vector4 vector4;
        if (gSize != GSize.G480)
        {
            num = -ScaleUtils.scaledPosition(90);
            num1 = ScaleUtils.scaledPosition(31);
            num2 = -ScaleUtils.scaledPosition(78);
            vector4 = ScaleUtils.scaledVector(new Vector4(-113f, 220f, 111f, -30f));
        }
        else
        {
            num = -ScaleUtils.scaledPosition(45);
            num1 = ScaleUtils.scaledPosition(33);
            num2 = -ScaleUtils.scaledPosition(60);
            vector4 = ScaleUtils.scaledVector(new Vector4(-83f, 150f, 67f, -15f));
        }
        // Everything on this screen is parented under this panel at depth 1.
        this.panelScreen = ScreenUtils.addPanel(uIPanel.gameObject, "panel", -1);
        this.panelScreen.depth = 1;
        ImageButton2Control imageButton2Sprite = ScreenUtils.addImageButton2Sprite(this.panelScreen.gameObject, "help", "a1_help-bg", "a1_help-bg-selected", "a1_help-icon", Vector3.zero);
        imageButton2Sprite.sprite.depth = 1;
        imageButton2Sprite.sprite2.depth = 2;
        ScreenUtils.setPosition(imageButton2Sprite.gameObject, UIWidget.Pivot.TopLeft, new Vector3((float)num1, (float)num2, 0f));
        // The help button opens the support screen on the clan topic with the same ScreenManager
        // that showed this screen.
        imageButton2Sprite.button.addClickEvent(() => {
            ScreenSupportItem.Instance.setContent("Clans", "support_clan");
            ScreenSupportItem.Instance.show(_sm);
        });
        UILabel uILabel = ScreenUtils.addLabel(this.panelScreen.gameObject, "clanName", this.titleStyle, this.clan.Name, UIWidget.Pivot.Center, 0);
        uILabel.transform.localPosition = new Vector3(0f, (float)num);
        UISprite uISprite = ScreenUtils.addSlicedSprite(this.panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        this.background = uISprite;
        AnchorsUtils.unified(uISprite, this.panelScreen.transform, vector4);
        // Gives the background a collider that matches its widget.
        NGUITools.AddWidgetCollider(uISprite.gameObject);
        // createButtons must run before filter: filter's first step uses buyTotemButton, and both
        // rely on background having been set just above.
        this.createButtons(this.panelScreen.gameObject, gSize);
        this.filter(gSize);
    }

    /// <summary>
    /// Builds the rating button, the column of four tab buttons plus the buy-totem slot, and the
    /// bottom row of Leave/Re-enter, Robberies and Chat. num and num1 are the width and height
    /// shared by all these buttons, num2 and num3 the right and bottom margins, num4 and num5 the
    /// rating button size, vector3 the column offset and x the rating button offset.
    /// </summary>
    private void createButtons(GameObject _parent, GSize gSize)
    {
        ImageButtonControl imageButtonControl;
        int num;
        int num1;
        int num2;
        int num3;
        int num4;
        int num5;
        Vector3 vector3;
        Vector3 x;
        if (gSize != GSize.G480)
        {
            num = ScaleUtils.scaledPosition(185);
            num1 = ScaleUtils.scaledPosition(64);
            num2 = ScaleUtils.scaledPosition(123);
            num3 = ScaleUtils.scaledPosition(70);
            num4 = ScaleUtils.scaledPosition(197);
            num5 = ScaleUtils.scaledPosition(38);
            vector3 = ScaleUtils.scaledVector(new Vector3(122f, -110f));
            x = ScaleUtils.scaledVector(new Vector3(-130f, -94f));
        }
        else
        {
            num = ScaleUtils.scaledPosition(132);
            num1 = ScaleUtils.scaledPosition(42);
            num2 = ScaleUtils.scaledPosition(70);
            num3 = ScaleUtils.scaledPosition(40);
            num4 = ScaleUtils.scaledPosition(127);
            num5 = ScaleUtils.scaledPosition(31);
            vector3 = ScaleUtils.scaledVector(new Vector3(81f, -90f));
            x = ScaleUtils.scaledVector(new Vector3(-78f, -68f));
        }
        // The rating button sits at the top right and opens the clan entry in the top list.
        imageButtonControl = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", num4, num5, this.buttonRatingStyle, FormatUtils.localizeFormat("rating_format", new object[] { this.clan.Rating }), false, UIWidget.Pivot.Center, Vector3.zero);
        imageButtonControl.uisprite.depth = 2;
        imageButtonControl.label.depth = 3;
        ScreenUtils.addAnchorWithPixelOffset(imageButtonControl.gameObject, null, x, UIAnchor.Side.TopRight);
        imageButtonControl.button.addClickEvent(() => ScreenTop.showMyClan());
        // Container anchored to the top left; its child "Offset" shifts the whole column by
        // vector3, so the buttons can be placed with simple vertical steps.
        GameObject gameObject = NGUITools.AddChild(_parent);
        gameObject.name = "buttons";
        ScreenUtils.addAnchor(gameObject, null, Vector2.zero, UIAnchor.Side.TopLeft);
        GameObject gameObject1 = NGUITools.AddChild(gameObject);
        gameObject1.name = "Offset";
        gameObject1.transform.localPosition = vector3;
        // The first center is half a button height below the offset and each next button is one
        // full height lower, so the buttons touch without gaps. With num1 = 42 unscaled the
        // centers fall at -21, -63, -105, -147 and -189 for the buy-totem slot.
        int num7 = -num1 / 2;
        imageButtonControl = ScreenUtils.addImageSlicedButton(gameObject1, "item", "a1_button-scale", "a1_button-scale-selected", num, num1, this.buttonLeftStyle, "property", UIWidget.Pivot.Center, Vector3.zero);
        imageButtonControl.gameObject.transform.localPosition = new Vector3(0f, (float)num7);
        this.buttons[0] = imageButtonControl;
        imageButtonControl.button.addClickEvent(() => this.showTab(ScreenClan.Tab.LAND));
        num7 = num7 - num1;
        imageButtonControl = ScreenUtils.addImageSlicedButton(gameObject1, "item", "a1_button-scale", "a1_button-scale-selected", num, num1, this.buttonLeftStyle, "list", UIWidget.Pivot.Center, Vector3.zero);
        imageButtonControl.gameObject.transform.localPosition = new Vector3(0f, (float)num7);
        this.buttons[1] = imageButtonControl;
        imageButtonControl.button.addClickEvent(() => this.showTab(ScreenClan.Tab.LIST));
        num7 = num7 - num1;
        imageButtonControl = ScreenUtils.addImageSlicedButton(gameObject1, "item", "a1_button-scale", "a1_button-scale-selected", num, num1, this.buttonLeftStyle, "treasury", UIWidget.Pivot.Center, Vector3.zero);
        imageButtonControl.gameObject.transform.localPosition = new Vector3(0f, (float)num7);
        this.buttons[2] = imageButtonControl;
        imageButtonControl.button.addClickEvent(() => this.showTab(ScreenClan.Tab.TREASURY));
        num7 = num7 - num1;
        imageButtonControl = ScreenUtils.addImageSlicedButton(gameObject1, "item", "a1_button-scale", "a1_button-scale-selected", num, num1, this.buttonLeftStyle, "totem", UIWidget.Pivot.Center, Vector3.zero);
        imageButtonControl.gameObject.transform.localPosition = new Vector3(0f, (float)num7);
        this.buttons[3] = imageButtonControl;
        imageButtonControl.button.addClickEvent(() => this.showTab(ScreenClan.Tab.TOTEM));
        num7 = num7 - num1;
        // Fifth slot of the column. Its label stays empty until updateTotemButton fills it, and
        // filter decides on each rebuild whether it is shown.
        this.buyTotemButton = ScreenUtils.addImageSlicedButton(gameObject1, "item", "a1_button-scale", "a1_button-scale-selected", num, num1, this.buttonLeftStyle, string.Empty, false, UIWidget.Pivot.Center, Vector3.zero);
        this.buyTotemButton.gameObject.transform.localPosition = new Vector3(0f, (float)num7);
        this.buyTotemButton.button.addClickEvent(new EventDelegate.Callback(this.showBuyTotemDialog));
        // Leave and Re-enter are placed at the same bottom-right position; updateLeaveButtons
        // shows only the one that fits the pending-leave state.
        this.leaveButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", num, num1, this.buttonBottomStyle, "leave_clan", UIWidget.Pivot.Center, Vector3.zero);
        ScreenUtils.setPosition(this.leaveButton.gameObject, UIWidget.Pivot.BottomRight, new Vector3((float)(-num2), (float)num3));
        this.leaveButton.button.addClickEvent(() => {
            // clanLeft runs only if the user confirms the dialog.
            ScreenMsgBox.showLeaveClanDialog(new Action(this.clanLeft));
        });
        this.cancelLeaveButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", num, num1, this.buttonBottomStyle, "reenter_clan", UIWidget.Pivot.Center, Vector3.zero);
        ScreenUtils.setPosition(this.cancelLeaveButton.gameObject, UIWidget.Pivot.BottomRight, new Vector3((float)(-num2), (float)num3));
        this.cancelLeaveButton.button.addClickEvent(new EventDelegate.Callback(this.clanLeftCancel));
        this.updateLeaveButtons();
        // num8 is the distance from the right margin: Robberies sits one button width left of
        // Leave and Chat two widths left. With num = 132 and num2 = 70, their x offsets are -202
        // and -334.
        int num8 = num;
        imageButtonControl = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", num, num1, this.buttonBottomStyle, "Robberies", UIWidget.Pivot.Center, Vector3.zero);
        ScreenUtils.setPosition(imageButtonControl.gameObject, UIWidget.Pivot.BottomRight, new Vector3((float)(-num2 - num8), (float)num3));
        // The robbery screen opens only through the callback handed to
        // checkInTournamentAndFightConstrain.
        imageButtonControl.button.addClickEvent(() => this.checkInTournamentAndFightConstrain(new Action(this.showRobberyScreen)));
        num8 = num8 + num;
        imageButtonControl = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", num, num1, this.buttonBottomStyle, "Chat", UIWidget.Pivot.Center, Vector3.zero);
        ScreenUtils.setPosition(imageButtonControl.gameObject, UIWidget.Pivot.BottomRight, new Vector3((float)(-num2 - num8), (float)num3));
        imageButtonControl.button.addClickEvent(new EventDelegate.Callback(ScreenChat.showClan));
        // The chat icon is anchored to the left side of the button's label, so it follows the
        // label whatever the text length.
        GameObject gameObject2 = ScreenUtils.addSprite(imageButtonControl.gameObject, "a2_chat", "a1_button-chat", UIWidget.Pivot.Right, 2).gameObject;
        ScreenUtils.addAnchor(gameObject2, imageButtonControl.label.gameObject, Vector2.zero, UIAnchor.Side.Left);
        // Highlights the button of the tab that filter is about to build.
        this.setFilterActive((int)this.activeTab);
    }

    private void showRobberyScreen()
    {
        ScreenClanRobbery.Instance.show(ScreenManager.Instance);
    }

    /// <summary>
    /// Clears the clan id locally and leaves the screen before telling the server; false in
    /// sendClanLeave marks a leave request.
    /// </summary>
    private void clanLeft()
    {
        this.clan.Id = 0;
        ScreenManager.Instance.showPreviousScreen();
        NetworkManagerAsync.instance.sendClanLeave(false);
    }

    /// <summary>
    /// Clearing the timestamp first lets updateLeaveButtons swap back to the Leave button right
    /// away. true in the same request marks the cancel.
    /// </summary>
    private void clanLeftCancel()
    {
        this.clan.LeaveServerTimestamp = 0L;
        this.updateLeaveButtons();
        NetworkManagerAsync.instance.sendClanLeave(true);
    }

    private void updateLeaveButtons()
    {
        // Zero means no leave is pending, so Leave is shown; any other value shows Re-enter
        // instead.
        bool leaveServerTimestamp = this.clan.LeaveServerTimestamp == 0L;
        NGUITools.SetActive(this.leaveButton.gameObject, leaveServerTimestamp);
        NGUITools.SetActive(this.cancelLeaveButton.gameObject, !leaveServerTimestamp);
    }

    /// <summary>
    /// activeTab must be set before both calls, since setFilterActive and filter both read it.
    /// </summary>
    private void showTab(ScreenClan.Tab tab)
    {
        this.activeTab = tab;
        this.setFilterActive((int)this.activeTab);
        this.filter(ScreenManager.Instance.gSize);
    }

    /// <summary>
    /// The selected button gets the selected sprite and loses its collider, so clicking the current
    /// tab again does nothing. Every other button is restored to the normal sprite with its
    /// collider on. A cur outside 0 to 3 leaves no button selected.
    /// </summary>
    private void setFilterActive(int cur)
    {
        for (int i = 0; i < this.buttons.Length; i++)
        {
            ImageButtonControl imageButtonControl = this.buttons[i];
            if (i != cur)
            {
                BoxCollider component = imageButtonControl.gameObject.GetComponent<BoxCollider>();
                component.enabled = true;
                imageButtonControl.uisprite.spriteName = "a1_button-scale";
            }
            else
            {
                BoxCollider boxCollider = imageButtonControl.gameObject.GetComponent<BoxCollider>();
                boxCollider.enabled = false;
                imageButtonControl.uisprite.spriteName = "a1_button-scale-selected";
            }
        }
    }

    /// <summary>
    /// Rebuilds the content area for activeTab. It first clears the background's children and the
    /// old scroll view, then creates a new scroll view unless the tab is TREASURY, adds an "item"
    /// holder for headers, and fills the tab. The tab branches rely on this.view being non-null,
    /// which the step before them ensures for every tab except TREASURY.
    /// </summary>
    private void filter(GSize gSize)
    {
        // The buy-totem button is visible only on the totem tab, only for the clan head and only
        // while a level is left to buy. Its label is refreshed before it is shown.
        if (this.activeTab != ScreenClan.Tab.TOTEM || this.clan.UserStatus != PacketClanUser.Status.HEAD
            || this.clan.TotemIndex + 1 >= this.clan.TotemsTable.Count)
        {
            NGUITools.SetActive(this.buyTotemButton.gameObject, false);
        }
        else
        {
            this.updateTotemButton();
            NGUITools.SetActive(this.buyTotemButton.gameObject, true);
        }
        if (this.background != null)
        {
            // The loop always takes child 0, so it ends only because each NGUITools.Destroy call
            // removes that child from the background at once.
            while (this.background.transform.childCount > 0)
            {
                NGUITools.Destroy(this.background.transform.GetChild(0).gameObject);
            }
        }
        if (this.view != null)
        {
            // The scroll view's panel and scroll bar are separate objects and are destroyed
            // explicitly; the view reference is then cleared so nothing reuses the old table.
            NGUITools.Destroy(this.view.panel.gameObject);
            NGUITools.Destroy(this.view.scrollBar.gameObject);
            this.view = null;
        }
        // Default table padding. The LIST, LAND and TOTEM branches below overwrite it with their
        // own values.
        Vector2 vector2;
        if (gSize != GSize.G480)
        {
            vector2 = ScaleUtils.scaledVector(new Vector2(210f, 0f));
        }
        else
        {
            vector2 = ScaleUtils.scaledVector(new Vector2(100f, 0f));
        }
        if (this.activeTab != ScreenClan.Tab.TREASURY)
        {
            // Extra top inset that leaves room for the header row: 20 or 28 before scaling on LIST
            // and TOTEM, 0 on LAND, which has no header.
            int num = 0;
            if (this.activeTab == ScreenClan.Tab.LIST)
            {
                if (gSize == GSize.G480)
                {
                    num = ScaleUtils.scaledPosition(20);
                }
                else
                {
                    num = ScaleUtils.scaledPosition(28);
                }
            }
            else if (this.activeTab == ScreenClan.Tab.TOTEM)
            {
                if (gSize == GSize.G480)
                {
                    num = ScaleUtils.scaledPosition(20);
                }
                else
                {
                    num = ScaleUtils.scaledPosition(28);
                }
            }
            // The scroll view is anchored inside the background with its top pushed down by
            // -topLeft.y plus the header inset.
            this.view = ScreenUtils.addScrollView(this.panelScreen.gameObject, this.background.transform, new Vector4(-ScreenUtils.topLeft.y - (float)num, 0f), 2, 1, UITable.Direction.Down, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);
            this.view.table.padding = vector2;
        }
        // Holder for header labels and empty-state text. As a child of background it is removed by
        // the clearing loop on the next rebuild.
        GameObject gameObject = NGUITools.AddChild(this.background.gameObject);
        gameObject.name = "item";
        // Member list: three header labels anchored along the background's top edge (name from the
        // left at num1, champion at num2, rating from the right at num3), a delimiter under them,
        // then one row per member from fillLst.
        if (this.activeTab == ScreenClan.Tab.LIST)
        {
            int num1;
            int num2;
            int num3;
            int num4;
            if (gSize != GSize.G480)
            {
                num1 = ScaleUtils.scaledPosition(50);
                num2 = ScaleUtils.scaledPosition(330);
                num3 = -ScaleUtils.scaledPosition(10);
                num4 = ScaleUtils.scaledPosition(6);
            }
            else
            {
                num1 = ScaleUtils.scaledPosition(15);
                num2 = ScaleUtils.scaledPosition(175);
                num3 = -ScaleUtils.scaledPosition(0);
                num4 = ScaleUtils.scaledPosition(5);
            }
            this.view.table.columns = 1;
            this.view.table.padding = Vector2.zero;
            UILabel uILabel2 = ScreenUtils.addLabelLocalized(gameObject, "name", this.titleStyle, "name", UIWidget.Pivot.TopLeft, 2);
            ScreenUtils.addAnchorWithPixelOffset(uILabel2.gameObject, this.background.gameObject, new Vector2((float)num1, -ScreenUtils.topLeft.y), UIAnchor.Side.TopLeft);
            uILabel2 = ScreenUtils.addLabel(gameObject, "name", this.titleStyle, Localization.Get("champion"), UIWidget.Pivot.TopLeft, 2);
            ScreenUtils.addAnchorWithPixelOffset(uILabel2.gameObject, this.background.gameObject, new Vector2((float)num2, -ScreenUtils.topLeft.y), UIAnchor.Side.TopLeft);
            uILabel2 = ScreenUtils.addLabelLocalized(gameObject, "rating", this.titleStyle, "Raiting", UIWidget.Pivot.TopRight, 2);
            ScreenUtils.addAnchorWithPixelOffset(uILabel2.gameObject, this.background.gameObject, new Vector2((float)num3, -ScreenUtils.topLeft.y), UIAnchor.Side.TopRight);
            // The delimiter spans the scroll panel's clip width and sits just below the headers,
            // offset by the rating label's height.
            GameObject gameObject2 = ScreenUtils.addSlicedSprite(gameObject, "a1_delimiter", "a1_delimiter", (int)this.view.panel.finalClipRegion.z, num4, UIWidget.Pivot.Top, 2).gameObject;
            ScreenUtils.addAnchorWithPixelOffset(gameObject2, this.background.gameObject, new Vector2(0f, -ScreenUtils.topLeft.y - uILabel2.localSize.y), UIAnchor.Side.Top);
            this.fillLst(gSize);
        }
        else if (this.activeTab == ScreenClan.Tab.LAND)
        {
            // Sets two columns, but fillLand resets the table to one column with zero padding
            // before it adds rows.
            this.view.table.columns = 2;
            if (gSize != GSize.G480)
            {
                vector2 = ScaleUtils.scaledVector(new Vector2(210f, 0f));
            }
            else
            {
                vector2 = ScaleUtils.scaledVector(new Vector2(210f, 0f));
            }
            this.view.table.padding = vector2;
            // With no lands, an empty-state message is shown in place of rows and no rows are
            // built.
            if (this.clan.Lands.Count != 0)
            {
                this.fillLand(gSize);
            }
            else
            {
                new EmptyPanel(gameObject, Localization.Get("empty_clan_lands"), this.style, this.background.gameObject);
            }
        }
        else if (this.activeTab == ScreenClan.Tab.TREASURY)
        {
            // Treasury: a purse label, a fee line and a rent line, each anchored under the one
            // before it, plus a full-width pay button centered on the background. num6 is the
            // button height; num7 and num8 offset the purse label from the background's top
            // center.
            int num6;
            int num7;
            int num8;
            if (gSize != GSize.G480)
            {
                num6 = ScaleUtils.scaledPosition(37);
                num7 = -ScaleUtils.scaledPosition(245);
                num8 = -ScaleUtils.scaledPosition(40);
            }
            else
            {
                num6 = ScaleUtils.scaledPosition(37);
                num7 = -ScaleUtils.scaledPosition(145);
                num8 = -ScaleUtils.scaledPosition(20);
            }
            this.purseLabel = ScreenUtils.addLabel(gameObject, "item", this.style, string.Empty, UIWidget.Pivot.Left, 0);
            this.updatePurseLabel();
            ScreenUtils.addAnchorWithPixelOffset(this.purseLabel.gameObject, this.background.gameObject, new Vector2((float)num7, (float)num8), UIAnchor.Side.Top);
            // The fee is TotemFeePrice passed through formatGold into the "clan_purse_fee_format"
            // text.
            string str = FormatUtils.localizeFormat("clan_purse_fee_format", new object[] { FormatUtils.formatGold(this.clan.TotemFeePrice) });
            UILabel uILabel3 = ScreenUtils.addLabel(gameObject, "item", this.style, str, UIWidget.Pivot.TopLeft, 0);
            ScreenUtils.addAnchorWithPixelOffset(uILabel3.gameObject, this.purseLabel.gameObject, Vector2.zero, UIAnchor.Side.BottomLeft);
            ScreenUtils.addAnchorWithPixelOffset(ScreenUtils.addLabel(gameObject, "item", this.style, FormatUtils.localizeFormat("property_gain_format", new object[] { FormatUtils.formatGold(this.clan.Rent) }), UIWidget.Pivot.TopLeft, 0).gameObject, uILabel3.gameObject, Vector2.zero, UIAnchor.Side.BottomLeft);
            this.purseButton = ScreenUtils.addImageSlicedButton(gameObject, "item", "a1_line", "a1_line-selected", this.background.width, num6, this.style, "add_to_treasury", UIWidget.Pivot.Center, Vector3.zero);
            this.purseButton.uisprite.depth = 2;
            this.purseButton.label.depth = 3;
            ScreenUtils.addAnchorWithPixelOffset(this.purseButton.gameObject, this.background.gameObject, Vector2.zero, UIAnchor.Side.Center);
            // The dialog gives back the typed amount as a string; addToTreasury checks it.
            this.purseButton.button.addClickEvent(() => ScreenMsgBox.showFillUpTreasuryDialog(new Action<string>(this.addToTreasury)));
            this.updatePurseButton();
        }
        else if (this.activeTab == ScreenClan.Tab.TOTEM)
        {
            // Totem table: one column of rows with small side padding. fillTotem puts the header
            // into gameObject and sizes rows to the clip width.
            this.view.table.columns = 1;
            if (gSize != GSize.G480)
            {
                vector2 = ScaleUtils.scaledVector(new Vector2(22f, 2f));
            }
            else
            {
                vector2 = ScaleUtils.scaledVector(new Vector2(12f, 2f));
            }
            this.view.table.padding = vector2;
            this.fillTotem(gSize, gameObject, (int)this.view.panel.finalClipRegion.z, this.background.gameObject);
        }
    }

    /// <summary>
    /// Checks the typed amount against the user's gold. A value that does not parse, is zero or
    /// less, or is above the user's gold is refused with a dialog that shows the allowed maximum.
    /// With 50 gold, "abc", "0" and "60" are refused and "20" passes. A valid amount is taken from
    /// the user, added to the purse in the same units, shown on both labels, and only then sent to
    /// the server in gold units.
    /// </summary>
    private void addToTreasury(string goldStr)
    {
        int gold = FormatUtils.gold(UserState.Instance.MoneyGame);
        int num = 0;
        if (!int.TryParse(goldStr, out num) || num <= 0 || num > gold)
        {
            ScreenMsgBox.showNotValidPurseSumDialog(gold);
            return;
        }
        // FormatUtils.fromGold converts the amount back to the units the money fields use, so the
        // user's money and the purse change by the same value.
        UserState.Instance.minusMoney(0, FormatUtils.fromGold(num));
        ScreenParent.updateMoney();
        this.clan.Purse = this.clan.Purse + FormatUtils.fromGold(num);
        this.updatePurseLabel();
        this.updatePurseButton();
        NetworkManagerAsync.instance.sendClanPursePay(num);
    }

    private void updatePurseLabel()
    {
        string str = FormatUtils.localizeFormat("clan_purse_format", new object[] { FormatUtils.formatGold(this.clan.Purse) });
        this.purseLabel.text = str;
    }

    /// <summary>
    /// Disables the pay button only when FormatUtils.gold of the user's game money is 0. Each
    /// treasury rebuild creates a new button, which starts enabled.
    /// </summary>
    private void updatePurseButton()
    {
        if (FormatUtils.gold(UserState.Instance.MoneyGame) == 0)
        {
            this.disable(this.purseButton);
        }
    }

    /// <summary>
    /// Builds one row per clan member in the scroll table: name entry, rating, an online or offline
    /// icon and either a foreman toggle or a static foreman icon. It also rebuilds foremanCount and
    /// foremanTabs from scratch, so the cap logic matches the rows on screen. num is the row
    /// height, num1 and num2 the toggle size, num3 the toggle's x, num4 the name width limit,
    /// vector3 the horizontal offset of the name and rating labels and num6 the x of the status
    /// icon.
    /// </summary>
    private void fillLst(GSize gSize)
    {
        int num;
        int num1;
        int num2;
        int num3;
        int num4;
        int num6;
        Vector3 vector3;
        if (gSize != GSize.G480)
        {
            num = ScaleUtils.scaledPosition(37);
            num1 = ScaleUtils.scaledPosition(75);
            num2 = ScaleUtils.scaledPosition(40);
            num3 = ScaleUtils.scaledPosition(100);
            num4 = ScaleUtils.scaledPosition(270);
            vector3 = ScaleUtils.scaledVector(new Vector3(253f, 0f));
            num6 = ScaleUtils.scaledPosition(65);
        }
        else
        {
            num = ScaleUtils.scaledPosition(37);
            num1 = ScaleUtils.scaledPosition(65);
            num2 = ScaleUtils.scaledPosition(40);
            num3 = ScaleUtils.scaledPosition(55);
            num4 = ScaleUtils.scaledPosition(140);
            vector3 = ScaleUtils.scaledVector(new Vector3(144f, 0f));
            num6 = ScaleUtils.scaledPosition(30);
        }
        this.foremanCount = 0;
        this.foremanTabs = new List<ScreenClan.ForemanTab>();
        GameObject gameObject = this.view.table.gameObject;
        foreach (PacketClanUser member in this.clan.Members)
        {
            // The row-click and toggle closures capture localMember, the member of this row.
            PacketClanUser localMember = member;
            // status is true for the clan head and flag for a foreman; only the head row is tinted
            // and only foremen add to foremanCount.
            bool status = member.status == PacketClanUser.Status.HEAD;
            bool flag = member.status == PacketClanUser.Status.MASTER;
            if (flag)
            {
                this.foremanCount++;
            }
            string str = this.formatMemberEntry(member);
            ImageButtonControl imageButtonControl = ScreenUtils.addImageSlicedButton(gameObject, "item", "a1_line", "a1_line-selected", (int)this.view.panel.finalClipRegion.z, num, true);
            imageButtonControl.uisprite.depth = 1;
            // The name label is clamped to num4 wide, so long names cannot overlap the toggle or
            // the rating.
            UILabel uILabel = ScreenUtils.addLabel(imageButtonControl.gameObject, "label", this.style, str, UIWidget.Pivot.Left, num4, 1, UILabel.Overflow.ClampContent, 2);
            imageButtonControl.label = uILabel;
            imageButtonControl.label.depth = 2;
            // The name sits at -vector3 and the rating at +vector3, one on each side of the row
            // center.
            uILabel.transform.localPosition = -vector3;
            if (status)
            {
                imageButtonControl.uisprite.color = Color.yellow;
            }
            uILabel = ScreenUtils.addLabel(imageButtonControl.gameObject, "ratio", this.style, member.ratio.ToString(), UIWidget.Pivot.Right);
            uILabel.depth = 2;
            uILabel.transform.localPosition = vector3;
            GameObject gameObject1 = (UserState.Instance.isOnline(member.id) ? ScreenUtils.addSprite(imageButtonControl.gameObject, "item", "a1_online-icon", UIWidget.Pivot.Right, 1).gameObject : ScreenUtils.addSprite(imageButtonControl.gameObject, "item", "a1_offline-icon", UIWidget.Pivot.Right, 1).gameObject);
            gameObject1.transform.localPosition = new Vector3((float)num6, 0f, 0f);
            // A toggle is shown only when the clan allows assigning foremen and the row is not the
            // current user's own. In every other case a foreman gets a static icon and other
            // members get nothing.
            if (!this.clan.CanAssignMaster || UserState.Instance.Id == member.id)
            {
                if (flag)
                {
                    GameObject gameObject2 = ScreenUtils.addSprite(imageButtonControl.gameObject, "foreman", "a1_foreman_icon", UIWidget.Pivot.Center, 4).gameObject;
                    gameObject2.transform.localPosition = new Vector3((float)num3, 0f, 0f);
                }
            }
            else
            {
                TabControl tabControl = ScreenUtils.addTab(imageButtonControl.gameObject, "foreman", 0, null, false, null, "a1_button-scale", "a1_button-scale-selected1", num1, num2, flag);
                tabControl.sprite.depth = 2;
                tabControl.activeSprite.depth = 3;
                tabControl.gameObject.transform.localPosition = new Vector3((float)num3, 0f, 0f);
                // Both the normal and the active sprite of the toggle carry a foreman icon, so the
                // icon shows in either state; disable and enable restyle both.
                gameObject1 = ScreenUtils.addSprite(tabControl.sprite.gameObject, "foreman", "a1_foreman_icon", UIWidget.Pivot.Center, 4).gameObject;
                GameObject gameObject3 = ScreenUtils.addSprite(tabControl.activeSprite.gameObject, "foreman", "a1_foreman_icon", UIWidget.Pivot.Center, 4).gameObject;
                ScreenClan.ForemanTab foremanTab = new ScreenClan.ForemanTab()
                {
                    control = tabControl,
                    spriteGo = gameObject1,
                    spriteActiveGo = gameObject3,
                    member = member
                };
                this.foremanTabs.Add(foremanTab);
                TabControl tabControl1 = tabControl;
                // A handler runs for changes on any toggle, so it first checks that
                // UIToggle.current is this row's toggle. It returns at once when the new value
                // already matches the member's status, so a repeated change sends nothing. Turning
                // a toggle off demotes the member, sends UNSET_MASTER and, when the count falls to
                // one below the cap, turns the free toggles back on. Turning one on below the cap
                // promotes the member, sends SET_MASTER and greys out the free toggles once the
                // cap is reached. With a cap of 3: setting the third foreman disables the rest,
                // and unsetting any one of them (3 to 2) enables them again.
                EventDelegate.Add(tabControl1.toggle.onChange, () => {
                    if (UIToggle.current == tabControl1.toggle)
                    {
                        bool value = tabControl1.toggle.value;
                        if (localMember.status == PacketClanUser.Status.MASTER && value || localMember.status != PacketClanUser.Status.MASTER && !value)
                        {
                            return;
                        }
                        if (!value)
                        {
                            foremanTab.member.status = PacketClanUser.Status.MEMBER;
                            NetworkManagerAsync.instance.sendClanAssign(localMember.id, PacketClanAssign.AssignType.UNSET_MASTER);
                            this.foremanCount--;
                            if (this.foremanCount == this.clan.MaxMastersCount - 1)
                            {
                                this.enableForemanTabs();
                                return;
                            }
                        }
                        else if (this.foremanCount < this.clan.MaxMastersCount)
                        {
                            foremanTab.member.status = PacketClanUser.Status.MASTER;
                            NetworkManagerAsync.instance.sendClanAssign(localMember.id, PacketClanAssign.AssignType.SET_MASTER);
                            this.foremanCount++;
                            if (this.foremanCount == this.clan.MaxMastersCount)
                            {
                                this.disableForemanTabs();
                            }
                        }
                    }
                });
            }
            // Clicking the row outside the toggle opens that member's character screen.
            imageButtonControl.button.addClickEvent(() => ScreenUserCharacter.show(localMember.id));
            // Rows take drag events so they scroll the list instead of swallowing the drag.
            this.view.addDragScrollView(imageButtonControl.gameObject);
        }
        // Repositions after all rows are added, so the table lays them out in one pass.
        this.view.reposition();
        // If the cap is already reached when the list is built, toggles of members who are not
        // foremen start disabled.
        if (this.foremanCount == this.clan.MaxMastersCount)
        {
            this.disableForemanTabs();
        }
    }

    /// <summary>
    /// Skips current foremen so their toggles stay usable for demotion while everyone else is
    /// locked.
    /// </summary>
    private void disableForemanTabs()
    {
        foreach (ScreenClan.ForemanTab foremanTab in this.foremanTabs)
        {
            if (foremanTab.member.status == PacketClanUser.Status.MASTER)
            {
                continue;
            }
            this.disable(foremanTab);
        }
    }

    /// <summary>
    /// Restores only the toggles of members who are not foremen, mirroring disableForemanTabs.
    /// </summary>
    private void enableForemanTabs()
    {
        foreach (ScreenClan.ForemanTab foremanTab in this.foremanTabs)
        {
            if (foremanTab.member.status == PacketClanUser.Status.MASTER)
            {
                continue;
            }
            this.enable(foremanTab);
        }
    }

    /// <summary>
    /// Greys out the toggle with the shared disable color and alpha and applies the same look to
    /// both of its foreman icons.
    /// </summary>
    private void disable(ScreenClan.ForemanTab tab)
    {
        tab.control.disableFull(ScreenUtils.DISABLE_COLOR, this.DISABLE_ALPHA);
        UISprite component = tab.spriteGo.GetComponent<UISprite>();
        component.color = ScreenUtils.DISABLE_COLOR;
        component.alpha = this.DISABLE_ALPHA;
        UISprite uISprite = tab.spriteActiveGo.GetComponent<UISprite>();
        uISprite.color = ScreenUtils.DISABLE_COLOR;
        uISprite.alpha = this.DISABLE_ALPHA;
    }

    /// <summary>
    /// Undoes disable: enables the control and sets both icons back to white at full alpha.
    /// </summary>
    private void enable(ScreenClan.ForemanTab tab)
    {
        tab.control.enable();
        UISprite component = tab.spriteGo.GetComponent<UISprite>();
        component.color = Color.white;
        component.alpha = 1f;
        UISprite uISprite = tab.spriteActiveGo.GetComponent<UISprite>();
        uISprite.color = Color.white;
        uISprite.alpha = 1f;
    }

    private string formatMemberEntry(PacketClanUser member)
    {
        // For place 3, name "Name" and level 12 this gives "3. Name[12]".
        return string.Format("{0}. {1}[{2}]", member.place, member.name, member.level);
    }

    /// <summary>
    /// Builds one block per owned land: the location name, a state line, clan and personal revenue
    /// lines, and a delimiter. The rows of a block sit at multiples of num1 below the name (num1,
    /// 2·num1, 3·num1, and 4·num1 for the delimiter, so -20, -40, -60 and -80 before scaling).
    /// Left-hand labels sit at minus half the clip width and right-hand values at plus half, so
    /// they line up with the panel edges.
    /// </summary>
    private void fillLand(GSize gSize)
    {
        GameObject gameObject = this.view.table.gameObject;
        this.view.table.columns = 1;
        this.view.table.padding = Vector2.zero;
        int num;
        int num1;
        int num2;
        if (gSize != GSize.G480)
        {
            num2 = ScaleUtils.scaledPosition(6);
            this.view.table.padding = ScaleUtils.scaledVector(new Vector2(0f, 2f));
            num1 = -ScaleUtils.scaledPosition(20);
        }
        else
        {
            num2 = ScaleUtils.scaledPosition(5);
            num1 = -ScaleUtils.scaledPosition(20);
        }
        num = (int)this.view.panel.finalClipRegion.z;
        foreach (PacketLandOwn land in this.clan.Lands)
        {
            // Location data is looked up by the land's id and supplies the name and both award
            // values.
            Location location = LocationManager.Instance.getLocation(land.id);
            GameObject gameObject1 = NGUITools.AddChild(gameObject);
            gameObject1.name = "parentItem";
            GameObject gameObject2 = NGUITools.AddChild(gameObject1);
            gameObject2.name = "item";
            UILabel uILabel = ScreenUtils.addLabel(gameObject2, "item", this.locationStyle, location.Name, UIWidget.Pivot.Center, 0);
            // A land in state NONE shows the capture day of its next fight on the first line below
            // the name.
            if (land.state == PacketLandOwn.State.NONE)
            {
                GameObject gameObject3 = NGUITools.AddChild(gameObject1);
                uILabel = ScreenUtils.addLabel(gameObject3, "item", this.style, Localization.Get("next_fight"), UIWidget.Pivot.Left, 0);
                uILabel.transform.localPosition = new Vector3((float)(-num / 2), (float)num1, 0f);
                uILabel = ScreenUtils.addLabel(gameObject3, "item", this.style, FormatUtils.formatCaptureDay(land.day), UIWidget.Pivot.Right, 0);
                uILabel.transform.localPosition = new Vector3((float)(num / 2), (float)num1, 0f);
            }
            else if (land.state == PacketLandOwn.State.DEFENCE)
            {
                GameObject gameObject4 = ScreenUtils.addSprite(gameObject2, "item", "a1_protection-icon", UIWidget.Pivot.Center, 0).gameObject;
                ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, gameObject4, new Vector2(-uILabel.localSize.x / 2f, 0f), UIAnchor.Side.Left);
                string str = FormatUtils.localizeFormat("defence_from", new object[] { land.attackClanName });
                uILabel = ScreenUtils.addLabel(gameObject2, "item", this.locationStyle, str, UIWidget.Pivot.Left, 0);
                ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, gameObject4, Vector2.zero, UIAnchor.Side.Right);
            }
            else if (land.state == PacketLandOwn.State.TRY_CAPTURE)
            {
                GameObject gameObject5 = ScreenUtils.addSprite(gameObject2, "item", "a1_attack_icon", UIWidget.Pivot.Center, 0).gameObject;
                ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, gameObject5, new Vector2(-uILabel.localSize.x / 2f, 0f), UIAnchor.Side.Left);
                string str1 = FormatUtils.localizeFormat("attack_to", new object[] { land.attackClanName });
                uILabel = ScreenUtils.addLabel(gameObject2, "item", this.locationStyle, str1, UIWidget.Pivot.Left, 0);
                ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, gameObject5, Vector2.zero, UIAnchor.Side.Right);
            }
            GameObject gameObject6 = NGUITools.AddChild(gameObject1);
            uILabel = ScreenUtils.addLabel(gameObject6, "item", this.style, Localization.Get("revenue"), UIWidget.Pivot.Left, 0);
            uILabel.transform.localPosition = new Vector3((float)(-num / 2), (float)(num1 * 2), 0f);
            // Clan revenue comes from CaptureAwardClan and personal revenue from CaptureAward,
            // both formatted by formatMoney.
            uILabel = ScreenUtils.addLabel(gameObject6, "item", this.style, FormatUtils.formatMoney(0, location.CaptureAwardClan), UIWidget.Pivot.Right, 0);
            uILabel.transform.localPosition = new Vector3((float)(num / 2), (float)(num1 * 2), 0f);
            GameObject gameObject7 = NGUITools.AddChild(gameObject1);
            uILabel = ScreenUtils.addLabel(gameObject7, "item", this.style, Localization.Get("personal_revenue"), UIWidget.Pivot.Left, 0);
            uILabel.transform.localPosition = new Vector3((float)(-num / 2), (float)(num1 * 3), 0f);
            uILabel = ScreenUtils.addLabel(gameObject7, "item", this.style, FormatUtils.formatMoney(0, location.CaptureAward), UIWidget.Pivot.Right, 0);
            uILabel.transform.localPosition = new Vector3((float)(num / 2), (float)(num1 * 3), 0f);
            GameObject gameObject8 = ScreenUtils.addSlicedSprite(gameObject1, "a1_delimiter", "a1_delimiter", num, num2, UIWidget.Pivot.Center, 1).gameObject;
            gameObject8.transform.localPosition = new Vector3(0f, (float)(num1 * 4), 0f);
            // Each block's parent object takes drag events so the whole block scrolls the list.
            this.view.addDragScrollView(gameObject1);
        }
        this.view.reposition();
    }

    /// <summary>
    /// Builds one row per entry in TotemsTable and a header of icons above them. Rows are split
    /// into ten equal columns of w/10: the 1-based level, seven bonus values and the rating are
    /// centered at w/10, 2w/10 … 9w/10 from the row's left edge, so for w = 500 they fall at 50,
    /// 100 … 450.
    /// </summary>
    private void fillTotem(GSize gSize, GameObject title, float w, GameObject bg)
    {
        int num;
        UILabel uILabel = null;
        GameObject gameObject = this.view.table.gameObject;
        if (gSize != GSize.G480)
        {
            num = ScaleUtils.scaledPosition(32);
        }
        else
        {
            num = ScaleUtils.scaledPosition(32);
        }
        // Header labels and icons are placed this far below the background's top edge.
        int num1 = -(int)ScreenUtils.topLeft.y;
        for (int i = 0; i < this.clan.TotemsTable.Count; i++)
        {
            ClanManager.Totem item = this.clan.TotemsTable[i];
            PacketThingType packetThingType = item.type;
            float single = w / 10f;
            float single1 = single;
            // Levels above TotemIndex get the inactive sprite, the level at UserTotemIndex the
            // "actual" sprite, and all other levels the active sprite.
            string str = (i > this.clan.TotemIndex ? "a1_clan-noactive" : (i != this.clan.UserTotemIndex ? "a1_clan-active" : "a1_clan-actual"));
            GameObject gameObject1 = NGUITools.AddChild(gameObject);
            gameObject1.name = "item";
            ScreenUtils.addSlicedSprite(gameObject1, "a1_bg", str, (int)w, num, UIWidget.Pivot.Left);
            uILabel = ScreenUtils.addLabel(gameObject1, "item", this.style, (i + 1).ToString(), UIWidget.Pivot.Center, 1);
            uILabel.transform.localPosition = new Vector3(single1, 0f, 0f);
            single1 = single1 + single;
            // Only the clan head sees a plus button, and only on the row right after the highest
            // bought level; it opens the same buy dialog as buyTotemButton.
            if (i == this.clan.TotemIndex + 1 && this.clan.UserStatus == PacketClanUser.Status.HEAD)
            {
                ButtonBuilder.Button button = ButtonBuilder.setSimpleButtonParams(gameObject1, "a1_plus", "a1_plus", Vector3.zero, new EventDelegate.Callback(this.showBuyTotemDialog), 2, UIWidget.Pivot.Left, false);
                ScreenUtils.addAnchor(button.target, uILabel.gameObject, new Vector2(0.45f, 0f), UIAnchor.Side.Right);
            }
            uILabel = ScreenUtils.addLabel(gameObject1, "item", this.style, packetThingType.bonusAttack.ToString(), UIWidget.Pivot.Center, 1);
            uILabel.transform.localPosition = new Vector3(single1, 0f);
            single1 = single1 + single;
            uILabel = ScreenUtils.addLabel(gameObject1, "item", this.style, packetThingType.bonusLosses.ToString(), UIWidget.Pivot.Center, 1);
            uILabel.transform.localPosition = new Vector3(single1, 0f);
            single1 = single1 + single;
            uILabel = ScreenUtils.addLabel(gameObject1, "item", this.style, packetThingType.bonusBlock.ToString(), UIWidget.Pivot.Center, 1);
            uILabel.transform.localPosition = new Vector3(single1, 0f);
            single1 = single1 + single;
            uILabel = ScreenUtils.addLabel(gameObject1, "item", this.style, packetThingType.bonusCriticalStunning.ToString(), UIWidget.Pivot.Center, 1);
            uILabel.transform.localPosition = new Vector3(single1, 0f);
            single1 = single1 + single;
            uILabel = ScreenUtils.addLabel(gameObject1, "item", this.style, packetThingType.bonusProtection.ToString(), UIWidget.Pivot.Center, 1);
            uILabel.transform.localPosition = new Vector3(single1, 0f);
            single1 = single1 + single;
            uILabel = ScreenUtils.addLabel(gameObject1, "item", this.style, packetThingType.bonusAbsorbentLosses.ToString(), UIWidget.Pivot.Center, 1);
            uILabel.transform.localPosition = new Vector3(single1, 0f);
            single1 = single1 + single;
            uILabel = ScreenUtils.addLabel(gameObject1, "item", this.style, packetThingType.bonusHitMax.ToString(), UIWidget.Pivot.Center, 1);
            uILabel.transform.localPosition = new Vector3(single1, 0f);
            single1 = single1 + single;
            uILabel = ScreenUtils.addLabel(gameObject1, "item", this.style, item.rating.ToString(), UIWidget.Pivot.Center, 1);
            uILabel.transform.localPosition = new Vector3(single1, 0f);
            single1 = single1 + single;
            this.view.addDragScrollView(gameObject1);
        }
        this.view.reposition();
        // Header items step by w/10 plus 0.3 pixel sizes, starting one step right of the
        // background's top-center minus half the width. With w = 500 and pixelSize 1, the step is
        // 50.3 and the first item sits at -199.7.
        float single2 = w / 10f + 0.3f * LocationSizeSetup.Instance.pixelSize;
        float single3 = single2 - w / 2f;
        uILabel = ScreenUtils.addLabelLocalized(title, "item", this.style, "level", UIWidget.Pivot.Top, 1);
        ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, bg, new Vector2(single3, (float)num1), UIAnchor.Side.Top);
        single3 = single3 + single2;
        GameObject gameObject2 = ScreenUtils.addSprite(title, "item", "a1_fight-effect-accuracy", UIWidget.Pivot.Top, 1).gameObject;
        ScreenUtils.addAnchorWithPixelOffset(gameObject2, bg, new Vector2(single3, (float)num1), UIAnchor.Side.Top);
        single3 = single3 + single2;
        gameObject2 = ScreenUtils.addSprite(title, "item", "a1_fight-effect-damage", UIWidget.Pivot.Top, 1).gameObject;
        ScreenUtils.addAnchorWithPixelOffset(gameObject2, bg, new Vector2(single3, (float)num1), UIAnchor.Side.Top);
        single3 = single3 + single2;
        gameObject2 = ScreenUtils.addSprite(title, "item", "a1_fight-effect-block", UIWidget.Pivot.Top, 1).gameObject;
        ScreenUtils.addAnchorWithPixelOffset(gameObject2, bg, new Vector2(single3, (float)num1), UIAnchor.Side.Top);
        single3 = single3 + single2;
        gameObject2 = ScreenUtils.addSprite(title, "item", "a1_fight-effect-stunning", UIWidget.Pivot.Top, 1).gameObject;
        ScreenUtils.addAnchorWithPixelOffset(gameObject2, bg, new Vector2(single3, (float)num1), UIAnchor.Side.Top);
        single3 = single3 + single2;
        gameObject2 = ScreenUtils.addSprite(title, "item", "a1_fight-effect-dodge", UIWidget.Pivot.Top, 1).gameObject;
        ScreenUtils.addAnchorWithPixelOffset(gameObject2, bg, new Vector2(single3, (float)num1), UIAnchor.Side.Top);
        single3 = single3 + single2;
        gameObject2 = ScreenUtils.addSprite(title, "item", "a1_fight-effect-armour", UIWidget.Pivot.Top, 1).gameObject;
        ScreenUtils.addAnchorWithPixelOffset(gameObject2, bg, new Vector2(single3, (float)num1), UIAnchor.Side.Top);
        single3 = single3 + single2;
        gameObject2 = ScreenUtils.addSprite(title, "item", "a1_fight-effect-health", UIWidget.Pivot.Top, 1).gameObject;
        ScreenUtils.addAnchorWithPixelOffset(gameObject2, bg, new Vector2(single3, (float)num1), UIAnchor.Side.Top);
        single3 = single3 + single2;
        uILabel = ScreenUtils.addLabelLocalized(title, "item", this.style, "Raiting", UIWidget.Pivot.Top, 1);
        ScreenUtils.addAnchorWithPixelOffset(uILabel.gameObject, bg, new Vector2(single3, (float)num1), UIAnchor.Side.Top);
        single3 = single3 + single2;
    }

    /// <summary>
    /// The next level to buy is TotemIndex + 1. The dialog gets its 1-based number, the same number
    /// fillTotem shows for that row: with TotemIndex 2 it opens row 3 and shows level 4. It is
    /// reached only from buyTotemButton and the plus button, both of which appear only while that
    /// row exists in TotemsTable.
    /// </summary>
    private void showBuyTotemDialog()
    {
        int totemIndex = this.clan.TotemIndex + 1;
        ClanManager.Totem totem = this.clan.TotemsTable[totemIndex];
        ScreenMsgBox.showBuyTotemDialog(totemIndex + 1, totem.price, totem.feePrice, this.clan.Purse, new Action(this.buyTotem));
    }

    private void updateTotemButton()
    {
        // TotemIndex + 2 is the 1-based number of the next level, the same number
        // showBuyTotemDialog passes to its dialog.
        int totemIndex = this.clan.TotemIndex + 2;
        this.buyTotemButton.label.text = FormatUtils.localizeFormat("totem_format", new object[] { totemIndex });
    }

    /// <summary>
    /// Refuses with a dialog when the next level's price exceeds the purse. Otherwise it raises
    /// TotemIndex locally, rebuilds the totem tab so the table and the buy button show the new
    /// level, and then sends the purchase.
    /// </summary>
    private void buyTotem()
    {
        int totemIndex = this.clan.TotemIndex + 1;
        if (this.clan.TotemsTable[totemIndex].price > this.clan.Purse)
        {
            ScreenMsgBox.showNotEnoughPurseDialog();
            return;
        }
        this.clan.TotemIndex = totemIndex;
        this.showTab(ScreenClan.Tab.TOTEM);
        NetworkManagerAsync.instance.sendClanTotemBuy();
    }

    /// <summary>
    /// Links one foreman toggle with its two icon objects and the member it controls, so disable
    /// and enable can restyle everything and skip current foremen.
    /// </summary>
    private struct ForemanTab
    {
        public TabControl control;

        public GameObject spriteGo;

        public GameObject spriteActiveGo;

        public PacketClanUser member;
    }
}
