/*
 * Fight state packet whose doJob passes itself to showAnimations as a left-side AnimationData.
 */
using System.Xml.Serialization;

public class PacketFightState : Packet
{
	public bool active;
	public bool usePots;//can use pots?
	public bool shieldState;
	public int shieldCount;

	public override void doJob (PacketContext context)
	{
		context.fightHeroManager.showAnimations(new AnimationData(this), null);
	}

	/// <summary>
	/// Applies the pot permission, shield state and shield count, and activates or deactivates
	/// last.
	/// </summary>
	public void process(PacketContext context){
		context.fightStateManager.setCanUsePot(usePots);
		context.fightStateManager.setShieldState(shieldState);
		context.fightStateManager.setShieldCount(shieldCount);
		context.fightStateManager.setActive(active);
	}
}
