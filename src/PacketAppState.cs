/// <summary>
/// Carries a PAUSE, RESUME or EXIT state stored as an int; doJob does nothing.
/// </summary>
public class PacketAppState : Packet
{
	public enum State
	{
		PAUSE = 1,
		RESUME = 2,
		EXIT = 3
	}
	
	public int state;
	
	public PacketAppState(PacketAppState.State state)
	{
		this.state = (int)state;	
	}
	
	public override void doJob (PacketContext context)
	{
		//Nothing to do here
	}
}
