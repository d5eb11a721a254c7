/// <summary>
/// Carries an optional mode, and doJob clears the InFight flag in UserState.
/// </summary>
public class PacketFightLeave : Packet {
	public int mode;
	
	public PacketFightLeave() {}
	
	public PacketFightLeave(int mode) {
		this.mode = mode;
	}
	
	public override void doJob (PacketContext context) {
		UserState.Instance.InFight = false;
	}
}
