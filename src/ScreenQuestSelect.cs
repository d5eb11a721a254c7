/*
 * Lists the quests UserState holds for one location as a scroll list of buttons. The static show
 * stores the location id and then runs the instance show, which picks a font by screen size and
 * calls create. create reads questsLocationId, so the static entry is the one to use when the
 * location changes. Each row opens ScreenQuestInfo for its quest, and a location with no quests
 * gets an EmptyPanel message instead.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quests a location offers; a row opens the quest on ScreenQuestInfo. Quest state changes
/// rebuild it through ScreenManager.refreshIfCurrent.
/// </summary>
public class ScreenQuestSelect : ScreenParent
{
    private static readonly ScreenQuestSelect _instance = new ScreenQuestSelect();

    public static ScreenQuestSelect Instance { get { return _instance; } }

    /// <summary>
    /// Set only by show(int) and kept between shows, so a refresh rebuilds the list for the same
    /// location.
    /// </summary>
    private int questsLocationId;
    private ScrollView view;
    private Style style;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("quests");
        base.show(_sm);
        if (_sm.gSize == GSize.G480)
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 22, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
    }

    public static void show(int locationId)
    {
        Instance.questsLocationId = locationId;
        Instance.show(ScreenManager.Instance);
    }

    private void create(ScreenManager _sm)
    {
        int rowH;
        Vector4 margins;
        if (_sm.gSize == GSize.G480)
        {
            rowH = ScaleUtils.scaledPosition(38);
            margins = ScaleUtils.scaledVector(new Vector4(-55, 15, 20, -15));
        }
        else
        {
            rowH = ScaleUtils.scaledPosition(50);
            margins = ScaleUtils.scaledVector(new Vector4(-77, 30, 30, -30));
        }
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        UISprite bg = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2);
        AnchorsUtils.unified(bg, panelScreen.transform, margins);
        NGUITools.AddWidgetCollider(bg.gameObject);
        // A single-column grid with bg.width by rowH cells; the rows below take their size from
        // the grid's cell size.
        view = ScreenUtils.addScrollView(panelScreen.gameObject, bg.transform, new Vector4(0, 0), 1, bg.width, rowH, 1, UIGrid.Arrangement.Horizontal,
                                         UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        int count = 0;
        // getQuests is only enumerated, so rows are counted on the way to detect an empty
        // location.
        foreach (Quest q in UserState.Instance.getQuests(questsLocationId))
        {
            // A fresh local for each pass, so each click lambda opens its own quest.
            Quest quest = q;
            ImageButtonControl ibc = ScreenUtils.addImageSlicedButton(view.grid.gameObject, "quest" + quest.questId, "a1_line", "a1_line-selected",
                                                                      (int)view.grid.cellWidth, (int)view.grid.cellHeight, style, quest.name, false);
            // Ended quests wait to be handed in and are marked in green, started ones in yellow.
            if (quest.state == Quest.State.ENDED) ibc.label.color = Color.green;
            else if (quest.state == Quest.State.STARTED) ibc.label.color = Color.yellow;
            ibc.button.addClickEvent(() => ScreenQuestInfo.show(quest));
            // Lets a drag that starts on a row scroll the list.
            view.addDragScrollView(ibc.gameObject);
            count++;
        }
        if (count == 0)
        {
            // The empty message is laid over the background in place of rows.
            new EmptyPanel(bg.gameObject, Localization.Get("empty_quests"), style, bg.gameObject);
        }
        // Lays out the grid once all rows are added.
        view.reposition();
    }
}
