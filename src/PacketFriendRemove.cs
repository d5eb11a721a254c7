/// <summary>
/// Carries a user id, and doJob logs it and removes that friend from UserState.
/// </summary>
public class PacketFriendRemove : Packet {
	public long userId;
	
	public PacketFriendRemove(){}
	
	public PacketFriendRemove(long userId){
		this.userId = userId;
	}
	
	public override void doJob (PacketContext context) {
		UnityEngine.Debug.Log("PacketFriendRemove: " + userId);
		UserState.Instance.removeFriend(userId);
	}
}
