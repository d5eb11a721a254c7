/// <summary>
/// Tells the chat screen that the chat with this chatId is empty.
/// </summary>
public class PacketChatIsEmpty : Packet {
	public int chatId;
	
	public override void doJob (PacketContext context) {
		ScreenChat.Instance.emptyChat(chatId);
	}
}
