/*
 * Lowers equipment durability, hands the broken things to the location screen and counts the
 * defeat.
 */
using System.Collections.Generic;
using JsonFx.Json;

public class PacketFightKilled : Packet {
	
	public override void doJob (PacketContext context) {
		CharacterState cs = CharacterState.Instance;
		List<PacketThing> brokenThings = cs.decreaseDurability();
		ScreenLocation.Instance.setBrokenThings(brokenThings);
		// The check runs before the increment, so only a count of 0 flags the first defeat.
		if(cs.failCounter == 0) {
			ScreenLocation.Instance.setfirstDefeat(true);
		}
		cs.failCounter++;
	}
}
