/// <summary>
/// Carries a user id set by its constructor, and doJob does nothing.
/// </summary>
public class PacketFriendRequest : Packet {
	public long id;
	
	public PacketFriendRequest(long id){
		this.id = id;
	}
	
	public override void doJob (PacketContext context) {}
}
