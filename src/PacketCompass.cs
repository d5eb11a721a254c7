/*
 * Stores a quest's pointers for one location in Compass, then asks the location screen to update
 * the pointers for that location.
 */
using System.Collections.Generic;

public class PacketCompass : Packet {
	public int questId;
	public int locationId;
	public List<PacketCompassPointer> items;
	
	public override void doJob (PacketContext context) {
		Compass.Instance.putPointers(questId, locationId, items);
		ScreenLocation.tryUpdateCompassPointers(locationId);
	}
}
