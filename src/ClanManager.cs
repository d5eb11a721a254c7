using System.Collections.Generic;

/// <summary>
/// The player's clan as the clan packets set it: data, members, lands and the totem table.
/// Totem indexes are 0-based, -1 for none.
/// </summary>
public class ClanManager {
	/// <summary>
	/// One totem level: its bonuses (a thing type), the rating it needs, its price and fee in game
	/// money.
	/// </summary>
	public class Totem {
		public PacketThingType type;
		public int rating;
		public int price;
		public int feePrice;

		public Totem(int typeId, int rating, int priceGold, int feeGold) {
			this.type = ThingTypeManager.Instance.getType(typeId);
			this.rating = rating;
			this.price = FormatUtils.fromGold(priceGold);
			this.feePrice = FormatUtils.fromGold(feeGold);
		}
	}

	private static ClanManager _instance = new ClanManager();
	public static ClanManager Instance {
		get { return _instance; }
	}

	public static void recreate() {
		_instance = new ClanManager();
	}

	public int Id { get; set; }
	public long TopPlace { get; set; }
	public int Race { get; set; }
	public string Name { get; set; }
	public int Rating { get; set; }
	public int MinRating { get; set; }
	public int Purse { get; set; }
	public int Rent { get; set; }
	public int TotemIndex { get; set; }
	public int UserTotemIndex { get; set; }
	public bool TotemFrozen { get; set; }
	public long LeaveServerTimestamp { get; set; }
	public bool CanAssignMaster { get; set; }
	public bool CanAssignChempion { get; set; }
	public bool CanRemoveMember { get; set; }
	public int MaxMastersCount { get; set; }
	public PacketClanUser.Status UserStatus { get; set; }
	public int CreateLevel { get; set; }
	public int JoinLevel { get; set; }
	public int CreatePrice { get; set; }
	public bool CanCreate { get; set; }
	public bool CanJoin { get; set; }

	/// <summary>
	/// Null until the member list has come.
	/// </summary>
	public List<PacketClanUser> Members { get; set; }
	public List<PacketLandOwn> Lands { get; private set; }
	public List<Totem> TotemsTable { get; set; }

	public ClanManager() {
		TotemIndex = -1;
		UserTotemIndex = -1;
		Lands = new List<PacketLandOwn>();
		TotemsTable = new List<Totem>();
	}

	/// <summary>
	/// Fee of the clan's current totem level, 0 without a totem.
	/// </summary>
	public int TotemFeePrice {
		get { return TotemIndex >= 0 && TotemIndex < TotemsTable.Count ? TotemsTable[TotemIndex].feePrice : 0; }
	}

	public void addMember(PacketClanUser user) {
		if (Members == null) {
			Members = new List<PacketClanUser>();
		}
		removeMember(user.id);
		Members.Add(user);
	}

	public void removeMember(long userId) {
		if (Members != null) {
			Members.RemoveAll(u => u.id == userId);
		}
	}

	public void setMemberStatus(long userId, PacketClanUser.Status status) {
		if (userId == UserState.Instance.Id) {
			UserStatus = status;
		}
		if (Members != null) {
			foreach (PacketClanUser u in Members) {
				if (u.id == userId) {
					u.status = status;
				}
			}
		}
	}

	public void addLand(PacketLandOwn land) {
		Lands.Add(land);
	}

	/// <summary>
	/// Replaces the land with the same id, or adds it.
	/// </summary>
	public void setLand(PacketLandOwn land) {
		int i = Lands.FindIndex(l => l.id == land.id);
		if (i < 0) {
			Lands.Add(land);
		} else {
			Lands[i] = land;
		}
	}

	public void removeLand(int id) {
		Lands.RemoveAll(l => l.id == id);
	}
}
