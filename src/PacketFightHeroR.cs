/*
 * Right fighter packet. Its data is packed into a right-side AnimationData with shield converted
 * to 1 or 0. Null data sends a HIDE AnimationData instead.
 */
using System;
using System.Xml.Serialization;

public class PacketFightHeroR : Packet
{
	public PacketFightHeroData data = null;//send hide fight panel when logic close fight

	public override void doJob (PacketContext context)
	{
		if(data != null){
			context.fightHeroManager.showAnimations(null, new AnimationData(data.name, null, Convert.ToInt32(data.shield), data.health,
				data.healthMax, data.level, data.id, data.armour));
		}else{//hide
			context.fightHeroManager.showAnimations(null, new AnimationData(AnimationDataType.HIDE));
		}
	}
}
