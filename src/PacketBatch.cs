/*
 * Hands its packets string to the network manager's addPackets in one call.
 */
using JsonFx.Json;

public class PacketBatch : Packet {
	public string packets;
	
	public PacketBatch(){}
	
	public override void doJob (PacketContext context) {
		NetworkManagerAsync.instance.addPackets(packets);
	}
}
