/// <summary>
/// Carries a chat id set by its constructor, and doJob does nothing.
/// </summary>
public class PacketChatStart : Packet {
	public int chatId;
	
	public PacketChatStart(int chatId) {
		this.chatId = chatId;
	}
	
	public override void doJob (PacketContext context) {}
}
