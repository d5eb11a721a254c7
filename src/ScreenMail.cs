/*
 * Keeps two server-paged contact lists, all and friends, in Page objects that outlive each show,
 * and draws the one chosen by the tab. show builds rows from what is cached and then requests the
 * first page of that list, but only if it was never requested. Server replies arrive through
 * addMailItems or addFriendMailItems, which splice the page in and rebuild the screen if it is
 * showing. A "more" row asks for the rows after those already held. insertMailItem, removeMailItem
 * and setNewMessages change the cached lists without rebuilding, and clear resets both so the next
 * show requests again.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's contacts: one row a correspondent with his unread messages, paged by the server
/// (PacketMailList), in two lists: all and friends. A row opens the private chat
/// (ScreenContactBaseChat); "news" opens the news. The lists stay here until PacketRelogin clears them.
/// </summary>
public class ScreenMail : ScreenParent
{
    /// <summary>
    /// The number of rows asked for in each request.
    /// </summary>
    private const int PAGE = 20;

    private static readonly ScreenMail _instance = new ScreenMail();

    public static ScreenMail Instance { get { return _instance; } }

    /// <summary>
    /// The rows held so far, the server's total for the list, and whether a request was ever made.
    /// </summary>
    private class Page
    {
        public readonly List<PacketMailItem> items = new List<PacketMailItem>();
        public int total;
        public bool requested;
    }

    private readonly Page all = new Page();
    private readonly Page friends = new Page();
    /// <summary>
    /// Chooses which Page is drawn; setTab changes it and rebuilds the screen.
    /// </summary>
    private bool friendsTab;
    private Style style;
    private Style buttonStyle;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("mail");
        base.show(_sm);
        bool small = _sm.gSize == GSize.G480;
        style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 14 : 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 14 : 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        create(_sm);
        Page page = current();
        // Runs after create, so on the first show the empty label does not appear yet. Rebuilds
        // after a reply find requested already set, so they do not request again.
        if (!page.requested) request(page, 0);
    }

    private Page current()
    {
        return friendsTab ? friends : all;
    }

    private void request(Page page, int fromIndex)
    {
        // Set before sending, so repeated shows while the reply is pending do not send again.
        page.requested = true;
        NetworkManagerAsync.instance.sendContactsRequest(fromIndex, PAGE, false, page == friends, false);
    }

    private void create(ScreenManager _sm)
    {
        bool small = _sm.gSize == GSize.G480;
        int butW = ScaleUtils.scaledPosition(small ? 130 : 190), butH = ScaleUtils.scaledPosition(small ? 32 : 44), rowH = ScaleUtils.scaledPosition(small ? 34 : 46);
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        UISprite bg = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        AnchorsUtils.unified(bg, panelScreen.transform, ScaleUtils.scaledVector(small ? new Vector4(-95, 15, 15, -15) : new Vector4(-130, 30, 30, -30)));
        NGUITools.AddWidgetCollider(bg.gameObject);
        UserState us = UserState.Instance;
        // Half the background's height plus half a tab's height places the tabs just above the
        // background's top edge, at -butW, 0 and butW.
        float y = bg.height / 2 + butH / 2;
        addTab(bg, "tabAll", "mail_all", us.AllMessageCount, !friendsTab, new Vector3(-butW, y), butW, butH, () => setTab(false));
        addTab(bg, "tabFriends", "mail_friends", us.FriendsMessageCount, friendsTab, new Vector3(0, y), butW, butH, () => setTab(true));
        addTab(bg, "news", "news", us.NewsMessageCount, false, new Vector3(butW, y), butW, butH, () => ScreenNews.Instance.show(ScreenManager.Instance));

        ScrollView view = ScreenUtils.addScrollView(panelScreen.gameObject, bg.transform, new Vector4(-ScreenUtils.topLeft.y, 0), 1, bg.width, rowH, 1, UIGrid.Arrangement.Horizontal,
            UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        Page page = current();
        int pad = ScaleUtils.scaledPosition(20);
        foreach (PacketMailItem item in page.items) {
            ImageButtonControl row = ScreenUtils.addImageSlicedButton(view.grid.gameObject, "mail" + item.id, "a1_line", "a1_line-selected", bg.width, rowH);
            string online = us.isOnline(item.id) ? "a1_online-icon" : "a1_offline-icon";
            ScreenUtils.addSprite(row.gameObject, online, online, UIWidget.Pivot.Left, 2).transform.localPosition = new Vector3(-bg.width / 2 + pad / 2, 0);
            row.label = ScreenUtils.addLabel(row.gameObject, "name", style, item.name, UIWidget.Pivot.Left, 2);
            row.label.transform.localPosition = new Vector3(-bg.width / 2 + 2 * pad, 0);
            StringBuilder sb = new StringBuilder();
            FormatUtils.appendDateTime(sb, item.date);
            // Shows the date followed by the correspondent's total message count in parentheses.
            sb.Append("  (").Append(item.mAll).Append(")");
            ScreenUtils.addLabel(row.gameObject, "date", style, sb.ToString(), UIWidget.Pivot.Right, 2).transform.localPosition = new Vector3(bg.width / 2 - 3 * pad, 0);
            // Shows the unread count mNew next to the date.
            new NumMessagesItem(row.gameObject, style, _sm.gSize, 99, item.mNew, new Vector3(bg.width / 2 - 3 * pad, 0));
            PacketMailItem open = item;
            row.button.addClickEvent(() => ScreenContactBaseChat.show(open.id, open.name, open));
            view.addDragScrollView(row.gameObject);
        }
        // The "more" row appears only while fewer rows are held than the total; with 20 of 45 held
        // it requests from index 20.
        if (page.items.Count < page.total) {
            ImageButtonControl more = ScreenUtils.addImageSlicedButton(view.grid.gameObject, "more", "a1_button-scale", "a1_button-scale-selected", butW, butH, buttonStyle, "more");
            more.button.addClickEvent(() => request(page, page.items.Count));
            view.addDragScrollView(more.gameObject);
        }
        // Shown once a request was made and the server reported no contacts.
        if (page.requested && page.total == 0) {
            ScreenUtils.addLabelLocalized(bg.gameObject, "mailEmpty", style, "mail_empty", UIWidget.Pivot.Center, 2);
        }
        view.reposition();
    }

    private void addTab(UISprite bg, string name, string key, int count, bool active, Vector3 pos, int w, int h, EventDelegate.Callback onClick)
    {
        // The active tab uses the selected sprite as its normal look.
        ImageButtonControl tab = ScreenUtils.addImageSlicedButton(bg.gameObject, name, active ? "a1_button-scale-selected" : "a1_button-scale", "a1_button-scale-selected",
            w, h, buttonStyle, FormatUtils.localizeCountPostfix(key, count), false);
        tab.transform.localPosition = pos;
        tab.button.addClickEvent(onClick);
    }

    private void setTab(bool friendsTab)
    {
        this.friendsTab = friendsTab;
        // When the tab switches to a list that was never requested, the rebuild's show also sends
        // its first request.
        ScreenManager.Instance.refreshIfCurrent(this);
    }

    public void addMailItems(List<PacketMailItem> items, int fromIndex, int total)
    {
        addItems(all, items, fromIndex, total);
    }

    public void addFriendMailItems(List<PacketMailItem> items, int fromIndex, int total)
    {
        addItems(friends, items, fromIndex, total);
    }

    // A page replaces the rows from fromIndex on.
    private void addItems(Page page, List<PacketMailItem> items, int fromIndex, int total)
    {
        // Set here as well, so a reply that arrives without a request is not requested again.
        page.requested = true;
        page.total = total;
        // A reply at an index already held replaces the rows from that index on; for example, with
        // 40 rows held and fromIndex 20, rows 20 to 39 are dropped and the new ones appended. A
        // larger fromIndex just appends.
        if (fromIndex < page.items.Count) page.items.RemoveRange(fromIndex, page.items.Count - fromIndex);
        // A null list only truncates and updates the total.
        if (items != null) page.items.AddRange(items);
        ScreenManager.Instance.refreshIfCurrent(this);
    }

    // A correspondent with news goes to the top of the lists (the caller refreshes).
    public void insertMailItem(PacketMailItem item)
    {
        insert(all, item);
        // Added to the friends list only when the correspondent is a friend.
        if (UserState.Instance.isFriend(item.id)) insert(friends, item);
    }

    private static void insert(Page page, PacketMailItem item)
    {
        // If nothing was removed the correspondent is new, so the total grows by one; an existing
        // row is moved to the top and the total stays the same.
        if (page.items.RemoveAll(i => i.id == item.id) == 0) page.total++;
        page.items.Insert(0, item);
    }

    public void removeMailItem(long id)
    {
        foreach (Page page in new Page[] { all, friends }) {
            // The total drops only when the contact was among the rows held; removing one that was
            // not loaded leaves it unchanged.
            if (page.items.RemoveAll(i => i.id == id) > 0) page.total--;
        }
    }

    public void setNewMessages(long id, int count)
    {
        foreach (Page page in new Page[] { all, friends }) {
            foreach (PacketMailItem item in page.items) {
                // Updates every cached row for that id in both lists; the screen is not rebuilt
                // here.
                if (item.id == id) item.mNew = count;
            }
        }
    }

    public void clear()
    {
        foreach (Page page in new Page[] { all, friends }) {
            page.items.Clear();
            page.total = 0;
            // With requested false again, the next show fetches the first page anew.
            page.requested = false;
        }
    }
}
