/// <summary>
/// Carries a pin string from its constructor, and doJob only logs a marker.
/// </summary>
public class PacketEmailPin : Packet {
	public string pin;
	
	public PacketEmailPin(string pin) {
		this.pin = pin;
	}
	
	public override void doJob (PacketContext context) {
		UnityEngine.Debug.Log("PacketEmailPin");
	}

}
