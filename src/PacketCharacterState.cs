/// <summary>
/// Replaces the character's things. The ten PacketThing arrays and the ids in weared go to
/// setThings by position, so reordering the arguments would put things in the wrong slots.
/// </summary>
public class PacketCharacterState : Packet {
	public PacketThing[] weapon;
	public PacketThing[] shield;
	public PacketThing[] amulet;
	public PacketThing[] ring;
	public PacketThing[] helmet;
	public PacketThing[] armour;
	public PacketThing[] gloves;
	public PacketThing[] boots;
	public PacketThing[] pots;
	public PacketThing[] quest;
	public long[] weared;
	
	public override void doJob (PacketContext context) {
		CharacterState.Instance.setThings(
			weapon, shield, amulet, ring, helmet,
			armour, gloves, boots, pots, quest,
			weared);
	}
}
