/// <summary>
/// Logs the id and removes that user's friend invite from UserState.
/// </summary>
public class PacketFriendInviteRemove : Packet {
	public long userId;
	
	public override void doJob (PacketContext context) {
		UnityEngine.Debug.Log("PacketFriendInviteRemove: " + userId);
		UserState.Instance.removeInviteFriend(userId);
	}
}
