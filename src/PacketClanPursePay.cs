/// <summary>
/// Carries a gold amount set by its constructor, and doJob does nothing.
/// </summary>
public class PacketClanPursePay : Packet {
	public int gold;
	
	public PacketClanPursePay(int gold) {
		this.gold = gold;
	}
	
	public override void doJob (PacketContext context) {
	}
}
