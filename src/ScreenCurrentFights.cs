/*
 * One screen serves both the fights list and the duels list, switched by the duel flag. show
 * builds the layout from the items in hand and, unless skip is set, asks the server for the
 * current kind of list. setFights stores the answer and its kind, then rebuilds the screen if it
 * is current, with skip held true so that the rebuild does not ask again. The bottom buttons
 * request the other list or a refresh. On duels they also start an open or private duel through
 * checkFightConstrains and then ScreenWait.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fights going on, or the duels waiting for an opponent (PacketFightList): a row opens the fight on
/// ScreenActiveFight. The other list and a refresh are asked for here, and on the duels list a duel is
/// started, open to all or private, to wait for on ScreenWait.
/// </summary>
public class ScreenCurrentFights : ScreenParent
{
    private static readonly ScreenCurrentFights _instance = new ScreenCurrentFights();

    public static ScreenCurrentFights Instance { get { return _instance; } }

    /// <summary>
    /// Starts empty and is never null, because setFights replaces a null list with an empty one.
    /// </summary>
    private List<PacketFightListItem> items = new List<PacketFightListItem>();
    /// <summary>
    /// Changed only by setFights, so the title and buttons switch to the other list when its answer
    /// arrives, not when the button is clicked.
    /// </summary>
    private bool duel;
    // Set when the list in hand is to be shown without asking the server again.
    private bool skip;
    private Style style;
    private Style buttonStyle;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get(duel ? "duels" : "curFights");
        base.show(_sm);
        bool small = _sm.gSize == GSize.G480;
        style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 16 : 22, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 18 : 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        create(_sm);
        // skip is always cleared afterwards, so it suppresses a single request at most.
        if (!skip) request(duel);
        skip = false;
    }

    public void skipRefresh()
    {
        // Lets a caller reopen the screen with the list in hand; show clears the flag after one
        // use.
        skip = true;
    }

    public void setFights(List<PacketFightListItem> items, bool duel)
    {
        this.items = items ?? new List<PacketFightListItem>();
        this.duel = duel;
        // Removes the wait panel that request put up.
        WaitPanel.destroy();
        // skip is held true only around refreshIfCurrent; if the screen isn't current nothing is
        // rebuilt, and the next show asks the server again.
        skip = true;
        ScreenManager.Instance.refreshIfCurrent(this);
        skip = false;
    }

    private void request(bool duels)
    {
        // The wait panel is placed on panelScreen, so request only works after create; show keeps
        // that order.
        WaitPanel.create(panelScreen.gameObject, style);
        NetworkManagerAsync.instance.sendFightListRequest(duels);
    }

    private void create(ScreenManager _sm)
    {
        bool small = _sm.gSize == GSize.G480;
        int rowH = ScaleUtils.scaledPosition(small ? 38 : 50);
        int butW = ScaleUtils.scaledPosition(small ? 132 : 185), butH = ScaleUtils.scaledPosition(small ? 42 : 64);
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        GameObject p = panelScreen.gameObject;
        UISprite bg = ScreenUtils.addSlicedSprite(p, "a1_bg", "a1_bg", 2, 2);
        AnchorsUtils.unified(bg, panelScreen.transform, ScaleUtils.scaledVector(small ? new Vector4(-55, 15, 70, -15) : new Vector4(-77, 30, 100, -30)));
        NGUITools.AddWidgetCollider(bg.gameObject);
        ScrollView view = ScreenUtils.addScrollView(p, bg.transform, Vector4.zero, 1, bg.width, rowH, 1, UIGrid.Arrangement.Horizontal, UIScrollView.Movement.Vertical,
                                                    "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        foreach (PacketFightListItem item in items)
        {
            long fightId = item.fightId;
            // Copies are taken per row so that each click handler opens its own fight, with the
            // list kind it had when it was built.
            bool d = duel;
            ImageButtonControl row = ScreenUtils.addImageSlicedButton(view.grid.gameObject, "fight-" + fightId, "a1_line", "a1_line-selected", bg.width, rowH,
                                                                      style, item.formatName(), false);
            row.button.addClickEvent(delegate { ScreenActiveFight.show(fightId, d); });
            view.addDragScrollView(row.gameObject);
        }
        view.reposition();
        // The empty message sits over the background and is visible only when the list has no
        // items.
        new EmptyPanel(p, Localization.Get(duel ? "no_duels" : "no_fights"), style, bg.gameObject).setVisible(items.Count == 0);

        // The buttons along the bottom: the other list, refresh and, for duels, the two ways to start one.
        float y = -ScreenUtils.screenHeight / 2 + ScaleUtils.scaledPosition(small ? 35 : 50);
        // The four slots are at -1.5, -0.5, 0.5 and 1.5 button widths, centred as a row; with an
        // unscaled width of 185 that is -277.5, -92.5, 92.5 and 277.5. The fights list fills only
        // the two left slots. The handler reads duel when clicked, so it asks for the list that
        // isn't shown.
        addButton(p, duel ? "fightsList" : "duelsList", duel ? "curFights" : "duels", butW, butH, new Vector3(-1.5f * butW, y), delegate { request(!duel); });
        addButton(p, "refresh", "refresh", butW, butH, new Vector3(-0.5f * butW, y), delegate { request(duel); });
        if (duel)
        {
            addButton(p, "duelOpen", "duel_open", butW, butH, new Vector3(0.5f * butW, y), delegate { startDuel(true); });
            addButton(p, "duelPrivate", "duel_private", butW, butH, new Vector3(1.5f * butW, y), delegate { startDuel(false); });
        }
    }

    private void addButton(GameObject parent, string name, string key, int w, int h, Vector3 position, EventDelegate.Callback onClick)
    {
        ImageButtonControl button = ScreenUtils.addImageSlicedButton(parent, name, "a1_button-scale", "a1_button-scale-selected", w, h, buttonStyle, key);
        button.transform.localPosition = position;
        button.button.addClickEvent(onClick);
    }

    private void startDuel(bool open)
    {
        // The send and the switch to ScreenWait are passed as a callback to checkFightConstrains
        // instead of running directly.
        checkFightConstrains(delegate
        {
            NetworkManagerAsync.instance.sendDuelStart(open);
            // ScreenWait opens right after the request is sent, without waiting for an answer.
            ScreenWait.Instance.show(ScreenManager.Instance);
        });
    }
}
