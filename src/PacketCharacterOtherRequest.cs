/*
 * Carries one user id set by its constructor, and doJob does nothing.
 */
using JsonFx.Json;

public class PacketCharacterOtherRequest : Packet {
	public long id;
	
	public PacketCharacterOtherRequest(long id){
		this.id = id;
	}
	
	public override void doJob (PacketContext context) {}
}
