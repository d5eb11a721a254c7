/*
 * Builds a land screen from the last PacketLand it received. The screen has a summary line, one
 * scroll list of the qualification, defence and attack players, and a row of buttons from the
 * bottom left. showLand stores the packet, releases the screen lock if this screen took it, and
 * shows the screen, which rebuilds everything from the packet. Refresh, register and unregister
 * lock the screen and send a request, and the next showLand ends that wait. The fight button opens
 * the capture or qualification fight screen for the land's fight id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State of one clan land in its capture cycle: owner, capture day, the registered players, and the
/// register, fight and refresh buttons the state allows. Each PacketLand rebuilds it.
/// </summary>
public class ScreenLandWait : ScreenParent
{
    private static readonly ScreenLandWait _instance = new ScreenLandWait();

    public static ScreenLandWait Instance { get { return _instance; } }

    /// <summary>
    /// create reads it without a null check, so showLand has to run before the screen is shown.
    /// </summary>
    private PacketLand land;
    // Set while a request of this screen is awaited with the screen locked.
    private bool waiting;
    private ScrollView view;
    private Style style;
    private Style titleStyle;
    private Style buttonStyle;

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("land");
        base.show(_sm);
        if (_sm.gSize == GSize.G480)
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        create(_sm);
    }

    /// <summary>
    /// Server answer to a land request or action: rebuilds the screen when it is showing, else opens it.
    /// </summary>
    public void showLand(PacketLand land)
    {
        this.land = land;
        // Unlocks only a lock this screen took, so a land packet that arrives without a request
        // from here leaves other locks alone.
        if (waiting)
        {
            waiting = false;
            ScreenParent.screenUnlock();
        }
        // Each packet leads to a new show, which rebuilds the whole layout from it.
        show(ScreenManager.Instance);
    }

    private void create(ScreenManager _sm)
    {
        int rowH, butW, butH, butX, butY, infoY;
        Vector4 margins;
        if (_sm.gSize == GSize.G480)
        {
            rowH = ScaleUtils.scaledPosition(30);
            butW = ScaleUtils.scaledPosition(132);
            butH = ScaleUtils.scaledPosition(42);
            butX = ScaleUtils.scaledPosition(70);
            butY = ScaleUtils.scaledPosition(40);
            infoY = -ScaleUtils.scaledPosition(45);
            margins = ScaleUtils.scaledVector(new Vector4(-110f, 15f, 90f, -15f));
        }
        else
        {
            rowH = ScaleUtils.scaledPosition(40);
            butW = ScaleUtils.scaledPosition(185);
            butH = ScaleUtils.scaledPosition(64);
            butX = ScaleUtils.scaledPosition(123);
            butY = ScaleUtils.scaledPosition(70);
            infoY = -ScaleUtils.scaledPosition(70);
            margins = ScaleUtils.scaledVector(new Vector4(-150f, 30f, 130f, -30f));
        }
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        GameObject panel = panelScreen.gameObject;

        // Owner, capture day and state, and the attacking clan once there is one.
        string info = (land.clan == 0 || string.IsNullOrEmpty(land.name) ? Localization.Get("land_free") : land.name)
            + ", " + FormatUtils.formatCaptureDay(land.day) + ", " + Localization.Get("land_state_" + land.state.ToString().ToLower());
        if (!string.IsNullOrEmpty(land.attackName))
        {
            // When the attacking clan is the player's own, the text names this land as its target;
            // otherwise it names the attacking clan.
            info += "\n" + (land.attackId == ClanManager.Instance.Id ? FormatUtils.localizeFormat("attack_to", land.name)
                : FormatUtils.localizeFormat("defence_from", land.attackName));
        }
        UILabel infoLabel = ScreenUtils.addLabel(panel, "info", titleStyle, info, UIWidget.Pivot.Center, 1);
        infoLabel.transform.localPosition = new Vector3(0, infoY);

        UISprite bg = ScreenUtils.addSlicedSprite(panel, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        AnchorsUtils.unified(bg, panelScreen.transform, margins);
        NGUITools.AddWidgetCollider(bg.gameObject);
        view = ScreenUtils.addScrollView(panel, bg.transform, new Vector4(0, 0), 1, bg.width, rowH, 1, UIGrid.Arrangement.Horizontal,
                                         UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        // The three groups are added in this fixed order, and addUsers skips empty ones without a
        // header.
        addUsers("land_qualification", land.qualification);
        addUsers("land_defence", land.defend);
        addUsers("land_attack", land.attack);
        view.reposition();

        // Buttons from the bottom left: refresh, then register or unregister, then the running fight.
        int x = butX;
        addButton(panel, "refresh", "refresh", butW, butH, x, butY, () => {
            lockAndWait();
            NetworkManagerAsync.instance.sendLandRequest(land.loc);
        });
        x += butW;
        // Register or unregister depends on the share; any other share shows neither, and the
        // fight button moves left into that place.
        if (land.share == PacketLand.Share.OPEN)
        {
            addButton(panel, "landRegister", "register", butW, butH, x, butY, () => sendAction(PacketLandAction.Type.REGISTER));
            x += butW;
        }
        else if (land.share == PacketLand.Share.REGISTERED)
        {
            addButton(panel, "landUnregister", "unregister", butW, butH, x, butY, () => sendAction(PacketLandAction.Type.UNREGISTER));
            x += butW;
        }
        // The fight button appears only for a nonzero fight id in qualification or capture state.
        if (land.fightId != 0 && (land.state == PacketLand.State.QUALIFICATION || land.state == PacketLand.State.CAPTURE))
        {
            // Id and kind are taken when the screen is built, so the button opens the fight this
            // packet described.
            long fightId = land.fightId;
            bool capture = land.state == PacketLand.State.CAPTURE;
            addButton(panel, "landFight", "curFights", butW, butH, x, butY, () => {
                if (capture) ScreenLandCaptureFight.show(fightId); else ScreenLandQualificationFight.show(fightId);
            });
        }
    }

    private void addButton(GameObject parent, string name, string key, int w, int h, int x, int y, EventDelegate.Callback action)
    {
        ImageButtonControl button = ScreenUtils.addImageSlicedButton(parent, name, "a1_button-scale", "a1_button-scale-selected", w, h, buttonStyle, key);
        // Placed with its bottom-left corner at (x, y) from the bottom left of the screen.
        ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.BottomLeft, new Vector3(x, y, 0));
        button.button.addClickEvent(action);
    }

    private void sendAction(PacketLandAction.Type action)
    {
        // The reply reaches showLand, which unlocks the screen and rebuilds it.
        lockAndWait();
        NetworkManagerAsync.instance.sendLandAction(action);
    }

    // The server answers with the new land state, which unlocks and rebuilds the screen.
    private void lockAndWait()
    {
        // Repeated clicks while a reply is awaited do not lock the screen again.
        if (waiting) return;
        waiting = true;
        ScreenParent.screenLock(ScreenManager.Instance);
    }

    /// <summary>
    /// A header row and one row per player; an empty or missing list adds nothing.
    /// </summary>
    private void addUsers(string titleKey, List<PacketUser> users)
    {
        // A null or empty list adds neither the header nor any rows.
        if (users == null || users.Count == 0) return;
        GameObject grid = view.grid.gameObject;
        GameObject title = NGUITools.AddChild(grid);
        title.name = titleKey;
        ScreenUtils.addLabelLocalized(title, "label", titleStyle, titleKey, UIWidget.Pivot.Center);
        view.addDragScrollView(title);
        int padding = ScaleUtils.scaledPosition(20);
        foreach (PacketUser user in users)
        {
            // Copied so that each row's click delegate opens its own user.
            long userId = user.id;
            ImageButtonControl ibc = ScreenUtils.addImageSlicedButton(grid, "user" + user.id, "a1_line", "a1_line-selected", (int)view.grid.cellWidth, (int)view.grid.cellHeight);
            ibc.label = ScreenUtils.addLabel(ibc.gameObject, "name", style, user.name, UIWidget.Pivot.Left);
            ibc.label.transform.localPosition = new Vector3(-view.grid.cellWidth / 2 + padding, 0);
            // The race sprite is anchored to the left side of the name label.
            ScreenUtils.addAnchor(ScreenUtils.addSprite(ibc.gameObject, "race", FormatUtils.raceMarker(user.race), UIWidget.Pivot.Right).gameObject,
                                  ibc.label.gameObject, Vector2.zero, UIAnchor.Side.Left);
            UILabel level = ScreenUtils.addLabel(ibc.gameObject, "level", style, user.level.ToString(), UIWidget.Pivot.Right);
            // The level is right-aligned at the same padding in from the right edge of the cell as
            // the name has from the left.
            level.transform.localPosition = new Vector3(view.grid.cellWidth / 2 - padding, 0);
            // A click opens that player's character screen through showWithCheckOnSelf.
            ibc.button.addClickEvent(() => ScreenUserCharacter.showWithCheckOnSelf(userId));
            view.addDragScrollView(ibc.gameObject);
        }
    }
}
