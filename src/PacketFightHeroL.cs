/*
 * Left fighter packet. When data is present, doJob starts the hero manager's coroutine to show the
 * left hero, alive when health is above 0, and sets the left hits and name at once. Null data does
 * nothing.
 */
using System.Xml.Serialization;

public class PacketFightHeroData{
	public int id;
	public string name;
	public int health;
	public int healthMax;
	public int level;
	public bool left;
	public bool shield;
	public int[] armour;
}

public class PacketFightHeroL : Packet
{
	public PacketFightHeroData data;

	public override void doJob (PacketContext context)
	{
		if(data != null){
			context.fightHeroManager.StartCoroutine(context.fightHeroManager.showHeroLeft0(data.id, true, data.shield, data.health > 0, data.armour));
			context.fightStateManager.setHits(true, data.health, data.healthMax);
			context.fightStateManager.setName(true, data.name, data.level);
		}
	}
}
