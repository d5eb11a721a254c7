/// <summary>
/// Carries a cancel flag set by its constructor, and doJob does nothing.
/// </summary>
public class PacketClanLeave : Packet {
	public bool cancel;
	
	public PacketClanLeave(bool cancel) {
		this.cancel = cancel;
	}
	
	public override void doJob (PacketContext context) {
	}
}
