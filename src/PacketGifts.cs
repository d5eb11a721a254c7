/*
 * Passes the gift strings to the character screen.
 */
using System.Collections.Generic;

public class PacketGifts : Packet {
	public List<string> gifts;
	
	public override void doJob (PacketContext context) {
		ScreenCharacter.Instance.setGifts(gifts);
	}
}
