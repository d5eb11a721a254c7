/// <summary>
/// Blow result packet. doJob skips any null part of the context. It first deactivates fight input
/// and then passes all blow fields to showBlow, whose argument order differs from the field order.
/// </summary>
public class PacketFightBlow : Packet
{
	public bool directionLeft;
	public int id;
	public int historyId;
	public bool shield;
	public int health;
	public int healthMax;
	public int aimAction;
	public bool aimShield;
	public int aimHealth;
	public int aimHealthMax;
	public bool stunning;

	public override void doJob (PacketContext context)
	{
		if(context != null){
			if(context.fightStateManager != null){
				context.fightStateManager.setActive(false);
			}
			if(context.fightHeroManager != null){
				context.fightHeroManager.showBlow(directionLeft, id, historyId, shield, aimAction, aimShield, stunning, health, healthMax, aimHealth, aimHealthMax);
			}
		}
	}
}
