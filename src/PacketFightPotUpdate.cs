/// <summary>
/// Sets a pot's value by thing id in both CharacterState and the fight state manager.
/// </summary>
public class PacketFightPotUpdate : Packet {
	public long thingId;
	public int val;
	
	public override void doJob (PacketContext context) {
		CharacterState.Instance.updatePot(thingId, val);
		context.fightStateManager.updatePot(thingId, val);
	}
}
