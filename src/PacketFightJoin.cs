/// <summary>
/// Carries a fight id set by its constructor, and doJob does nothing.
/// </summary>
public class PacketFightJoin : Packet {
	public long fightId;

	public PacketFightJoin(long fightId) {
		this.fightId = fightId;
	}
	
	public override void doJob (PacketContext context) {
	}
}
