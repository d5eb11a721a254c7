/// <summary>
/// doJob shows a drink on the left or right fighter, passing the scroll flag.
/// </summary>
public class PacketFightActionPotDrink : Packet
{
	public bool left;
	public bool scroll;

	public override void doJob (PacketContext context)
	{
		context.fightHeroManager.showDrink(left, scroll);
	}
}
