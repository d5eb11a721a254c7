/*
 * Lists the tournaments the server last sent, one button row per tournament, and sends a tap to
 * the survival or the wall-to-wall screen. setTournaments stores the array and rebuilds the whole
 * screen through show, which picks fonts by screen size and then calls create. The static helpers
 * check the registration rules, format the level range and the register label, and send the
 * register toggle; the tournament screens call them as well.
 */
using UnityEngine;

/// <summary>
/// List of the tournaments the server sent; a row opens the tournament's own screen, the button below it the
/// glory wall (the tournament top). The static helpers are shared with the tournament screens.
/// </summary>
public class ScreenTournamentRegistration : ScreenParent
{
    private static readonly ScreenTournamentRegistration _instance = new ScreenTournamentRegistration();

    public static ScreenTournamentRegistration Instance { get { return _instance; } }

    private PacketTournamentStateItem[] tournaments;
    private ScrollView view;
    private Style style;
    private Style titleStyle;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("tournaments");
        base.show(_sm);
        if (_sm.gSize == GSize.G480)
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
    }

    /// <summary>
    /// Server answer to the tournament state request: rebuilds the list when it is showing, else opens it.
    /// </summary>
    public void setTournaments(PacketTournamentStateItem[] items)
    {
        tournaments = items;
        show(ScreenManager.Instance);
    }

    private void create(ScreenManager _sm)
    {
        // Sizes are in design pixels scaled by ScaleUtils; G480 takes the smaller set.
        int rowH, butW, butH;
        Vector4 margins;
        if (_sm.gSize == GSize.G480)
        {
            rowH = ScaleUtils.scaledPosition(60);
            butW = ScaleUtils.scaledPosition(200);
            butH = ScaleUtils.scaledPosition(42);
            // Margins are top, left, bottom, right; the bottom one is wider than the others to
            // leave a strip under the frame for the glory-wall button.
            margins = ScaleUtils.scaledVector(new Vector4(-55, 15, 65, -15));
        }
        else
        {
            rowH = ScaleUtils.scaledPosition(80);
            butW = ScaleUtils.scaledPosition(280);
            butH = ScaleUtils.scaledPosition(64);
            margins = ScaleUtils.scaledVector(new Vector4(-77, 30, 100, -30));
        }
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        UISprite bg = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2);
        AnchorsUtils.unified(bg, panelScreen.transform, margins);
        NGUITools.AddWidgetCollider(bg.gameObject);
        ImageButtonControl glory = ScreenUtils.addImageSlicedButton(panelScreen.gameObject, "gloryWall", "a1_button-scale", "a1_button-scale-selected", butW, butH,
                                                                    titleStyle, "screenGloryWall");
        // Centres the button in that strip: at the screen's bottom, moved up by half the bottom
        // margin.
        ScreenUtils.setPosition(glory.gameObject, UIWidget.Pivot.Bottom, new Vector3(0, margins.z / 2, 0));
        glory.button.addClickEvent(ScreenTop.showTournament);
        // One column of cells as wide as the frame and rowH tall, scrolled vertically, with its
        // bar on the left.
        view = ScreenUtils.addScrollView(panelScreen.gameObject, bg.transform, new Vector4(0, 0), 1, bg.width, rowH, 1, UIGrid.Arrangement.Horizontal,
                                         UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        // With a null or empty array a message fills the frame and no rows are added; the glory
        // button is still there.
        if (tournaments == null || tournaments.Length == 0)
        {
            new EmptyPanel(bg.gameObject, Localization.Get("empty_tournaments"), style, bg.gameObject);
            return;
        }
        foreach (PacketTournamentStateItem item in tournaments)
        {
            // Each row's click handler captures this variable.
            PacketTournamentStateItem tournament = item;
            ImageButtonControl ibc = ScreenUtils.addImageSlicedButton(view.grid.gameObject, "tournament" + tournament.id, "a1_line", "a1_line-selected",
                                                                      (int)view.grid.cellWidth, (int)view.grid.cellHeight, null, null, UIWidget.Pivot.Center, Vector3.zero);
            // Two lines per row: name and levels, then the start time (a Java-style timestamp
            // converted by TimeConverter), the registered count and the capacity, e.g. "Arena,
            // level 10-15" over "<time>, 12/32".
            string text = formatLevels(tournament) + "\n" + FormatUtils.localizeFormat("tournament_time", TimeConverter.fromJavaTimestamp(tournament.timeStart))
                + ", " + tournament.numPlayers() + "/" + tournament.capacity;
            ibc.label = ScreenUtils.addLabel(ibc.gameObject, "label", style, text, UIWidget.Pivot.Center, 1);
            // The player's own tournament is marked in green.
            if (tournament.isRegistered) ibc.label.color = Color.green;
            // refresh true makes the opened screen ask the server for the tournament's current
            // state.
            ibc.button.addClickEvent(() => open(tournament));
            // Drags that start on a row scroll the list instead of being taken by the button.
            view.addDragScrollView(ibc.gameObject);
        }
        // Lays out the grid after all rows are added.
        view.reposition();
    }

    /// <summary>
    /// Race tournaments are fought side against side; the others are survival tournaments.
    /// </summary>
    private static void open(PacketTournamentStateItem tournament)
    {
        if (tournament.race)
        {
            ScreenTournamentWallToWall.show(tournament, true);
        }
        else
        {
            ScreenTournamentSurvival.show(tournament, true);
        }
    }

    /// <summary>
    /// Runs onAllowed only if the player may (un)register: the player's level must reach the tournament
    /// minimum and the tournament's range, and a player registered elsewhere must leave that one first.
    /// </summary>
    public static void checkTournamentRegisterConstrains(PacketTournamentStateItem tournament, System.Action onAllowed)
    {
        UserState user = UserState.Instance;
        // The checks apply only to registering; a registered player may always unregister, so
        // onAllowed runs at once.
        if (!tournament.isRegistered)
        {
            // The general tournament minimum is tested before this tournament's own range.
            if (user.Level < user.TournamentMinLevel)
            {
                ScreenMsgBox.showTournamentsNotAvailableDialog(user.TournamentMinLevel);
                return;
            }
            // A levelStop of 0 or less means no upper bound. With levelStart 10 and levelStop 15,
            // levels 9 and 16 are refused and 12 passes; with levelStop 0 any level from 10 up
            // passes. The dialog names levelStart in both refusals.
            if (user.Level < tournament.levelStart || (tournament.levelStop > 0 && user.Level > tournament.levelStop))
            {
                ScreenMsgBox.showTournamentsNotAvailableDialog(tournament.levelStart);
                return;
            }
            // Being registered in this same tournament does not block.
            if (user.Tournament != null && user.Tournament.id != tournament.id)
            {
                ScreenMsgBox.showAlreadyInTournamentDialog();
                return;
            }
        }
        onAllowed();
    }

    /// <summary>
    /// Name and level range, e.g. "Arena, level 10-15".
    /// </summary>
    public static string formatLevels(PacketTournamentStateItem tournament)
    {
        // The range is shown only when levelStop is above levelStart; an equal or 0 stop shows the
        // start alone, e.g. 10 and 0 gives "level 10".
        string levels = tournament.levelStop > tournament.levelStart ? tournament.levelStart + "-" + tournament.levelStop : tournament.levelStart.ToString();
        // An empty or null name drops the name and its comma.
        return (string.IsNullOrEmpty(tournament.name) ? string.Empty : tournament.name + ", ") + Localization.Get("level") + " " + levels;
    }

    public static string registerString(PacketTournamentStateItem tournament)
    {
        // The label names the action, the opposite of the current state.
        return Localization.Get(tournament.isRegistered ? "unregister" : "register");
    }

    public static void toggleRegister(PacketTournamentStateItem tournament)
    {
        // Asks for the opposite of the current state; isRegistered is not changed here and keeps
        // its value until the server's answer arrives.
        NetworkManagerAsync.instance.sendTournamentRegister(tournament.id, !tournament.isRegistered);
    }
}
