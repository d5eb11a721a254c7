/*
 * Shows another player's profile card as a singleton screen. show(userId) clears the cached answer
 * and builds an empty frame with a wait panel; show(ScreenManager) sends the request only when the
 * cached answer belongs to another user, so showing the same card again draws it from the cache.
 * setCharacterInfo stores the answer and draws it only while this screen is current and its frame
 * exists; hide clears bg and content, so an answer arriving after the card was left is stored but
 * not drawn. fill rebuilds everything under one content object, so it can run again after a friend
 * or ignore change.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Another player's card. show(userId) opens it empty and asks the server (CHARACTER_OTHER_REQUEST);
/// setCharacterInfo fills it with the answer: name, level, race, clan, rating, votes, fights and worn
/// things, with buttons to vote, write, befriend, ignore and to invite to or remove from the clan.
/// </summary>
public class ScreenUserCharacter : ScreenParent
{
    private static readonly ScreenUserCharacter _instance = new ScreenUserCharacter();

    public static ScreenUserCharacter Instance { get { return _instance; } }

    /// <summary>
    /// userId is the player asked about; info is the last answer received, which may be about
    /// another player.
    /// </summary>
    private long userId;
    private PacketCharacterOther info;
    private UISprite bg;
    private GameObject content;
    private Style style;
    private Style titleStyle;
    private Style buttonStyle;
    private int butW, butH;

    public static void show(long userId)
    {
        Instance.userId = userId;
        // Clearing info makes the next show always send a request, even for the same player.
        Instance.info = null;
        Instance.show(ScreenManager.Instance);
    }

    // The player's own id opens his own character instead.
    public static void showWithCheckOnSelf(long userId)
    {
        if (userId == UserState.Instance.Id) {
            ScreenCharacter.Instance.show(ScreenManager.Instance);
        } else {
            show(userId);
        }
    }

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("profile");
        base.show(_sm);
        bool small = _sm.gSize == GSize.G480;
        style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 14 : 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 18 : 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 14 : 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        butW = ScaleUtils.scaledPosition(small ? 130 : 190);
        butH = ScaleUtils.scaledPosition(small ? 32 : 44);
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        bg = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        AnchorsUtils.unified(bg, panelScreen.transform, ScaleUtils.scaledVector(small ? new Vector4(-55, 15, 15, -15) : new Vector4(-77, 30, 30, -30)));
        NGUITools.AddWidgetCollider(bg.gameObject);
        WaitPanel.create(bg.gameObject, style, bg.gameObject);
        // The cached answer is drawn only when it matches the id asked for.
        if (info != null && info.userId == userId) {
            WaitPanel.setVisi(false);
            fill();
        } else {
            NetworkManagerAsync.instance.sendUserRequest(userId);
        }
    }

    public void setCharacterInfo(PacketCharacterOther info)
    {
        this.info = info;
        // userId follows the answer, so a later show(ScreenManager) finds the cache matching.
        userId = info.userId;
        // After hide bg is null, so an answer arriving once the card is left is only stored.
        if (ScreenManager.Instance.getCurrentScreen() == this && bg != null) {
            WaitPanel.setVisi(false);
            fill();
        }
    }

    private void fill()
    {
        // The old content is destroyed so a refill replaces the card instead of stacking a second
        // one over it.
        if (content != null) NGUITools.Destroy(content);
        content = NGUITools.AddChild(bg.gameObject);
        content.name = "character";
        // The frame's top-left corner inside its margin, in bg's local space, whose origin is the
        // frame's centre.
        float top = bg.height / 2 - ScreenUtils.topLeft.y, left = -bg.width / 2 + ScreenUtils.topLeft.x;
        UILabel name = ScreenUtils.addLabel(content, "name", titleStyle, info.name + " [" + info.level + "]", UIWidget.Pivot.TopLeft, 2);
        name.transform.localPosition = new Vector3(left, top);
        string race = FormatUtils.raceMarker(info.race);
        // Right-pivoted at the name's corner, the race mark sits just left of the name, in the
        // margin.
        if (race != null) ScreenUtils.addSprite(content, "race", race, UIWidget.Pivot.TopRight, 2).transform.localPosition = new Vector3(left, top);

        StringBuilder sb = new StringBuilder();
        // The clan line appears only for a clanId above 0.
        if (info.clanId > 0) sb.Append(Localization.Get("Clan")).Append(": ").Append(info.clanName).Append(" (").Append(info.clanStatus).Append(")\n");
        sb.Append(Localization.Get("rating")).Append(": ").Append(info.ration).Append('\n');
        sb.Append(Localization.Get("reputation")).Append(": ").Append(info.reputation).Append('\n');
        sb.Append(Localization.Get("votes")).Append(": +").Append(info.voitesP).Append(" / -").Append(info.voitesM).Append('\n');
        sb.Append(Localization.Get("fights_monsters")).Append(": ").Append(info.fightMonsterW).Append(" / ").Append(info.fightMonsterF).Append('\n');
        sb.Append(Localization.Get("fights_players")).Append(": ").Append(info.fightPlayerW).Append(" / ").Append(info.fightPlayerF);
        UILabel stats = ScreenUtils.addLabel(content, "stats", style, sb.ToString(), UIWidget.Pivot.TopLeft, 2);
        stats.transform.localPosition = new Vector3(left, top - name.height - ScreenUtils.topLeft.y);
        // The builder is emptied and reused for the worn things.
        sb.Length = 0;
        if (info.weared != null) {
            foreach (KeyValuePair<string, ColoredLabel> thing in info.weared) {
                sb.Append(Localization.Get(thing.Key)).Append(": ").Append(thing.Value.format()).Append('\n');
            }
        }
        // The worn things start at the frame's horizontal centre, filling its right half.
        ScreenUtils.addLabel(content, "weared", style, sb.ToString(), UIWidget.Pivot.TopLeft, 2).transform.localPosition = new Vector3(0, top);

        UserState us = UserState.Instance;
        // Copied into locals so the button delegates keep these values even if a later answer
        // replaces info.
        long id = info.userId;
        string userName = info.name;
        List<KeyValuePair<string, EventDelegate.Callback>> buttons = new List<KeyValuePair<string, EventDelegate.Callback>>();
        buttons.Add(button("voteGood", () => NetworkManagerAsync.instance.sendVote(id, PacketVote.Vote.GOOD)));
        buttons.Add(button("voteBad", () => NetworkManagerAsync.instance.sendVote(id, PacketVote.Vote.BAD)));
        buttons.Add(button("writeMessage", () => ScreenContactBaseChat.show(id, userName, null)));
        if (us.isFriend(id)) {
            // Friend and ignore changes update UserState at once and refill, so the button flips
            // without waiting for the server; adding a friend only sends a request and does not
            // refill.
            buttons.Add(button("removeFriend", () => {
                NetworkManagerAsync.instance.sendFriendRemove(id);
                us.removeFriend(id);
                fill();
            }));
        } else {
            buttons.Add(button("addFriend", () => NetworkManagerAsync.instance.sendFriendRequest(id)));
        }
        if (us.isIgnored(id)) {
            buttons.Add(button("fromIgnoreList", () => {
                us.ignoreListRemove(id);
                NetworkManagerAsync.instance.sendIgnoreListRemove(id);
                fill();
            }));
        } else {
            buttons.Add(button("toIgnoreList", () => {
                us.ignoreListAdd(id, userName);
                NetworkManagerAsync.instance.sendIgnoreListAdd(id);
                fill();
            }));
        }
        if (info.clanId > 0) buttons.Add(button("clanInfo", () => ScreenClanAnother.show(info.clanId)));
        if (info.invite) buttons.Add(button("clanInvite", () => NetworkManagerAsync.instance.sendClanInvite(id)));
        if (info.cancelInvite) buttons.Add(button("clanInviteCancel", () => NetworkManagerAsync.instance.sendClanInviteCancel(id)));
        if (info.canClanKick) {
            buttons.Add(button("clanKick", () => ScreenMsgBox.showRemoveFromClanDialog(userName,
                () => NetworkManagerAsync.instance.sendClanAssign(id, PacketClanAssign.AssignType.REMOVE))));
        }
        // Three to a row along the bottom of the card.
        float bottom = -bg.height / 2 + ScreenUtils.topLeft.y + butH / 2;
        // Rows are laid out from the bottom up so the last row sits at bottom. With 7 buttons,
        // (7-1)/3 = 2: buttons 0-2 sit two button heights above bottom, 3-5 one height, and 6 at
        // bottom; columns 0, 1, 2 sit at -butW, 0 and +butW.
        for (int i = 0; i < buttons.Count; i++) {
            int row = i / 3, col = i % 3;
            ImageButtonControl b = ScreenUtils.addImageSlicedButton(content, buttons[i].Key, "a1_button-scale", "a1_button-scale-selected", butW, butH, buttonStyle, buttons[i].Key);
            b.transform.localPosition = new Vector3((col - 1) * butW, bottom + (((buttons.Count - 1) / 3) - row) * butH);
            b.button.addClickEvent(buttons[i].Value);
        }
    }

    private static KeyValuePair<string, EventDelegate.Callback> button(string name, EventDelegate.Callback onClick)
    {
        return new KeyValuePair<string, EventDelegate.Callback>(name, onClick);
    }

    public override void hide(ScreenManager sm)
    {
        // Clearing bg and content after the base hide keeps setCharacterInfo and fill from drawing
        // into a screen that is gone.
        base.hide(sm);
        bg = null;
        content = null;
    }
}
