// Asks the server for the users of chat chatId.
public class PacketChatUserListRequest : Packet {
	public int chatId;
	
	public PacketChatUserListRequest(int chatId) {
		this.chatId = chatId;
	}
	
	public override void doJob (PacketContext context) {}
}
