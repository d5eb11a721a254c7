/// <summary>
/// A packet with no fields whose doJob does nothing.
/// </summary>
public class PacketClanTotemBuy : Packet {
	
	public override void doJob (PacketContext context) {
	}
}
