/*
 * Replaces ClanManager's member list, then updates each listed user's online status in UserState.
 */
using System.Collections.Generic;

public class PacketClanUserList : Packet {
	public List<PacketClanUser> list;
	
	public override void doJob (PacketContext context) {
		ClanManager.Instance.Members = list;
		foreach(PacketClanUser user in list) {
			UserState.Instance.updateOnlineStatus(user.id, user.online);
		}
	}
}
