using System.Collections.Generic;

// The logged-in user: what the server tells about the player (init conf, status bar, lists) and the choices kept while the
// session lasts. PacketRelogin recreates it.
public class UserState
{
	// The server sends these options as numbers (PacketProfileConf); no member is named by the client.
	public enum HunterHelpOption { }
	public enum FriendshipOption { }
	public enum MessageOption { }
	public enum MessagePushOption { }

	private static UserState instance;

	public static UserState Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UserState();
			}
			return instance;
		}
	}

	public static void recreate()
	{
		instance = new UserState();
	}

	public long Id;
	public string Name;
	public int RaceCode;
	public int CharacterId;
	public bool InFight;
	public bool AtFightScreens;
	public int TournamentMinLevel;
	public float RepairRate = 1f;
	public int ResourceLevel;

	public int Level;
	public int Health;
	public int HealthMax;
	public int Experience;
	public int ExperienceMin;
	public int ExperienceMax;
	public int MoneyReal;
	public int MoneyGame;
	public string Reputation;
	public string Rank;
	public string Glory;
	public string Ratio;

	public HunterHelpOption HunterHelpOptionFlag;
	public FriendshipOption FriendshipOptionFlag;
	public MessageOption MessageOptionFlag;
	public MessagePushOption MessagePushOptionFlag;

	public int AllMessageCount;
	public int FriendsMessageCount;
	public int NewsMessageCount;

	public List<List<int>> Blows = new List<List<int>>();
	public List<PacketBan> BansConfig = new List<PacketBan>();
	public List<PacketIgnoreListItem> IgnoreList = new List<PacketIgnoreListItem>();
	public PacketTournamentStateItem Tournament;
	public bool IAPEnabled;

	// ScreenTop's last mode and online filter, kept for its next opening.
	public int TopMode;
	public bool TopOptionFlag;

	private HashSet<long> friends = new HashSet<long>();
	private HashSet<long> inviteFriends = new HashSet<long>();
	private HashSet<long> online = new HashSet<long>();
	private Dictionary<int, Quest> quests = new Dictionary<int, Quest>();

	public void setMessageCounts(int all, int friends, int news)
	{
		AllMessageCount = all;
		FriendsMessageCount = friends;
		NewsMessageCount = news;
	}

	public void addMoney(int real, int game)
	{
		MoneyReal += real;
		MoneyGame += game;
	}

	public void minusMoney(int real, int game)
	{
		addMoney(-real, -game);
	}

	// A player is at school until the server hands over the account to keep (PacketLogin: "School Finished").
	public bool isSchool()
	{
		return AccountManager.getDefaultAccount() == null;
	}

	public void addFriends(List<long> ids)
	{
		friends.UnionWith(ids);
	}

	public void removeFriend(long userId)
	{
		friends.Remove(userId);
	}

	public bool isFriend(long userId)
	{
		return friends.Contains(userId);
	}

	public void addInviteFriends(List<long> ids)
	{
		inviteFriends.UnionWith(ids);
	}

	public void removeInviteFriend(long userId)
	{
		inviteFriends.Remove(userId);
	}

	public void updateOnlineStatus(long userId, bool isOnline)
	{
		if (isOnline)
		{
			online.Add(userId);
		}
		else
		{
			online.Remove(userId);
		}
	}

	public bool isOnline(long userId)
	{
		return online.Contains(userId);
	}

	public void ignoreListAdd(long userId, string userName)
	{
		if (!isIgnored(userId))
		{
			IgnoreList.Add(new PacketIgnoreListItem { userId = userId, userName = userName });
		}
	}

	public void ignoreListRemove(long userId)
	{
		IgnoreList.RemoveAll(item => item.userId == userId);
	}

	public bool isIgnored(long userId)
	{
		return IgnoreList.Exists(item => item.userId == userId);
	}

	public void addQuest(Quest quest)
	{
		quests[quest.questId] = quest;
	}

	public Quest getQuest(int questId)
	{
		Quest quest;
		quests.TryGetValue(questId, out quest);
		return quest;
	}

	// The quests a location offers: removed, failed, old and hidden ones are not offered.
	public List<Quest> getQuests(int locationId)
	{
		List<Quest> list = new List<Quest>();
		foreach (Quest q in quests.Values)
		{
			if (q.locationId != locationId || q.state == Quest.State.REMOVED || q.state == Quest.State.KILL || q.state == Quest.State.OLD
				|| (q.packet != null && q.packet.invisible)) continue;
			list.Add(q);
		}
		return list;
	}
}
