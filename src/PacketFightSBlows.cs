/*
 * Gives the used and history blow lists to the fight screen.
 */
using System.Collections.Generic;

public class PacketFightSBlows : Packet {
	public List<int> used;
	public List<int> history;
	
	
	public override void doJob (PacketContext context) {
		ScreenFight.Instance.setBlowHistory(this);
	}
}
