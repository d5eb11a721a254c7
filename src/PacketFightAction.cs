/// <summary>
/// Carries a single blow id; doJob does nothing when this packet is handled.
/// </summary>
public class PacketFightAction : Packet
{
	public int blowId;

	public PacketFightAction(int blowId)
	{
		this.blowId = blowId;
	}

	public override void doJob (PacketContext context)
	{

	}
}
