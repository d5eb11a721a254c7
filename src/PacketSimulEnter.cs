/// <summary>
/// doJob starts simulation entry through NetworkManagerAsync.instance.simulEnter().
/// </summary>
public class PacketSimulEnter : Packet
{
	public override void doJob (PacketContext context)
	{
		NetworkManagerAsync.instance.simulEnter();
	}
}
