/*
 * A packet with no fields whose doJob does nothing.
 */
using JsonFx.Json;

public class PacketDuelsStartPrivate : Packet {
	
	public override void doJob (PacketContext context) {}
}
