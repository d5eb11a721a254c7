/*
 * PacketFightPotData describes one pot and is usable by default. PacketFightPots.doJob hands the
 * list to FightStateManager.setPots, which stores it and refills the GUI.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class PacketFightPotData{
	public long thingId;
	public int pos;
	public string imageName;
	public int count;
	public string description;
	public string name;
	public string properties;
	public bool isCanUse = true;
}

public class PacketFightPots : Packet
{
	public List<PacketFightPotData> pots = null;

	public override void doJob (PacketContext context)
	{
		context.fightStateManager.setPots(pots);
	}
}
