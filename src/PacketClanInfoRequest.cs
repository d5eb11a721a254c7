/// <summary>
/// Carries a clan id set by its constructor, and doJob does nothing.
/// </summary>
public class PacketClanInfoRequest : Packet {
	public int clanId;
	
	public PacketClanInfoRequest(int clanId){
		this.clanId = clanId;
	}
	
	public override void doJob (PacketContext context) {}
}
