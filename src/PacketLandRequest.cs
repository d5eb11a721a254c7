// Asks the server for the land of location locationId.
public class PacketLandRequest : Packet {
	public int locationId;
	
	public PacketLandRequest(int locationId) {
		this.locationId = locationId;
	}
	
	public override void doJob (PacketContext context) {}
}
