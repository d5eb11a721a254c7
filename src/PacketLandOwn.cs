/// <summary>
/// Updates the clan's land record: a LOST state removes the land by id, and any other state stores
/// the whole packet through setLand.
/// </summary>
public class PacketLandOwn : Packet
{
	public enum State
	{
		NONE,
		DEFENCE,
		TRY_CAPTURE,
		LOST
	}
	public int id;
	public int day;
	public State state;
	public int attackClanId;
	public string attackClanName;
	public PacketLandOwn()
	{
	}
	public override void doJob(PacketContext context)
	{
		if (this.state == State.LOST)
		{
			ClanManager.Instance.removeLand(this.id);
		}
		else
		{
			ClanManager.Instance.setLand(this);
		}
	}
}
