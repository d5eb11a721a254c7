/// <summary>
/// Loads the player's clan into ClanManager. doJob first widens the permission flags by status,
/// then copies every field, then refreshes the location screen if it is the current one.
/// </summary>
public class PacketClan : Packet {
	public int id;
	public long place;
	public int race;
	public string name;
	public int ratio;
	public int minimumRatio;
	public int purse;
	public int totem;
	public bool totemFrozen;
	public int userTotem;
	public long leaveTime;
	public bool canAssignMaster;
	public bool canAssignChempion;
	public bool canRemoveMember;
	public PacketClanUser.Status status;
	public int maxMastersCount;
	public int rent;
	
	public override void doJob (PacketContext context) {
		// Permissions only widen here: MASTER adds CanAssignChempion and HEAD adds all three.
		// MEMBER or any other status keeps the values that were received.
		switch (status) {
			case PacketClanUser.Status.MASTER:
				canAssignChempion = true;
				break;
			case PacketClanUser.Status.HEAD:
				canAssignMaster = true;
				canRemoveMember = true;
				canAssignChempion = true;
				break;
		}
		ClanManager.Instance.Id = id;
		ClanManager.Instance.TopPlace = place;
		ClanManager.Instance.Race = race;
		ClanManager.Instance.Name = name;
		ClanManager.Instance.Rating = ratio;
		ClanManager.Instance.MinRating = minimumRatio;
		ClanManager.Instance.Purse = purse;
		ClanManager.Instance.Rent = rent;
		// totem is 1-based while the index is 0-based, so totem 3 gives TotemIndex 2 and totem 0
		// gives -1.
		ClanManager.Instance.TotemIndex = totem - 1;
		ClanManager.Instance.UserTotemIndex = userTotem - 1;
		ClanManager.Instance.TotemFrozen = totemFrozen;
		ClanManager.Instance.LeaveServerTimestamp = leaveTime;
		ClanManager.Instance.CanAssignMaster = canAssignMaster;
		ClanManager.Instance.CanAssignChempion = canAssignChempion;
		ClanManager.Instance.CanRemoveMember = canRemoveMember;
		ClanManager.Instance.MaxMastersCount = maxMastersCount;
		ClanManager.Instance.UserStatus = status;
		// Runs last, so the location screen redraws with all the values already set.
		ScreenManager.Instance.refreshIfCurrent(ScreenLocation.Instance);
	}
}
