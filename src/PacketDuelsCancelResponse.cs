/// <summary>
/// Tells the wait screen that a cancel was received.
/// </summary>
public class PacketDuelsCancelResponse : Packet {
	
	public override void doJob (PacketContext context) {
		ScreenWait.Instance.cancelReceived();
	}
}
