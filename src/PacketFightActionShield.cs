/// <summary>
/// Carries the requested shield flag; doJob does nothing when this packet is handled.
/// </summary>
public class PacketFightActionShield : Packet
{
	public bool shield;

	public PacketFightActionShield(bool shield)
	{
		this.shield = shield;
	}

	public override void doJob (PacketContext context)
	{

	}
}
