/*
 * Shows one survival tournament with its registered players. The static show stores the
 * tournament, builds the screen and, with refresh set, locks the register button and asks the
 * server for fresh state. The answer arrives in refresh, which replaces the tournament (or only
 * clears isRegistered on null), rebuilds the player rows, re-enables the button and hides the wait
 * panel. wait and refresh bracket each request: wait disables the button and shows WaitPanel,
 * refresh undoes both. A register click passes through the shared constraint check before the
 * toggle is sent.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen of a survival tournament: start time, fee, level range, the registered players and the register
/// and refresh buttons; built like ScreenTournamentWallToWall with one list.
/// </summary>
public class ScreenTournamentSurvival : ScreenParent
{
    private static readonly ScreenTournamentSurvival _instance = new ScreenTournamentSurvival();

    public static ScreenTournamentSurvival Instance { get { return _instance; } }

    /// <summary>
    /// Has to be set before show(ScreenManager) runs, since create reads it with no null check; the
    /// static show sets it first.
    /// </summary>
    private PacketTournamentStateItem tournament;
    private ScrollView scroll;
    private ImageButtonControl regButton;
    private Style titleStyle;
    private Style buttonStyle;
    private Style textStyle;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("survival");
        base.show(_sm);
        if (_sm.gSize == GSize.G480)
        {
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
    }

    public static void show(PacketTournamentStateItem tournament, bool refresh)
    {
        Instance.tournament = tournament;
        // The screen is built before the request, so wait finds the regButton that create just
        // made.
        Instance.show(ScreenManager.Instance);
        if (refresh)
        {
            Instance.wait();
            NetworkManagerAsync.instance.sendTournamentHeroRequest();
        }
    }

    private void create(ScreenManager _sm)
    {
        int infoY, cellH, butW, butH;
        Vector4 margins;
        if (_sm.gSize == GSize.G480)
        {
            infoY = -ScaleUtils.scaledPosition(54);
            cellH = ScaleUtils.scaledPosition(30);
            butW = ScaleUtils.scaledPosition(120);
            butH = ScaleUtils.scaledPosition(45);
            // The bottom margin leaves a strip under the frame for the two buttons and the level
            // title, which are anchored two thirds of a button height below its bottom edge.
            margins = ScaleUtils.scaledVector(new Vector4(-90f, 15f, 75f, -15f));
        }
        else
        {
            infoY = -ScaleUtils.scaledPosition(78);
            cellH = ScaleUtils.scaledPosition(40);
            butW = ScaleUtils.scaledPosition(200);
            butH = ScaleUtils.scaledPosition(65);
            margins = ScaleUtils.scaledVector(new Vector4(-124f, 30f, 111f, -30f));
        }
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        GameObject panel = panelScreen.gameObject;
        // A real-currency fee is shown instead of the game-money one, as on the wall-to-wall screen.
        string fee = tournament.moneyReal > 0 ? FormatUtils.formatMoney(tournament.moneyReal, 0) : FormatUtils.formatMoney(0, tournament.moneyGame);
        // One line, e.g. "<time>, <fee>, 12/32".
        string info = FormatUtils.localizeFormat("tournament_time", TimeConverter.fromJavaTimestamp(tournament.timeStart)) + ", " + fee
            + ", " + tournament.numPlayers() + "/" + tournament.capacity;
        UILabel infoLabel = ScreenUtils.addLabel(panel, "time", textStyle, info, UIWidget.Pivot.Top);
        infoLabel.transform.localPosition = new Vector3(0f, infoY);

        UISprite bg = ScreenUtils.addSlicedSprite(panel, "bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        AnchorsUtils.unified(bg, panelScreen.transform, margins);
        NGUITools.AddWidgetCollider(bg.gameObject);
        scroll = ScreenUtils.addScrollView(panel, bg.transform, new Vector4(0, 0), 1, bg.width, cellH, 1, UIGrid.Arrangement.Horizontal,
                                           UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        // Created hidden; wait shows it and refresh hides it again.
        WaitPanel.create(panel, titleStyle, new Vector3(0f, (float)(-ScreenUtils.screenHeight / 2)));
        WaitPanel.setVisi(false);
        // A null player list adds no rows.
        fillPlayers(tournament.playersL);

        regButton = ScreenUtils.addImageSlicedButton(panel, "register", "a1_button-scale", "a1_button-scale-selected", butW, butH,
                                                     buttonStyle, ScreenTournamentRegistration.registerString(tournament), false, UIWidget.Pivot.Center, Vector3.zero);
        // Register sits at the frame's bottom-right corner moved left by half a button, so it ends
        // at the corner; refresh mirrors it at the bottom-left.
        ScreenUtils.addAnchorWithPixelOffset(regButton.gameObject, bg.gameObject, new Vector2(-butW / 2, -2 * butH / 3), UIAnchor.Side.BottomRight);
        regButton.button.addClickEvent(onRegisterClickAction);
        ImageButtonControl refreshButton = ScreenUtils.addImageSlicedButton(panel, "refresh", "a1_button-scale", "a1_button-scale-selected", butW, butH,
                                                                            buttonStyle, "refresh", true, UIWidget.Pivot.Center, Vector3.zero);
        ScreenUtils.addAnchorWithPixelOffset(refreshButton.gameObject, bg.gameObject, new Vector2(butW / 2, -2 * butH / 3), UIAnchor.Side.BottomLeft);
        refreshButton.button.addClickEvent(delegate
        {
            wait();
            NetworkManagerAsync.instance.sendTournamentHeroRequest();
        });
        // The level title sits at the bottom centre, between the two buttons.
        UILabel title = ScreenUtils.addLabel(panel, "title", textStyle, ScreenTournamentRegistration.formatLevels(tournament), UIWidget.Pivot.Center, 1);
        ScreenUtils.addAnchorWithPixelOffset(title.gameObject, bg.gameObject, new Vector2(0, -2 * butH / 3), UIAnchor.Side.Bottom);
    }

    /// <summary>
    /// Server answer to a register or hero request; null means the player is no longer registered.
    /// </summary>
    public void refresh(PacketTournamentStateItem newTournament)
    {
        // On null the old tournament and its players stay, but isRegistered flips so the button
        // offers registering again.
        if (newTournament == null)
        {
            tournament.isRegistered = false;
        }
        else
        {
            tournament = newTournament;
        }
        // The old rows go first, so the list is rebuilt and not appended to.
        scroll.clearAll();
        fillPlayers(tournament.playersL);
        // Undoes the disabling done by wait.
        regButton.enableFull();
        regButton.label.text = ScreenTournamentRegistration.registerString(tournament);
        WaitPanel.setVisi(false);
    }

    private void fillPlayers(List<PacketTournamentPlayer> players)
    {
        if (players == null) return;
        // Keeps the name and the level off the cell's edges.
        int padding = ScaleUtils.scaledPosition(ScreenManager.Instance.gSize == GSize.G480 ? 15 : 30);
        foreach (PacketTournamentPlayer player in players)
        {
            // The click delegate captures this per-row copy.
            PacketTournamentPlayer localPlayer = player;
            ImageButtonControl item = ScreenUtils.addImageSlicedButton(scroll.grid.gameObject, "player" + player.userId, "a1_line", "a1_line-selected",
                                                                       (int)scroll.grid.cellWidth, (int)scroll.grid.cellHeight, null, null, UIWidget.Pivot.Center, Vector3.zero);
            // Opens that player's card, or the own character screen when the row is the player
            // himself.
            item.button.addScaleEvent(delegate { ScreenUserCharacter.showWithCheckOnSelf(localPlayer.userId); });
            UILabel nameLabel = ScreenUtils.addLabel(item.gameObject, "name", textStyle, player.name, UIWidget.Pivot.Left);
            // Name is left-aligned at the cell's left edge plus padding; e.g. cell width 400 and
            // padding 30 give x = -170.
            nameLabel.transform.localPosition = new Vector3(-scroll.grid.cellWidth / 2f + padding, 0f);
            GameObject raceMarker = ScreenUtils.addSprite(item.gameObject, "race", FormatUtils.raceMarker(player.race), UIWidget.Pivot.Right).gameObject;
            // A right-pivoted sprite anchored to the label's left side, so the race mark ends
            // where the name begins.
            ScreenUtils.addAnchorWithPixelOffset(raceMarker, nameLabel.gameObject, Vector2.zero, UIAnchor.Side.Left);
            UILabel levelLabel = ScreenUtils.addLabel(item.gameObject, "level", textStyle, player.level.ToString(), UIWidget.Pivot.Right);
            // Level is right-aligned, mirroring the name, e.g. x = 170 for the same cell.
            levelLabel.transform.localPosition = new Vector3(scroll.grid.cellWidth / 2f - padding, 0f);
            scroll.addDragScrollView(item.gameObject);
        }
        scroll.reposition();
    }

    private void onRegisterClickAction()
    {
        // Toggle and wait run only when the checks pass; a refused click shows a dialog and leaves
        // the button enabled.
        ScreenTournamentRegistration.checkTournamentRegisterConstrains(tournament, delegate
        {
            ScreenTournamentRegistration.toggleRegister(tournament);
            // The button stays disabled until refresh brings the server's answer.
            wait();
        });
    }

    private void wait()
    {
        regButton.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
        WaitPanel.setVisi(true);
    }

    public override void onBackPressed()
    {
        // A player who is in a tournament goes back to the location screen instead of the previous
        // one.
        if (UserState.Instance.Tournament == null)
        {
            base.onBackPressed();
        }
        else
        {
            ScreenLocation.Instance.show(ScreenManager.Instance);
        }
    }
}
