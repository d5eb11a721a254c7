/// <summary>
/// Carries a user id and an AssignType, stored as its int value (1 to 3), and does nothing in
/// doJob.
/// </summary>
public class PacketClanAssign : Packet {
	public long userId;
	public int assignType;
	
	public PacketClanAssign(long userId, AssignType assignType) {
		this.userId = userId;
		this.assignType = (int)assignType;
	}
	
	public override void doJob (PacketContext context) {
	}
	
	public enum AssignType {
		SET_MASTER = 1,
		UNSET_MASTER = 2,
		REMOVE = 3
	}
}
