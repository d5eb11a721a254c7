/*
 * Initialises the tavern screen with a chat id and its user entries, each holding a user id, a
 * name and a race.
 */
using System.Collections.Generic;

public class PacketChatUserList : Packet {
	public int chatId;
	public List<PacketChatUserListItem> items;
	
	public override void doJob (PacketContext context) {
		ScreenTavern.Instance.init(chatId, items);
	}
}

public class PacketChatUserListItem {
	public long userId;
	public string name;
	public int race;
}
