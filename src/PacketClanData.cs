/// <summary>
/// Copies the clan create and join levels, the create cost and the two flags into ClanManager, then
/// refreshes the location screen if it is the current one.
/// </summary>
public class PacketClanData : Packet {
	public int createLevel;
	public int joinLevel;
	public int createCost;
	public bool canCreate;
	public bool canJoin;
	
	public override void doJob (PacketContext context) {
		ClanManager.Instance.CreateLevel = createLevel;
		ClanManager.Instance.JoinLevel = joinLevel;
		ClanManager.Instance.CreatePrice = createCost;
		ClanManager.Instance.CanCreate = canCreate;
		ClanManager.Instance.CanJoin = canJoin;
		ScreenManager.Instance.refreshIfCurrent(ScreenLocation.Instance);
	}
}
