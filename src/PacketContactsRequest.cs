/// <summary>
/// Carries a contact page, given by fromIndex and count, with three filter flags, and doJob does
/// nothing. The two-argument constructor leaves all three filters false.
/// </summary>
public class PacketContactsRequest : Packet {
	public bool filterOnline;
	public bool filterFriends;
	public bool filterNotRead;
	public int fromIndex;
	public int count;
	
	public PacketContactsRequest(int fromIndex, int count){
		this.fromIndex = fromIndex;
		this.count = count;
	}
	
	public PacketContactsRequest(int fromIndex, int count, bool filterOnline, bool filterFriends, bool filterNotRead){
		this.fromIndex = fromIndex;
		this.count = count;
		this.filterOnline = filterOnline;
		this.filterFriends = filterFriends;
		this.filterNotRead = filterNotRead;
	}
	
	public override void doJob (PacketContext context) {}
}
