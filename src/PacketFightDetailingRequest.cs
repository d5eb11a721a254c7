/*
 * Carries a fight id and its Type, stored as an int from NONE 0 to LAND 3, and doJob does nothing.
 */
using System;

public class PacketFightDetailingRequest : Packet {
	public long id;
	public int type;
	
	public PacketFightDetailingRequest(long id, Type type){
		this.id = id;
		this.type = (int)type;
	}
	
	public override void doJob (PacketContext context) {}
	
	public enum Type {
		NONE = 0,
		MOB = 1,
		DUELS = 2,
		LAND = 3
	}
}
