/// <summary>
/// Has no fields, and its doJob does nothing when it is handled.
/// </summary>
public class PacketFightAppResume : Packet
{
	public override void doJob (PacketContext context)
	{
	}
}
