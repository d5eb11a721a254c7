/*
 * Holds another user's profile, fight counts, clan data and invite flags, and hands the whole
 * packet to the user character screen.
 */
using System.Collections.Generic;

public class PacketCharacterOther : Packet {
	public long userId;
	public string name;
	public int race;
	public int voitesP;
	public int voitesM;
	public int fightMonsterW;
	public int fightMonsterF;
	public int fightPlayerW;
	public int fightPlayerF;
	
	/// <summary>
	/// Keyed by string, with a ColoredLabel for each value.
	/// </summary>
	public Dictionary<string, ColoredLabel> weared;
		
	public int level;
	public string ration;
	public string reputation;
	public bool invite;
	public bool cancelInvite;
	
	public int clanId;
	public string clanName;
	public string clanStatus;
	
	public bool canClanKick;
	
	public override void doJob (PacketContext context) {
		ScreenUserCharacter.Instance.setCharacterInfo(this);
	}
}
