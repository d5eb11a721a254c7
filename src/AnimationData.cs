using System.Collections.Generic;

/// <summary>
/// One queued fight step for a fighter. data holds the numbers of the step:
/// ANIMATION {0, hits, hitsMax}; SHOW {shield, health, healthMax, level, heroId};
/// EFFECTS {hits, hitsMax}; FINISH {winner}.
/// </summary>
public class AnimationData {
	public AnimationDataType type;
	public string animation;
	public string animationIdle;
	public int[] data;
	public int[] armour;
	public List<PacketFightEffectData> effects;
	public PacketFightState state;

	public AnimationData(AnimationDataType type) {
		this.type = type;
		this.data = new int[0];
	}

	public AnimationData(AnimationDataType type, int value) {
		this.type = type;
		this.data = new int[] {value};
	}

	public AnimationData(AnimationDataType type, string animation, string animationIdle, int hits, int hitsMax) {
		this.type = type;
		this.animation = animation;
		this.animationIdle = animationIdle;
		this.data = new int[] {0, hits, hitsMax};
	}

	/// <summary>
	/// The right fighter appearing: name goes to animation, as FightHeroManager reads it.
	/// </summary>
	public AnimationData(string name, string animationIdle, int shield, int health, int healthMax, int level, int heroId, int[] armour) {
		this.type = AnimationDataType.SHOW;
		this.animation = name;
		this.animationIdle = animationIdle;
		this.data = new int[] {shield, health, healthMax, level, heroId};
		this.armour = armour;
	}

	public AnimationData(List<PacketFightEffectData> effects, int hits, int hitsMax) {
		this.type = AnimationDataType.EFFECTS;
		this.effects = effects;
		this.data = new int[] {hits, hitsMax};
	}

	/// <summary>
	/// A single effect image with no number (super blow, dodge, block).
	/// </summary>
	public AnimationData(int imageId, int hits, int hitsMax)
		: this(new List<PacketFightEffectData> {new PacketFightEffectData(imageId, 0)}, hits, hitsMax) {
	}

	public AnimationData(PacketFightState state) {
		this.type = AnimationDataType.STATE;
		this.state = state;
		this.data = new int[0];
	}
}
