/*
 * Shows the bonus screen with this packet's reward items and day number.
 */
using System.Collections.Generic;
using JsonFx.Json;

public class PacketBonusDaily : Packet {
	public List<BonusDailyRewardItem> items;
	public int day;
	
	public override void doJob (PacketContext context) {
		ScreenBonus.show(this);
	}
}
