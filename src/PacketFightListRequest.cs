/*
 * Carries a duel flag set by its constructor, and doJob does nothing.
 */
using JsonFx.Json;

public class PacketFightListRequest : Packet {
	public bool duel;
	
	public PacketFightListRequest(bool duel){
		this.duel = duel;
	}
	
	public override void doJob (PacketContext context) {}
}
