/// <summary>
/// One clan member's data, and doJob does nothing. Its Status enum (HEAD 1, MASTER 2, MEMBER 3) is
/// shared by the other clan packets.
/// </summary>
public class PacketClanUser : Packet {
	public long id;
	public string name;
	public int level;
	public int experience;
	public Status status;
	public int place;
	public bool frozen;
	public bool selected;
	public int ratio;
	public bool online;
	
	public override void doJob (PacketContext context) {
	}
	
	public enum Status {
		HEAD = 1,
		MASTER = 2,
		MEMBER = 3
	}
}
