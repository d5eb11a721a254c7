/// <summary>
/// Sets one user's online flag in UserState from id and online.
/// </summary>
public class PacketContactStatus : Packet {
	public long id;
	public bool online;
	
	public override void doJob (PacketContext context) {
		UserState.Instance.updateOnlineStatus(id, online);
	}
}
