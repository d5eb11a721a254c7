/// <summary>
/// One chat message. The two-argument constructor sets only chatId and the text. doJob adds the
/// full message to the chat screen only if chatId equals that screen's current chat id, and drops
/// it otherwise.
/// </summary>
public class PacketChatMessage : Packet {
	public long id;
	public int chatId;
	public long ownerId;
	public string owner;
	public int level;
	public long time;
	public int color; //цвет автора
	public int race;
	public string message;
	public bool system;
	
	public PacketChatMessage() {
	}
	
	public PacketChatMessage(int chatId, string message) {
		this.chatId = chatId;
		this.message = message;
	}
	
	public override void doJob (PacketContext context) {
		ScreenChat chat = ScreenChat.Instance;
		if(chatId == chat.getChatId()) {
			chat.addMessage( id, message, color, time, ownerId, owner, level, race, system);
		}
	}
}
