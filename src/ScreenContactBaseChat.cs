/*
 * Shows a singleton chat screen for one conversation with one user. The static `show(userId,
 * userName, mailItem)` stores the target in instance fields and then calls the instance `show`,
 * which builds the layout. That method renders a cached thread, or requests it from the network
 * when none is cached. A network reply arrives through `addMailThread`, which caches it and
 * renders it if it belongs to the open user; live messages arrive through the public `addMessage`
 * overload. Rows are capped at `maxEntries`, and `hide` tears the view down and marks unread mail
 * as read. A `userId` of 0 is treated as administration, which gets neither the input box nor any
 * buttons.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ScreenContactBaseChat : ScreenParent {

    /// <summary>
    /// These ids choose the button set in `createButtons`; the static `show` always sets
    /// `CONTACT_CHAT_ID`.
    /// </summary>
    public const int CONTACT_CHAT_ID = 1;
    public const int FRIEND_CHAT_ID = 2;
    public const int IGNORE_CHAT_ID = 3;

	/// <summary>
	/// When this many rows are shown, the oldest row is destroyed before a new one is added.
	/// </summary>
	private const int maxEntries = 30;
	
	/// <summary>
	/// Keyed by thread id, which is compared with `userId`, so each entry is one user's thread. It
	/// survives `hide` and is emptied by `clear`, or per user by the clear and remove-contact
	/// buttons.
	/// </summary>
	private Dictionary<long, PacketMailThread> mailThreadCache = new Dictionary<long, PacketMailThread>();
	
	private int chatId;
	private long userId;
	private string userName;
	private bool ignored;
	/// <summary>
	/// May be null; `hide` only touches unread counters and the mail screen when it is set.
	/// </summary>
	private PacketMailItem mailItem;
	private PacketMailThread mailThread;
	
	private UILabel receivingLabel;
	private ScrollView view;

    private Style inputStyle;
    private Style chatStyle;
    private Style chatNameStyle;
    private Style buttonStyle;
	
	/// <summary>
	/// The number of rows currently in `view`; reset on hide and by the clear button so the
	/// eviction cap stays accurate.
	/// </summary>
	private int count;

    public ScreenContactBaseChat()
    {
    }

    private static readonly ScreenContactBaseChat _instance = new ScreenContactBaseChat();

    public static ScreenContactBaseChat Instance
    {
        get
        {
            return _instance;
        }
    }

    public override void show(ScreenManager _sm)
	{
		screenName = Localization.Get("screenContactChat");
		base.show(_sm);

		if (_sm.gSize == GSize.G480) {
			inputStyle		= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 
				16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			chatStyle		= StyleFactory.valueOf(LocationSizeSetup.Instance.chatFont480,
				14, "FFFFFF");
			buttonStyle		= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 
				14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			chatNameStyle	= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 
				14, "FFFFFF");
		} else {
			inputStyle		= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
				24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			chatStyle		= StyleFactory.valueOf(LocationSizeSetup.Instance.chatFont800,
				18, "FFFFFF");
			buttonStyle		= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
				18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			chatNameStyle	= StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font,
				18, "FFFFFF");
		}
		
		create(_sm);
		
		PacketMailThread cachedThread = null;
		// A cache hit renders immediately; otherwise the thread is rendered later when
		// `addMailThread` receives the reply.
		if (mailThreadCache.TryGetValue(userId, out cachedThread)) {
			Debug.Log("PacketMailThread from cache: " + cachedThread.mail.Count);
			init(cachedThread);
		} else {
			Debug.Log("PacketMailThread from network");
			NetworkManagerAsync.instance.sendMailThreadOpen(userId);
		}
	}
	
	public static void show(long userId, string userName, PacketMailItem mailItem)
	{
		Instance.chatId = CONTACT_CHAT_ID;
		Instance.userId = userId;
		Instance.userName = userName;
		Instance.ignored = UserState.Instance.isIgnored(userId);
		Instance.mailItem = mailItem;
		Instance.show(ScreenManager.Instance);
	}
	
	public override void hide(ScreenManager sm)
	{
		// Nulling `view` makes `addMessage(Mail)` ignore messages that arrive after the screen
		// closes.
		if (view != null) {
			view.clearAll();
		}
		view = null;
		count = 0;
		base.hide(sm);
		
		if (mailItem != null) {
			// Only a thread with unread mail is reported as read. Resetting `mNew` to 0 keeps a
			// later `hide` from sending the read again or decrementing the counters twice.
			if (mailItem.mNew > 0) {
				NetworkManagerAsync.instance.sendMailThreadRead(mailItem.id);
				UserState us = UserState.Instance;
				if (us.isFriend(this.userId)) {
					// The friend counter drops only for friends, while `AllMessageCount` always
					// drops by one.
					us.FriendsMessageCount -= 1;
				}
                us.AllMessageCount -= 1;
				mailItem.mNew = 0;
			}
			ScreenMail.Instance.setNewMessages(mailItem.id, 0);
		}
	}
	
	private void create(ScreenManager _sm) {
		
		UIPanel panel = _sm._panel;
		GSize gSize = _sm.gSize;
		
		int gap;
		Vector4 an;
		if (gSize == GSize.G480) {
			gap	= ScaleUtils.scaledPosition(5);
			an	= ScaleUtils.scaledVector(new Vector4(-55, 15, 45, -134));
		} else {
			gap	= ScaleUtils.scaledPosition(6);
			an	= ScaleUtils.scaledVector(new Vector4(-77, 30, 73, -204));
		}
		
		// Everything below is parented to `panel2`, which becomes this screen's `panelScreen`.
		UIPanel panel2 = ScreenUtils.addPanel(panel.gameObject, "panel", -1);
		panelScreen	= panel2;
		
		UISprite uic	= ScreenUtils.addSlicedSprite(panel2.gameObject,
            "a1_bg",
            "a1_bg",
            2,
            2,
            UIWidget.Pivot.Center,
            1);
		UISprite uis	= uic;
		AnchorsUtils.unified(uis, panel2.transform, an);
		NGUITools.AddWidgetCollider(uic.gameObject);
		
		string s		= FormatUtils.localizeFormat("dialog_with", userName);
		UILabel label	= ScreenUtils.addLabel(uic.gameObject, "item", inputStyle,
			s, UIWidget.Pivot.Top, 2);
		AnchorsUtils.unified(label, uic.transform, 
			new Vector4(-ScreenUtils.topLeft.y, 0, -ScreenUtils.topLeft.y - label.height, 0),
			new Vector4(1, 0, 1, 1));
		
		string s2		= FormatUtils.localizeFormat("ignore_msg", userName);
		receivingLabel	= ScreenUtils.addLabel(uic.gameObject, "item", buttonStyle,
			s2, UIWidget.Pivot.Top, 2);
		// `receivingLabel` is stacked under the title and the delimiter under it. Deactivating the
		// label later keeps its transform, so the delimiter's place does not change.
		AnchorsUtils.unified(receivingLabel, label.transform,
			new Vector4(0, 0, -receivingLabel.height, 0),
			new Vector4(0, 0, 0, 1));
		
		GameObject line	= ScreenUtils.addSlicedSprite(uic.gameObject,
            "a1_delimiter",
            "a1_delimiter",
            (int) uis.width,
            gap,
            UIWidget.Pivot.Top,
            2).gameObject;
		AnchorsUtils.unified(line, receivingLabel.transform,
			new Vector4(0, 0, -gap, 0),
			new Vector4(0, 0, 0, 1));
		NGUITools.SetActive(receivingLabel.gameObject, false);
		
		// The top inset puts the message list just below the delimiter. With a 400-high
		// background, the delimiter at y=150 and a gap of 6, the inset is -(200-150+6) = -56.
		view = ScreenUtils.addScrollView(panel2.gameObject, uic.transform,
			new Vector4(-(uis.height / 2 - line.transform.localPosition.y + gap), 0),
			1, 
			1,
			UITable.Direction.Down,
			UIScrollView.Movement.Vertical,
			"a1_scroll", "a1_scroll-handler", 
			UIProgressBar.FillDirection.TopToBottom,
			UIAnchor.Side.Left);

		// Administration threads are read-only, so they get no input field.
		if (!isAdministration()) {
			createInput(panel2.gameObject, uic.gameObject, gSize);
		}
		createButtons(panel2.gameObject, gSize, uic.gameObject);
	}
	
	private bool isAdministration()
	{
		return userId == 0;
	}
	
	private void createInput(GameObject _parent, GameObject target, GSize gSize)
	{
		Vector4 anchor;
		if (gSize == GSize.G480) {
			anchor		= ScaleUtils.scaledVector(new Vector4(0, 0, -25));
		} else {
			anchor		= ScaleUtils.scaledVector(new Vector4(0, 0, -38));
		}
		
		// Submitted text goes to `sendMailMessage`, which only sends it; nothing is added to the
		// view here.
		ScreenUtils.addInput(_parent, target.transform, anchor, 0,
			UIInput.InputType.Standard, UIInput.KeyboardType.Default, UIInput.Validation.None,
			"enter_text", inputStyle, sendMailMessage);
	}
	
	private void sendMailMessage(string text)
	{
        Debug.Log("sendMailMessage: " + text);
		NetworkManagerAsync.instance.sendMail(userId, text);
	}
	
	private void createButtons(GameObject _parent, GSize gSize, GameObject target)
	{
		int buttonGap;
		Vector4 anchor;
		if (gSize == GSize.G480) {
			buttonGap	= ScaleUtils.scaledPosition(32);
			// Each later button shifts x and z by `buttonGap`. In the non-G480 branch, before
			// scaling, `(0,10,-48,148)` becomes `(-48,10,-96,148)` for the second button.
			anchor		= ScaleUtils.scaledVector(new Vector4(0, 5, -32, 115));
		} else {
			buttonGap	= ScaleUtils.scaledPosition(48);
			anchor		= ScaleUtils.scaledVector(new Vector4(0, 10, -48, 148));
		}

		if (chatId == IGNORE_CHAT_ID) {
			// Profile, unignore, clear
			addProfileButton(_parent, target, anchor);
			anchor -= new Vector4(buttonGap, 0, buttonGap);
			addIgnoreButton(_parent, target, anchor);
			anchor -= new Vector4(buttonGap, 0, buttonGap);
			addClearButton(_parent, target, anchor);
		} else if (chatId == CONTACT_CHAT_ID) {
			// Profile, ignore, clear, remove contact
			addProfileButton(_parent, target, anchor);
			anchor -= new Vector4(buttonGap, 0, buttonGap);
			addIgnoreButton(_parent, target, anchor);
			anchor -= new Vector4(buttonGap, 0, buttonGap);
			addClearButton(_parent, target, anchor);
			anchor -= new Vector4(buttonGap, 0, buttonGap);
			addRemoveContactButton(_parent, target, anchor);
		} else if (chatId == FRIEND_CHAT_ID) {
            // Profile, clear
            addProfileButton(_parent, target, anchor);
            // Skipping two slots puts the clear button in the same place as in the other two
            // layouts.
            anchor -= new Vector4(buttonGap * 2, 0, buttonGap * 2);
            addClearButton(_parent, target, anchor);
		}
	}
	
	private void addProfileButton(GameObject _parent, GameObject anchor, Vector4 pos)
	{
		if (isAdministration()) {
			return;
		}

		ImageButtonControl profileButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
            2, 2, buttonStyle, "profile");
		AnchorsUtils.unified(profileButton.uisprite, anchor.transform, 
			pos, new Vector4(1, 1, 1, 1));
		profileButton.button.addClickEvent(delegate {
			// The profile opens only once a thread has been loaded into `mailThread`.
			if (mailThread != null) {
				ScreenUserCharacter.show(userId);
			}
		});
	}
	
	private void addIgnoreButton(GameObject _parent, GameObject anchor, Vector4 pos)
	{
		if (isAdministration()) {
			return;
		}
		// Friends get no ignore toggle, so in a contact chat with a friend that slot stays empty.
		if (UserState.Instance.isFriend(userId)) {
			return;
		}

		ImageButtonControl toIgnore = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
            2,
            2,
            buttonStyle,
            "toIgnoreList");
		AnchorsUtils.unified(toIgnore.uisprite, anchor.transform,
			pos, new Vector4(1, 1, 1, 1));
		
		// Both buttons share one position and only one is active at a time, according to
		// `ignored`.
		ImageButtonControl fromIgnore = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
            2, 2, buttonStyle, "fromIgnoreList");
		AnchorsUtils.unified(fromIgnore.uisprite, anchor.transform,
			pos, new Vector4(1, 1, 1, 1));
		
		toIgnore.button.addClickEvent(delegate {
			toggleIgnored(toIgnore, fromIgnore);
		});
		fromIgnore.button.addClickEvent(delegate {
			toggleIgnored(toIgnore, fromIgnore);
		});
		
		if (ignored) {
			NGUITools.SetActive(toIgnore.gameObject, false);
			NGUITools.SetActive(fromIgnore.gameObject, true);
		} else {
			NGUITools.SetActive(toIgnore.gameObject, true);
			NGUITools.SetActive(fromIgnore.gameObject, false);
		}
	}
	
	private void toggleIgnored(ImageButtonControl toIgnore, ImageButtonControl fromIgnore)
	{
		// Flips the local flag first, then applies the new state to `UserState`, the server and
		// the visible button.
		ignored = !ignored;
		if (ignored) {
			UserState.Instance.ignoreListAdd(userId, userName);
			NetworkManagerAsync.instance.sendIgnoreListAdd(userId);
			NGUITools.SetActive(toIgnore.gameObject, false);
			NGUITools.SetActive(fromIgnore.gameObject, true);
		} else {
			UserState.Instance.ignoreListRemove(userId);
			NetworkManagerAsync.instance.sendIgnoreListRemove(userId);
			NGUITools.SetActive(toIgnore.gameObject, true);
			NGUITools.SetActive(fromIgnore.gameObject, false);
		}
	}
	
	private void addClearButton(GameObject _parent, GameObject anchor, Vector4 pos)
	{
		if (isAdministration()) {
			return;
		}

		ImageButtonControl clearButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
            2, 2, buttonStyle, "clearMsg");
		AnchorsUtils.unified(clearButton.uisprite, anchor.transform,
			pos, new Vector4(1, 1, 1, 1));
		clearButton.button.addClickEvent(delegate {
            // Dropping the cache entry makes the next `show` fetch the now-empty thread from the
            // network instead of redrawing the old messages.
            view.clearAll();
			count = 0;
			NetworkManagerAsync.instance.sendMailThreadClear(userId);
			mailThreadCache.Remove(userId);
		});
	}
	
	private void addRemoveContactButton(GameObject _parent, GameObject anchor, Vector4 pos)
	{
		if (isAdministration()) {
			return;
		}

		ImageButtonControl removeContactButton = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected",
            2, 2, buttonStyle, "removeContact");
		AnchorsUtils.unified(removeContactButton.uisprite, anchor.transform,
			pos, new Vector4(1, 1, 1, 1));
		removeContactButton.button.addClickEvent(delegate {
			// Removes the contact everywhere it is held (mail list, server, cache), then leaves
			// this screen.
			ScreenMail.Instance.removeMailItem(userId);
			NetworkManagerAsync.instance.sendMailThreadRemove(userId);
			mailThreadCache.Remove(userId);
			ScreenManager.Instance.showPreviousScreen();
		});
	}
	
	private void init(PacketMailThread data)
	{
		mailThread = data;
		// A thread that is not receiving reveals the `ignore_msg` notice under the title.
		if (!data.receiving) {
			NGUITools.SetActive(receivingLabel.gameObject, true);
		}
		addMessage(data);
	}
	
	public void addMailThread(PacketMailThread mailThread)
	{
		// Every thread is cached, but only the open user's thread is drawn.
		mailThreadCache[mailThread.id] = mailThread;
		if (mailThread.id == userId) {
			init(mailThread);
		}
	}
	
	private void addMessage(PacketMailThread data)
	{
		if (data.id != userId) {
			return;
		}
		foreach (Mail ms in data.mail) {
			addMessage(ms);
		}
	}
	
	private void addMessage(Mail m)
	{
		if (m == null || view == null) {
			return;
		}
		// Whether the content needed vertical scrolling before the row is added. Unless it did
		// both before and after, the scroll bar is forced to the end (value 1).
		bool wasAtBottom = view.scrollView.shouldMoveVertically;
		if (count >= maxEntries) {
			// The loop breaks after one pass, so only the first, oldest child is destroyed. At 30
			// rows, count goes to 29 here and back to 30 after the add.
			foreach (Transform child in view.table.transform) {
				NGUITools.Destroy(child.gameObject);
				break;
			}
			--count;
		}
		
		GameObject parent =	NGUITools.AddChild(view.table.gameObject);
		parent.name = "chatItem";
		
		StringBuilder sb = new StringBuilder();
		// NGUI color markup, where `[RRGGBB]` starts a color and `[-]` ends it; `inState` picks
		// the other user's name, otherwise the localized "you".
		sb.Append("[FFFFFF]");
		if (m.inState) {
			sb.Append(userName);
		} else {
			sb.Append(Localization.Get("you"));
		}
		sb.Append("[-] ");
		
		sb.Append("[f2ce3d]");
		sb.Append(" (");
		FormatUtils.appendDateTime(sb, m.dateMillis);
		sb.Append("):\n");
		sb.Append("[-] ");
		
		
        ScreenUtils.addLabel(parent, "item0", chatNameStyle, sb.ToString(), 
			UIWidget.Pivot.Left, (int) view.panel.finalClipRegion.z, 0, 1);
		
		sb = new StringBuilder();
		sb.Append("[FFFFFF]");
		sb.Append(m.text);
		sb.Append("[-] ");
		sb.Append("\n");
		
        ScreenUtils.addLabel(parent, "item1", chatStyle, sb.ToString(), 
			UIWidget.Pivot.TopLeft, (int) view.panel.finalClipRegion.z, 0, 1);
		
		view.addDragScrollView(parent);
		wasAtBottom &= view.scrollView.shouldMoveVertically;
		if (!wasAtBottom) {
			view.scrollBar.value = 1.0f;
		}
		view.chatReposition();
		count++;
	}

    /// <summary>
    /// Keeps any cached thread current and draws the message only when it belongs to the open
    /// conversation; no cache entry is created when none exists.
    /// </summary>
    public void addMessage(long userId, Mail message)
    {
        if (message == null) {
            return;
        }
	
		PacketMailThread mailThread = null;
		if (mailThreadCache.TryGetValue(userId, out mailThread)) {
			mailThread.addMessage(message);
		}
		if (this.userId == userId) {
			addMessage(message);
		}
	}
	
	public void clear()
	{
		// Only the cache is cleared; rows already in the open view stay until it is hidden or
		// cleared.
		mailThreadCache.Clear();
	}
	
}
