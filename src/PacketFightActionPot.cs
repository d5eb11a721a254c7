/// <summary>
/// Carries the thing id of a pot; doJob does nothing when handled.
/// </summary>
public class PacketFightActionPot : Packet
{
	public long thingId;

	public PacketFightActionPot(long thingId)
	{
		this.thingId = thingId;
	}

	public override void doJob (PacketContext context)
	{

	}
}
