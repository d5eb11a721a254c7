/*
 * Shows the fighters of a land fight in two mirrored scroll tables under the fight name. Each row
 * holds a name, a race marker and a hit count. show(fightId) stores the id and shows the screen.
 * Showing builds the layout and at once sends a details request with the wait panel up. setDetails
 * takes the answer, hides the wait panel and refills both tables; the refresh button repeats the
 * request. titleKey is the one member a subclass overrides, so the capture fight reuses the whole
 * layout under another title.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The two sides of a land qualification fight with their hits, refreshed by request; the capture fight
/// screen is the same screen under another title.
/// </summary>
public class ScreenLandQualificationFight : ScreenParent
{
    private static readonly ScreenLandQualificationFight _instance = new ScreenLandQualificationFight();

    public static ScreenLandQualificationFight Instance { get { return _instance; } }

    /// <summary>
    /// Set by open before the screen shows; every details request sends it.
    /// </summary>
    private long fightId;
    private ScrollView leftView;
    private ScrollView rightView;
    private UILabel fightName;
    private Style style;
    private Style buttonStyle;

    /// <summary>
    /// Localization key of the screen title; overriding it is enough for a subclass to change the
    /// title.
    /// </summary>
    protected virtual string titleKey { get { return "land_qualification"; } }

    public override void show(ScreenManager _sm)
    {
        // The title has to be set before base.show.
        screenName = Localization.Get(titleKey);
        base.show(_sm);
        if (_sm.gSize == GSize.G480)
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
        // Must follow create, because the request first clears the two scroll views that create
        // builds.
        sendRefreshCommand();
    }

    /// <summary>
    /// The static entry point; the instance override above, with a ScreenManager argument, is the
    /// one that builds the screen.
    /// </summary>
    public static void show(long fightId)
    {
        Instance.open(fightId);
    }

    /// <summary>
    /// Protected so that a subclass's static show can open its own instance with a fight id.
    /// </summary>
    protected void open(long fightId)
    {
        this.fightId = fightId;
        show(ScreenManager.Instance);
    }

    private void sendRefreshCommand()
    {
        // Old rows are cleared at once, so stale results do not stay visible while the wait panel
        // shows.
        leftView.clearAll();
        rightView.clearAll();
        // Stays up until setDetails receives the answer.
        WaitPanel.setVisi(true);
        NetworkManagerAsync.instance.sendFightDetailsRequest(fightId, PacketFightDetailingRequest.Type.LAND);
    }

    private void create(ScreenManager _sm)
    {
        GSize gSize = _sm.gSize;
        int butW, butH, butX, butY, nameY;
        // G480 screens get smaller buttons and a name label closer to the top.
        if (gSize == GSize.G480)
        {
            butW = ScaleUtils.scaledPosition(110);
            butH = ScaleUtils.scaledPosition(43);
            butX = ScaleUtils.scaledPosition(70);
            butY = ScaleUtils.scaledPosition(47);
            nameY = -ScaleUtils.scaledPosition(45);
        }
        else
        {
            butW = ScaleUtils.scaledPosition(166);
            butH = ScaleUtils.scaledPosition(64);
            butX = ScaleUtils.scaledPosition(116);
            butY = ScaleUtils.scaledPosition(68);
            nameY = -ScaleUtils.scaledPosition(60);
        }
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel");
        fightName = ScreenUtils.addLabel(panelScreen.gameObject, "fightName", style, string.Empty, UIWidget.Pivot.Center, 1);
        fightName.transform.localPosition = new Vector3(0, nameY);
        // Both tables come from the same builder, mirrored by the side argument.
        leftView = createSide(gSize, UIAnchor.Side.Left);
        rightView = createSide(gSize, UIAnchor.Side.Right);
        GameObject wait = NGUITools.AddChild(panelScreen.gameObject);
        wait.name = "wait";
        ScreenUtils.setPosition(wait, UIWidget.Pivot.Center);
        // The wait panel sits on its own centred child of the screen panel.
        WaitPanel.create(wait, style);
        ImageButtonControl refresh = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "refresh", "a1_button-scale", "a1_button-scale-selected",
                                                                      butW, butH, buttonStyle, "refresh");
        ScreenUtils.setPosition(refresh.gameObject, UIWidget.Pivot.BottomLeft, new Vector3(butX, butY, 0));
        // Refresh repeats the same request for the stored fightId.
        refresh.button.addClickEvent(sendRefreshCommand);
    }

    /// <summary>
    /// One side's table, mirrored for left and right as on the active fight screen.
    /// </summary>
    private ScrollView createSide(GSize gSize, UIAnchor.Side side)
    {
        bool left = side == UIAnchor.Side.Left;
        int rowH;
        Vector4 offsets;
        if (gSize == GSize.G480)
        {
            rowH = ScaleUtils.scaledPosition(20);
            // The right offsets are the left ones with the second and fourth components swapped
            // and negated, which mirrors the table about the centre.
            offsets = ScaleUtils.scaledVector(left ? new Vector4(-55f, 15f, 75f, 235f) : new Vector4(-55f, -235f, 75f, -15f));
        }
        else
        {
            rowH = ScaleUtils.scaledPosition(28);
            offsets = ScaleUtils.scaledVector(left ? new Vector4(-77f, 30f, 103f, 394f) : new Vector4(-77f, -394f, 103f, -30f));
        }
        UISprite bg = ScreenUtils.addSlicedSprite(panelScreen.gameObject, left ? "bg-left" : "bg-right", "a1_fight_result_table", 2, 2, UIWidget.Pivot.Center);
        // The extra vector differs between the sides; it is passed straight to
        // AnchorsUtils.unified.
        AnchorsUtils.unified(bg, panelScreen.transform, offsets, left ? new Vector4(1, 0, 0, 0) : new Vector4(1, 1, 0, 1));
        NGUITools.AddWidgetCollider(bg.gameObject);
        // The row width is the background's width, so each row spans its table.
        return ScreenUtils.addScrollView(panelScreen.gameObject, bg.transform, new Vector4(0, 0), 1, (int)bg.width, rowH, 1, UIGrid.Arrangement.Horizontal,
                                         UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, side);
    }

    public void setDetails(PacketFightDetailing details)
    {
        // The wait panel is hidden before the tables are filled, even if both lists are null.
        WaitPanel.setVisi(false);
        // A null fight name leaves the previous text in place.
        if (details.fightName != null) fightName.text = details.fightName;
        fill(leftView, details.items1);
        fill(rightView, details.items2);
    }

    private void fill(ScrollView view, List<PacketFightDetailingItem> fighters)
    {
        view.clearAll();
        // A null list leaves the table cleared and empty.
        if (fighters == null) return;
        // Names start 30 scaled units in from the left edge of a cell, and hit counts end 20
        // scaled units in from the right edge.
        int nameX = -(int)view.grid.cellWidth / 2 + ScaleUtils.scaledPosition(30);
        int hitsX = (int)view.grid.cellWidth / 2 - ScaleUtils.scaledPosition(20);
        foreach (PacketFightDetailingItem item in fighters)
        {
            GameObject fighter = NGUITools.AddChild(view.grid.gameObject);
            fighter.name = "item";
            ScreenUtils.addSlicedSprite(fighter, "item", "a1_fight-result-line", (int)view.grid.cellWidth, (int)view.grid.cellHeight, UIWidget.Pivot.Center, -1);
            UILabel label = ScreenUtils.addLabel(fighter, "name", style, item.name, UIWidget.Pivot.Left);
            label.transform.localPosition = new Vector3(nameX, 0);
            string race = FormatUtils.raceMarker(item.race);
            // A null race marker means no race sprite; otherwise the sprite is anchored to the
            // left of the name.
            if (race != null)
            {
                ScreenUtils.addAnchor(ScreenUtils.addSprite(fighter, "race", race, UIWidget.Pivot.Right).gameObject, label.gameObject, Vector2.zero, UIAnchor.Side.Left);
            }
            // Zero hits is shown as a "0" coloured 0xff0000 by FormatUtils.formatColor; other
            // counts are plain.
            label = ScreenUtils.addLabel(fighter, "hits", style, item.hits == 0 ? FormatUtils.formatColor("0", 0xff0000) : item.hits.ToString(), UIWidget.Pivot.Right);
            label.transform.localPosition = new Vector3(hitsX, 0);
            view.addDragScrollView(fighter);
        }
        // The grid is laid out once, after all rows are added.
        view.reposition();
    }
}
