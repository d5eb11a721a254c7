/*
 * Carries hit details for both sides of a fight and gives them to whichever of three fight screens
 * is current. If none of them is current, the packet is dropped.
 */
using System.Collections.Generic;

public class PacketFightDetailing : Packet {
	public int race1;
	public List<PacketFightDetailingItem> items1;
	public int race2;
	public List<PacketFightDetailingItem> items2;
	public string fightName;
	
	public override void doJob (PacketContext context) {
		ScreenManager manager = ScreenManager.Instance;
		if (manager.getCurrentScreen() == ScreenActiveFight.Instance) {
			ScreenActiveFight.Instance.setDetails(this);
		} else if (manager.getCurrentScreen() == ScreenLandQualificationFight.Instance) {
			ScreenLandQualificationFight.Instance.setDetails(this);
		} else if (manager.getCurrentScreen() == ScreenLandCaptureFight.Instance) {
			ScreenLandCaptureFight.Instance.setDetails(this);
		}
	}
}

/// <summary>
/// One fighter's name, race and hit count on one side.
/// </summary>
public class PacketFightDetailingItem {
	public string name;
	public int race;
	public int hits;
}
