/*
 * Applies one change to the clan in ClanManager, chosen by type. Rating, totem and purse changes
 * take param, add and remove take user or userId, and every other type sets a member's status.
 */
using System;

public class PacketClanChange : Packet {
	public Type type;
	public long userId;
	public PacketClanUser user;
	public int param;
	
	public override void doJob (PacketContext context) {
		ClanManager clan = ClanManager.Instance;
		if (type == Type.CLAN_RATIO) {
			clan.Rating = param;
		} else if (type == Type.USER_RATIO) {
			// A USER_RATIO change is dropped if Members is null or no member has userId, and only
			// the first match is updated.
			if(clan.Members != null) {
				foreach(PacketClanUser u in clan.Members) {
					if(u.id == userId) {
						u.ratio = param;
						break;
					}
				}
			}
		} else if (type == Type.ADD) {
			clan.addMember(user);
		} else if (type == Type.REMOVE) {
			clan.removeMember(userId);
		} else if (type == Type.CLAN_TOTEM) {
			// param is 1-based, so param 2 gives TotemIndex 1.
			clan.TotemIndex = param - 1;
		} else if (type == Type.CLAN_PURSE) {
			clan.Purse = param;
		} else {
			// STATUS_HEAD and STATUS_MASTER map directly, while STATUS_MEMBER or any other value
			// becomes MEMBER.
			PacketClanUser.Status status;
			if(type == Type.STATUS_HEAD) {
				status = PacketClanUser.Status.HEAD;
			} else if(type == Type.STATUS_MASTER) {
				status = PacketClanUser.Status.MASTER;
			} else {
				status = PacketClanUser.Status.MEMBER;
			}
			clan.setMemberStatus(userId, status);
		}
	}
	
	public enum Type {
		STATUS_HEAD = 1,
		STATUS_MASTER = 2,
		STATUS_MEMBER = 3,
		ADD = 4,
		REMOVE = 5,
		CLAN_TOTEM = 6,
		CLAN_PURSE = 7,
		CLAN_RATIO = 8,
		USER_RATIO = 9
	}
}
