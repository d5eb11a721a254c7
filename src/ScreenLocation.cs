/*
 * Builds the screen of the player's current location each time show runs: a scrolling list of the
 * location's transitions on the left and a two-column grid of buttons to other screens on the
 * right. show looks the location up through the shared static locationId, rebuilds the styles and
 * then lets create lay everything out. Tapping a transition locks the screen and asks the server
 * to enter that location, and the next show of this screen releases the lock. Broken things and
 * the first-defeat flag are stored by their setters, shown once on the next show and then cleared.
 * The static tryUpdate methods rebuild the screen only when the id is the current location.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The location the player stands in: its ways to other locations (marked when they have news, with the
/// compass arrow where the current quest points) and the ways to hunting, fights, duels, shop, bank, chat,
/// mail, clan, the location's land (where it can be captured), tournaments, the player's character, top,
/// tavern and settings. Back offers to leave the game.
/// </summary>
public class ScreenLocation : ScreenParent
{
    /// <summary>
    /// One shared instance, so the flags and lists below outlive each rebuild of the screen.
    /// </summary>
    private static readonly ScreenLocation _instance = new ScreenLocation();

    public static ScreenLocation Instance { get { return _instance; } }

    // Set while a location change of this screen is awaited with the screen locked.
    private bool entering;
    /// <summary>
    /// Filled by setBrokenThings; show reports it in a dialog and drops it.
    /// </summary>
    private List<PacketThing> brokenThings;
    private bool firstDefeat;
    /// <summary>
    /// Rebuilt at the start of each show, before create and addButton read them.
    /// </summary>
    private Style style;
    private Style buttonStyle;

    public override void show(ScreenManager _sm)
    {
        // The location comes from the static locationId, not from a parameter, and screenName must
        // be set before base.show because the header's title is built there.
        Location location = LocationManager.Instance.getLocation(locationId);
        screenName = location.Name;
        base.show(_sm);
        // G480 selects the smaller font sizes: 16 and 18 instead of 22 and 24.
        bool small = _sm.gSize == GSize.G480;
        style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 16 : 22, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 18 : 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        create(_sm, location);
        // Pairs with the single screenLock that enter takes, so one unlock is enough here however
        // many taps were made.
        if (entering)
        {
            entering = false;
            ScreenParent.screenUnlock();
        }
        // What a lost fight left is told once the player is back in a location.
        if (brokenThings != null && brokenThings.Count > 0) ScreenMsgBox.showThingsBrokenDialog(brokenThings);
        // Cleared so each report appears only once, even though refreshes call show again.
        brokenThings = null;
        if (firstDefeat) ScreenMsgBox.showFirstDefeatDialog();
        firstDefeat = false;
    }

    private void create(ScreenManager _sm, Location location)
    {
        bool small = _sm.gSize == GSize.G480;
        int rowH = ScaleUtils.scaledPosition(small ? 38 : 50);
        int butW = ScaleUtils.scaledPosition(small ? 150 : 220), butH = ScaleUtils.scaledPosition(small ? 42 : 60);
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        GameObject p = panelScreen.gameObject;

        // The ways to other locations, in a list on the left.
        UISprite bg = ScreenUtils.addSlicedSprite(p, "a1_bg", "a1_bg", 2, 2);
        // One offset subtracts two button widths and the side margins, which is the room the two
        // button columns on the right take; another keeps the list below the header (55 or 77,
        // scaled).
        AnchorsUtils.unified(bg, panelScreen.transform, new Vector4(-ScaleUtils.scaledPosition(small ? 55 : 77), ScreenUtils.topLeft.x, ScreenUtils.topLeft.y,
                                                                    -2 * butW - 2 * ScreenUtils.topLeft.x));
        NGUITools.AddWidgetCollider(bg.gameObject);
        ScrollView view = ScreenUtils.addScrollView(p, bg.transform, Vector4.zero, 1, bg.width, rowH, 1, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical,
                                                    "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        // Ids of locations the compass points to from here; rows leading to them get the arrow.
        List<int> pointed = Compass.Instance.getPointerIdsByType(locationId, PacketCompassPointer.Type.LOCATION);
        // With no transitions the list stays empty and only the buttons are built.
        if (location.Transitions != null)
        {
            foreach (int id in location.Transitions)
            {
                // Each click delegate captures its own copy of the target id.
                int target = id;
                Location to = LocationManager.Instance.getLocation(target);
                ImageButtonControl row = ScreenUtils.addImageSlicedButton(view.grid.gameObject, "go-" + target, "a1_line", "a1_line-selected", bg.width, rowH,
                                                                          style, to.Name, false);
                // The notify mark sits at the row's right edge, half the list width from its
                // centre.
                if (notifyLocationIds.Contains(target)) ScreenUtils.addSprite(row.gameObject, "notify", "a1_notify", UIWidget.Pivot.Right, 2).transform.localPosition = new Vector3(bg.width / 2, 0);
                if (pointed.Contains(target)) CompassArrow.SHOP_ITEM.point(row.gameObject, row.gameObject);
                row.button.addClickEvent(delegate { enter(target); });
                // Lets a drag that starts on a row scroll the list instead of being taken by the
                // button.
                view.addDragScrollView(row.gameObject);
            }
        }
        // Lays out the grid only after all rows are added.
        view.reposition();

        // The ways to the other screens, two columns on the right.
        float x = ScreenUtils.screenWidth / 2 - ScreenUtils.topLeft.x - butW / 2;
        float y = ScreenUtils.screenHeight / 2 - ScaleUtils.scaledPosition(small ? 55 : 77) - butH / 2;
        // Passed by ref so each addButton call takes the next slot; buttons that are skipped
        // (shop, land) leave no gap.
        int n = 0;
        ImageButtonControl b = addButton(p, "hunt", "hunting", butW, butH, x, y, ref n, delegate
        {
            // Reads the monsters at click time, so data that arrived after the screen was built
            // counts. An empty or missing list shows a dialog instead of the hunting screen.
            List<PacketHunterBotItem> monsters = LocationManager.Instance.getLocation(locationId).Monsters;
            if (monsters == null || monsters.Count == 0) ScreenMsgBox.showEmptyHunterListDialog();
            else ScreenHunterBot.Instance.show(ScreenManager.Instance);
        });
        pointAt(b, PacketCompassPointer.Type.MOB);
        b = addButton(p, "quests", "quests", butW, butH, x, y, ref n, delegate { ScreenQuestSelect.show(locationId); });
        int quests = UserState.Instance.getQuests(locationId).Count;
        // Appends the number of quests open here, only when there are any.
        if (quests > 0) b.label.text += " (" + quests + ")";
        addButton(p, "fights", "curFights", butW, butH, x, y, ref n, delegate { NetworkManagerAsync.instance.sendFightListRequest(false); });
        // The same request as fights, with true selecting duels.
        b = addButton(p, "duels", "duels", butW, butH, x, y, ref n, delegate { NetworkManagerAsync.instance.sendFightListRequest(true); });
        pointAt(b, PacketCompassPointer.Type.DUELS);
        // The shop button is added only where this location has a shop.
        if (ShopManager.Instance.getShop(locationId) != null)
        {
            b = addButton(p, "shop", "Shop", butW, butH, x, y, ref n, ScreenShop.show);
            pointAt(b, PacketCompassPointer.Type.SHOP);
        }
        addButton(p, "bank", "Bank", butW, butH, x, y, ref n, delegate { ScreenBank.Instance.show(ScreenManager.Instance); });
        addButton(p, "chat", "chat", butW, butH, x, y, ref n, delegate { ScreenChat.Instance.show(ScreenManager.Instance); });
        b = addButton(p, "mail", "mail", butW, butH, x, y, ref n, delegate { ScreenMail.Instance.show(ScreenManager.Instance); });
        int mails = UserState.Instance.AllMessageCount;
        if (mails > 0) b.label.text += " (" + mails + ")";
        addButton(p, "clan", "Clan", butW, butH, x, y, ref n, delegate
        {
            // A clan id of 0 means the player has no clan, so the no-clan screen opens.
            if (ClanManager.Instance.Id != 0) ScreenClan.show();
            else ScreenClanNotExist.Instance.show(ScreenManager.Instance);
        });
        // The land button appears only where capture is enabled.
        if (location.CaptureEnabled) addButton(p, "land", "land", butW, butH, x, y, ref n, delegate { NetworkManagerAsync.instance.sendLandRequest(locationId); });
        addButton(p, "tournaments", "tournaments", butW, butH, x, y, ref n, delegate { NetworkManagerAsync.instance.sendTournamentStateRequest(0); });
        addButton(p, "top", "top", butW, butH, x, y, ref n, ScreenTop.show);
        addButton(p, "tavern", "tavern", butW, butH, x, y, ref n, delegate
        {
            // Sets the chat name before showing the tavern.
            ScreenTavern.Instance.setChatName(Localization.Get("tavernChat"));
            ScreenTavern.show(ScreenChat.DEFAULT_CHAT_ID);
        });
        addButton(p, "settings", "settings", butW, butH, x, y, ref n, delegate { ScreenSettings.Instance.show(ScreenManager.Instance); });
    }

    // The n-th button, in two columns from the top right.
    private ImageButtonControl addButton(GameObject parent, string name, string key, int w, int h, float x, float y, ref int n, EventDelegate.Callback onClick)
    {
        ImageButtonControl button = ScreenUtils.addImageSlicedButton(parent, name, "a1_button-scale", "a1_button-scale-selected", w, h, buttonStyle, key);
        // Even n goes to the left column (x - w) and odd n to the right (x); row n / 2 moves down
        // by h. So n = 0 gives (x - w, y), n = 1 gives (x, y) and n = 2 gives (x - w, y - h).
        button.transform.localPosition = new Vector3(x - (n % 2 == 0 ? w : 0), y - (n / 2) * h);
        button.button.addClickEvent(onClick);
        n++;
        return button;
    }

    private void pointAt(ImageButtonControl button, PacketCompassPointer.Type type)
    {
        // Puts the arrow on the button when the compass has any pointer of this type at the
        // current location.
        if (Compass.Instance.getPointerIdsByType(locationId, type).Count > 0) CompassArrow.SHOP_ITEM.point(button.gameObject, button.gameObject);
    }

    private void enter(int target)
    {
        // Locks only on the first tap; later taps still send a request but do not add locks that
        // the single unlock in show would leave behind.
        if (!entering)
        {
            entering = true;
            ScreenParent.screenLock(ScreenManager.Instance);
        }
        NetworkManagerAsync.instance.sendLocationEnter(target);
    }

    public override void onBackPressed()
    {
        // Leaves the game only after the player confirms the exit dialog.
        ScreenMsgBox.showExitDialog(delegate { ScreenManager.Instance.exitWithBlackout(); });
    }

    // The server has sent what the location holds.
    public void locationLoaded(int id)
    {
        // Rebuilds only when the loaded location is the one being shown.
        if (id == locationId) ScreenManager.Instance.refreshIfCurrent(this);
    }

    public void setBrokenThings(List<PacketThing> things)
    {
        brokenThings = things;
    }

    public void setfirstDefeat(bool firstDefeat)
    {
        this.firstDefeat = firstDefeat;
    }

    /// <summary>
    /// A static form of the same id check, for compass changes.
    /// </summary>
    public static void tryUpdateCompassPointers(int id)
    {
        if (id == locationId) ScreenManager.Instance.refreshIfCurrent(Instance);
    }

    public static void tryUpdateQuestCounts(int id)
    {
        if (id == locationId) ScreenManager.Instance.refreshIfCurrent(Instance);
    }
}
