/// <summary>
/// Carries a user id and a cancel flag from its constructor, and doJob does nothing.
/// </summary>
public class PacketClanInvite : Packet {
	public long userId;
	public bool cancel;
	
	public PacketClanInvite(long userId, bool cancel) {
		this.userId = userId;
		this.cancel = cancel;
	}
	
	public override void doJob (PacketContext context) {
	}
}
