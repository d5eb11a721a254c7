/// <summary>
/// Carries a clan name set by its constructor, and doJob does nothing.
/// </summary>
public class PacketClanCreate : Packet {
	public string name;
	
	public PacketClanCreate(string name) {
		this.name = name;
	}
	
	public override void doJob (PacketContext context) {
	}
}
