/*
 * Sets the current fights list, and opens that list first if asked.
 */
using System.Collections.Generic;

public class PacketFightList : Packet {
	public List<PacketFightListItem> items;
	public bool duel;
	public bool show;
	
	public override void doJob (PacketContext context) {
		// When show is set, refresh is skipped and the list is reached by going back from the
		// active fight screen or by showing it. setFights runs either way.
		if(show) {
			ScreenManager manager = context.screenManager;
			ScreenCurrentFights.Instance.skipRefresh();
			if(manager.getCurrentScreen() == ScreenActiveFight.Instance) {
				manager.showPreviousScreen();
			} else {
				ScreenCurrentFights.Instance.show(manager);
			}
		}
		ScreenCurrentFights.Instance.setFights(items, duel);
	}
}

public class PacketFightListItem {
	public long fightId;
	public int raceLeft;
	public string heroLeftName;
	public string color;
	public int raceRight;
	public string heroRightName;
}
