/*
 * Sets the robbery screen's current fights, and enables robbery only when robbery is true.
 */
using System.Collections.Generic;

public class PacketClanFights : Packet {
	public List<PacketFightListItem> list;
	public bool robbery;
	
	public override void doJob (PacketContext context) {
		ScreenClanRobbery.Instance.setCurrentFights(list);
		if(robbery) {
			ScreenClanRobbery.Instance.enableRobbery();
		}
	}
}
