/// <summary>
/// A packet with no fields whose doJob does nothing.
/// </summary>
public class PacketDuelsStartPublic : Packet {
	
	public override void doJob (PacketContext context) {}
}
