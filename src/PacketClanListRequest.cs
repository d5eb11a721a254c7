/// <summary>
/// Carries an own flag plus a first index and a count for a range, and doJob does nothing.
/// </summary>
public class PacketClanListRequest : Packet {
	public bool own;
	public int first;
	public int count;
	
	public PacketClanListRequest(bool own, int first, int count){
		this.own = own;
		this.first = first;
		this.count = count;
	}
	
	public override void doJob (PacketContext context) {}
}
