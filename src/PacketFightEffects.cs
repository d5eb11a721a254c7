/*
 * Effect packet for one fighter. doJob wraps the effect list and hit values in an AnimationData
 * and passes it in the left argument of showAnimations when left is true, otherwise in the right
 * one.
 */
using System.Collections.Generic;

/// <summary>
/// One effect entry: an image id and its value.
/// </summary>
public class PacketFightEffectData{
	public int imageId;
	public int value;

	public PacketFightEffectData(){}

	public PacketFightEffectData(int imageId, int value){
		this.imageId = imageId;
		this.value = value;
	}
}

public class PacketFightEffects : Packet
{
	public bool left;
	public List<PacketFightEffectData> effects;
	public int hits;
	public int hitsMax;

	public override void doJob (PacketContext context)
	{
		if(left){
			context.fightHeroManager.showAnimations(new AnimationData(effects, hits, hitsMax), null);
		}else{
			context.fightHeroManager.showAnimations(null, new AnimationData(effects, hits, hitsMax));
		}
	}
}
