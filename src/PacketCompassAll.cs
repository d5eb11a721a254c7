/*
 * Stores a quest's pointers without a location id, then updates the compass for the current
 * screen's location id.
 */
using System.Collections.Generic;

public class PacketCompassAll : Packet {
	public int questId;
	public List<PacketCompassPointer> items;
	
	public override void doJob (PacketContext context) {
		Compass.Instance.putPointers(questId, items);
		ScreenLocation.tryUpdateCompassPointers(ScreenParent.getLocationId());
	}
}
