/// <summary>
/// A packet with no fields whose doJob does nothing.
/// </summary>
public class PacketChatStop : Packet {
	
	public override void doJob (PacketContext context) {
	}
}
