/*
 * Keeps one chat's messages, capped at 50, and draws them as rows of a scroll table. show(chatId,
 * name) or showClan chooses the chat; show falls back to the tavern chat when chatId is 0. Only
 * when the chosen chat differs from the one being streamed does show stop the old stream, clear
 * the messages and start the new one. addMessage and emptyChat update the list even while nothing
 * is drawn, and touch widgets only while view is set. hide clears view. onStackLeave stops the
 * stream and resets the ids and messages, so the next show starts afresh. create rebuilds every
 * row from the stored list.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A chat room: the messages the server sends for the open chat, an input that sends a message,
/// the room's users (ScreenTavern) and the unread mail. Opening a room starts its messages;
/// leaving the screen's stack stops them. Messages are kept here, so a refresh draws them again.
/// </summary>
public class ScreenChat : ScreenParent
{
    // The tavern's chat, opened when no chat was chosen (ScreenTavern titles 4, 5 and 7), and the chat
    // of the player's own clan, whose clan the server knows.
    public const int DEFAULT_CHAT_ID = 5;
    /// <summary>
    /// showClan opens this chat under the clan's name.
    /// </summary>
    public const int CLAN_CHAT_ID = 6;
    /// <summary>
    /// When the 51st message arrives, the oldest is removed from both the list and the table.
    /// </summary>
    private const int MAX_MESSAGES = 50;

    // One message as the chat shows it; ScreenBanSelect bans its author.
    public class Message
    {
        public long id;
        public string message;
        public int color;
        public long time;
        public long senderId;
        public string senderName;
        public int senderLevel;
        public int race;
        public bool system;
    }

    private static readonly ScreenChat _instance = new ScreenChat();

    public static ScreenChat Instance { get { return _instance; } }

    /// <summary>
    /// chatId is the chat asked for and activeChatId is the one the server is streaming; 0 means
    /// none.
    /// </summary>
    private int chatId;
    private int activeChatId;
    private string chatName = string.Empty;
    /// <summary>
    /// This is set by emptyChat and cleared by a new message or a chat switch; the empty label
    /// shows only while it is set and the list is empty.
    /// </summary>
    private bool empty;
    private readonly List<Message> messages = new List<Message>();
    /// <summary>
    /// This is non-null only while the screen is drawn, and hide resets it.
    /// </summary>
    private ScrollView view;
    private UILabel emptyLabel;
    private Style style;
    private Style buttonStyle;

    // Opens chat chatId under the title chatName.
    public static void show(int chatId, string chatName)
    {
        Instance.chatId = chatId;
        // A null name becomes an empty title.
        Instance.chatName = chatName ?? string.Empty;
        Instance.show(ScreenManager.Instance);
    }

    public static void showClan()
    {
        show(CLAN_CHAT_ID, ClanManager.Instance.Name);
    }

    public int getChatId()
    {
        // Returns the streamed chat, which can differ from chatId until show has run.
        return activeChatId;
    }

    public override void show(ScreenManager _sm)
    {
        // A chatId of 0 means nothing was chosen, so the tavern chat opens.
        if (chatId == 0) {
            chatId = DEFAULT_CHAT_ID;
            chatName = Localization.Get("tavernChat");
        }
        screenName = Localization.Get("Chat");
        base.show(_sm);
        bool small = _sm.gSize == GSize.G480;
        style = StyleFactory.valueOf(small ? LocationSizeSetup.Instance.chatFont480 : LocationSizeSetup.Instance.chatFont800, small ? 14 : 18, "FFFFFF");
        buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 14 : 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        // Showing the same chat again, as a refresh does, keeps its messages and does not restart
        // the stream.
        if (activeChatId != chatId) {
            // The old stream is stopped before the new one starts, so only one chat is streamed.
            NetworkManagerAsync.instance.sendChatStop();
            messages.Clear();
            empty = false;
            activeChatId = chatId;
            NetworkManagerAsync.instance.sendChatStart(chatId);
        }
        create(_sm);
    }

    private void create(ScreenManager _sm)
    {
        bool small = _sm.gSize == GSize.G480;
        int butW = ScaleUtils.scaledPosition(small ? 110 : 160), butH = ScaleUtils.scaledPosition(small ? 32 : 44);
        Vector4 margins = ScaleUtils.scaledVector(small ? new Vector4(-55, 15, 80, -15) : new Vector4(-77, 30, 110, -30));
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        UISprite bg = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        AnchorsUtils.unified(bg, panelScreen.transform, margins);
        NGUITools.AddWidgetCollider(bg.gameObject);
        UILabel title = ScreenUtils.addLabel(bg.gameObject, "chatName", buttonStyle, chatName, UIWidget.Pivot.Top, 2);
        title.transform.localPosition = new Vector3(0, bg.height / 2 - ScreenUtils.topLeft.y);
        view = ScreenUtils.addScrollView(panelScreen.gameObject, bg.transform, new Vector4(-ScreenUtils.topLeft.y - title.height, 0), 1, 1, UITable.Direction.Down,
            UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
        emptyLabel = ScreenUtils.addLabelLocalized(bg.gameObject, "chatEmpty", buttonStyle, "chat_empty", UIWidget.Pivot.Center, 2);
        // The empty label stays hidden until the server reports no messages and none have arrived.
        NGUITools.SetActive(emptyLabel.gameObject, empty && messages.Count == 0);

        InputControl input = ScreenUtils.addInput(panelScreen.gameObject, bg.transform, new Vector4(0, 0, -butH, -2 * butW), 0,
            UIInput.InputType.Standard, UIInput.KeyboardType.Default, UIInput.Validation.None, "enter_text", buttonStyle, sendMessage);
        input.gameObject.name = "chatInput";
        // Both buttons are centred half a button height below the background's bottom edge; mail
        // sits at the right edge and users one button width to its left.
        float y = -bg.height / 2 - butH / 2;
        ImageButtonControl users = ScreenUtils.addImageSlicedButton(bg.gameObject, "chatUsers", "a1_button-scale", "a1_button-scale-selected", butW, butH, buttonStyle, "users");
        users.transform.localPosition = new Vector3(bg.width / 2 - butW * 1.5f, y);
        users.button.addClickEvent(delegate {
            ScreenTavern.Instance.setChatName(chatName);
            ScreenTavern.show(chatId);
        });
        ImageButtonControl mail = ScreenUtils.addImageSlicedButton(bg.gameObject, "chatMail", "a1_button-scale", "a1_button-scale-selected", butW, butH, buttonStyle, "mail");
        mail.transform.localPosition = new Vector3(bg.width / 2 - butW / 2, y);
        mail.button.addClickEvent(delegate { ScreenMail.Instance.show(ScreenManager.Instance); });
        // The mail button shows the player's unread message count.
        new NumMessagesItem(mail.gameObject, buttonStyle, _sm.gSize, 99, UserState.Instance.AllMessageCount, new Vector3(butW / 2, 0));

        foreach (Message m in messages) addRow(m);
        view.chatReposition();
        // The scroll bar is set to its end after the rows are rebuilt.
        if (view.scrollBar != null) view.scrollBar.value = 1f;
    }

    private void sendMessage(string text)
    {
        // Text that is empty or only whitespace is not sent; everything else goes to the streamed
        // chat.
        if (string.IsNullOrEmpty(text.Trim())) return;
        NetworkManagerAsync.instance.sendChatMessage(activeChatId, text);
    }

    // A message of the open chat (PacketChatMessage).
    public void addMessage(long id, string message, int color, long time, long ownerId, string owner, int level, int race, bool system)
    {
        Message m = new Message { id = id, message = message, color = color, time = time, senderId = ownerId, senderName = owner, senderLevel = level, race = race, system = system };
        messages.Add(m);
        empty = false;
        // The loop destroys only the first child of the table, which matches the message removed
        // at index 0.
        if (messages.Count > MAX_MESSAGES) {
            messages.RemoveAt(0);
            if (view != null) {
                foreach (Transform child in view.table.transform) {
                    NGUITools.Destroy(child.gameObject);
                    break;
                }
            }
        }
        // While the screen is not drawn, the message is only stored, and create draws it later.
        if (view == null) return;
        NGUITools.SetActive(emptyLabel.gameObject, false);
        addRow(m);
        view.chatReposition();
        if (view.scrollBar != null) view.scrollBar.value = 1f;
    }

    // The server has no messages for chat chatId.
    public void emptyChat(int chatId)
    {
        // Notices for any chat other than the streamed one are ignored.
        if (chatId != activeChatId) return;
        empty = true;
        if (view != null) NGUITools.SetActive(emptyLabel.gameObject, messages.Count == 0);
    }

    // A row: "[time] name[level]: text" in the author's colour (system messages have no author); clicking it
    // opens the author's card, and a moderator gets a ban button.
    private void addRow(Message m)
    {
        StringBuilder sb = new StringBuilder("[");
        FormatUtils.appendTime(sb, m.time);
        sb.Append("] ");
        if (!m.system) sb.Append(FormatUtils.formatColor(m.senderName + "[" + m.senderLevel + "]", m.color)).Append(": ");
        sb.Append(m.message);
        // Rows and labels take the width of the scroll panel's clip region.
        int width = (int)view.panel.finalClipRegion.z;
        GameObject row = NGUITools.AddChild(view.table.gameObject);
        row.name = "message" + m.id;
        UILabel label = ScreenUtils.addLabel(row, "text", style, sb.ToString(), UIWidget.Pivot.TopLeft, width, 0, 2);
        if (!m.system) {
            // The widget is sized to the label, which gives the row's collider its area; system
            // messages get no collider and no click.
            UIWidget hit = row.AddComponent<UIWidget>();
            hit.pivot = UIWidget.Pivot.TopLeft;
            hit.SetDimensions(width, label.height);
            NGUITools.AddWidgetCollider(row);
            long ownerId = m.senderId;
            new ButtonBuilder.Button(row).addClickEvent(delegate { ScreenUserCharacter.showWithCheckOnSelf(ownerId); });
            // The ban button appears only when the player has a non-empty ban configuration.
            if (UserState.Instance.BansConfig != null && UserState.Instance.BansConfig.Count > 0) {
                int w = ScaleUtils.scaledPosition(50);
                ImageButtonControl ban = ScreenUtils.addImageSlicedButton(row, "ban" + m.id, "a1_button-scale", "a1_button-scale-selected", w, label.height, buttonStyle, "ban");
                // The ban button is right-aligned in the row and vertically centred on the label.
                ban.transform.localPosition = new Vector3(width - w / 2, -label.height / 2);
                Message banned = m;
                ban.button.addClickEvent(delegate { ScreenBanSelect.show(banned); });
            }
        }
        view.addDragScrollView(row);
    }

    public override void hide(ScreenManager sm)
    {
        // Clearing view stops addMessage and emptyChat from touching widgets after they are
        // hidden.
        view = null;
        base.hide(sm);
    }

    // Off the stack: the server stops sending this chat's messages.
    public override void onStackLeave()
    {
        // Setting both ids to 0 makes the next show treat any chat, even the same one, as new and
        // start its stream again.
        NetworkManagerAsync.instance.sendChatStop();
        activeChatId = 0;
        chatId = 0;
        messages.Clear();
    }
}
