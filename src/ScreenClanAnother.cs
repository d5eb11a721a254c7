/*
 * Shows one clan in two steps. The static show(long) stores the id, and the instance show picks
 * fonts by screen size, builds the layout in create, turns on the wait panel and sends the clan
 * info request. The server's answer comes back through setClan, which keeps the packet. Only if
 * this screen is current and its scroll view still exists does it hide the wait panel and call
 * fill to write the labels and member rows. hide clears view, so an answer that arrives after the
 * screen has closed is stored but not drawn.
 */
using UnityEngine;

/// <summary>
/// Another clan's card: name, race, place, rating, totem and member list. show(clanId) opens it empty
/// and requests the clan; setClan fills it with the answer.
/// </summary>
public class ScreenClanAnother : ScreenParent
{
    /// <summary>
    /// The one instance lives for the whole run, so clanId and clan carry over from one opening to
    /// the next.
    /// </summary>
    private static readonly ScreenClanAnother _instance = new ScreenClanAnother();

    public static ScreenClanAnother Instance { get { return _instance; } }

    /// <summary>
    /// Set by the static show through an int cast of the long id, before the instance show sends it
    /// in the request.
    /// </summary>
    private int clanId;
    /// <summary>
    /// The last answer from setClan; fill reads it and is only called after it has been set.
    /// </summary>
    private PacketClanInfo clan;
    /// <summary>
    /// Non-null only between create and hide; setClan uses this to tell whether the screen is still
    /// open.
    /// </summary>
    private ScrollView view;
    private UILabel titleLabel;
    private UILabel infoLabel;
    private Style style;
    private Style titleStyle;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("Clan");
        base.show(_sm);
        if (_sm.gSize == GSize.G480)
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
        // create has already built the wait panel hidden, so this must come after create; it stays
        // visible until setClan hides it.
        WaitPanel.setVisi(true);
        // Sends whatever clanId holds; if the instance show is called directly, the id from the
        // previous static show is sent again.
        NetworkManagerAsync.instance.sendClanInfoRequest(clanId);
    }

    public static void show(long clanId)
    {
        Instance.clanId = (int)clanId;
        Instance.show(ScreenManager.Instance);
    }

    private void create(ScreenManager _sm)
    {
        int rowH, titleY;
        Vector4 margins;
        if (_sm.gSize == GSize.G480)
        {
            rowH = ScaleUtils.scaledPosition(30);
            titleY = -ScaleUtils.scaledPosition(40);
            margins = ScaleUtils.scaledVector(new Vector4(-90f, 15f, 20f, -15f));
        }
        else
        {
            rowH = ScaleUtils.scaledPosition(40);
            titleY = -ScaleUtils.scaledPosition(60);
            margins = ScaleUtils.scaledVector(new Vector4(-130f, 30f, 30f, -30f));
        }
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        titleLabel = ScreenUtils.addLabel(panelScreen.gameObject, "clanName", titleStyle, string.Empty, UIWidget.Pivot.Center, 1);
        titleLabel.transform.localPosition = new Vector3(0, titleY);
        infoLabel = ScreenUtils.addLabel(panelScreen.gameObject, "clanInfo", style, string.Empty, UIWidget.Pivot.Top, 1);
        // The info label has a top pivot and starts just under the title: titleY minus the title's
        // height.
        infoLabel.transform.localPosition = new Vector3(0, titleY - titleLabel.height);
        UISprite bg = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        AnchorsUtils.unified(bg, panelScreen.transform, margins);
        NGUITools.AddWidgetCollider(bg.gameObject);
        // Grid cells are as wide as the background and rowH tall; fill sizes each member row from
        // view.grid.cellWidth and cellHeight.
        view = ScreenUtils.addScrollView(panelScreen.gameObject, bg.transform, new Vector4(0, 0), 1, bg.width, rowH, 1, UIGrid.Arrangement.Horizontal,
                                         UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        // The wait panel lives on the scroll view's panel and starts hidden; show turns it on once
        // the request goes out.
        WaitPanel.create(view.panel.gameObject, style, view.panel.gameObject);
        WaitPanel.setVisi(false);
    }

    /// <summary>
    /// Server answer with the clan's card; drawn only while this screen is showing.
    /// </summary>
    public void setClan(PacketClanInfo clan)
    {
        this.clan = clan;
        if (ScreenManager.Instance.getCurrentScreen() == this && view != null)
        {
            WaitPanel.setVisi(false);
            fill();
        }
    }

    private void fill()
    {
        titleLabel.text = clan.name;
        // The place and rating are always shown; the totem part is added only when totem is above
        // zero, for example "place: 3, <rating>" with totem 0.
        infoLabel.text = Localization.Get("place") + ": " + clan.place + ", " + FormatUtils.localizeFormat("rating_format", clan.ratio)
            + (clan.totem > 0 ? ", " + FormatUtils.localizeFormat("totem_format", clan.totem) : string.Empty);
        string race = FormatUtils.raceMarker(clan.race);
        // raceMarker can give null, and then no race sprite is added beside the title.
        if (race != null)
        {
            ScreenUtils.addAnchor(ScreenUtils.addSprite(panelScreen.gameObject, "race", race, UIWidget.Pivot.Right, 1).gameObject,
                                  titleLabel.gameObject, Vector2.zero, UIAnchor.Side.Left);
        }
        // Rows from an earlier fill are cleared first, so a second answer does not stack a second
        // list of rows.
        view.clearAll();
        // A null member list leaves the grid empty after the clear above.
        if (clan.list == null) return;
        int padding = ScaleUtils.scaledPosition(20);
        foreach (PacketClanUser member in clan.list)
        {
            // The id is copied per member so that each click handler opens its own member and not
            // the last one in the loop.
            long userId = member.id;
            ImageButtonControl ibc = ScreenUtils.addImageSlicedButton(view.grid.gameObject, "member" + member.id, "a1_line", "a1_line-selected",
                                                                      (int)view.grid.cellWidth, (int)view.grid.cellHeight);
            ibc.label = ScreenUtils.addLabel(ibc.gameObject, "name", style, member.name + " [" + member.level + "]", UIWidget.Pivot.Left);
            // The name starts padding in from the row's left edge: with a cell 400 wide and
            // padding 20, x is -200 + 20 = -180.
            ibc.label.transform.localPosition = new Vector3(-view.grid.cellWidth / 2 + padding, 0);
            // Only members with HEAD status get a green name.
            if (member.status == PacketClanUser.Status.HEAD) ibc.label.color = Color.green;
            UILabel ratio = ScreenUtils.addLabel(ibc.gameObject, "rating", style, member.ratio.ToString(), UIWidget.Pivot.Right);
            ratio.transform.localPosition = new Vector3(view.grid.cellWidth / 2 - padding, 0);
            ibc.button.addClickEvent(() => ScreenUserCharacter.show(userId));
            view.addDragScrollView(ibc.gameObject);
        }
        // Rows are placed by the grid only after all of them have been added.
        view.reposition();
    }

    public override void hide(ScreenManager sm)
    {
        base.hide(sm);
        // Marks the screen as closed, so a late setClan stores the data without drawing it.
        view = null;
    }
}
