/// <summary>
/// Applies the initial session settings. On handling it logs name, race and server time, then sets
/// the server clock with the time zone. It copies identity and limits into UserState and the
/// endurance timeout into CharacterState, and finally updates the init screen's status text.
/// </summary>
public class PacketInitConf : Packet {
	public long id;
	public string name;
	public int race;
	public int characterId;
	public long serverTime;
	public int timeZone = 4;
	public int enduranceTimeout = 300;
	public float repairRate = 1f;
	public bool fightNotAllowed = false;
	public int tournamentMinLevel = 0;
	public int resourcesLevel;

	public override void doJob(PacketContext context)
	{
		UnityEngine.Debug.Log("PacketInitConf[name=" + this.name + "; race=" + this.race + "; serverTime=" + this.serverTime + "]");
		TimeConverter.setServerTime(this.serverTime, this.timeZone);

		UserState user = UserState.Instance;
		user.Id = this.id;
		user.Name = this.name;
		user.RaceCode = this.race;
		user.CharacterId = this.characterId;
		// InFight takes fightNotAllowed's value directly.
		user.InFight = this.fightNotAllowed;
		user.TournamentMinLevel = this.tournamentMinLevel;
		user.RepairRate = this.repairRate;
		user.ResourceLevel = this.resourcesLevel;
		CharacterState.Instance.EnduranceTimeout = enduranceTimeout;
		ScreenInit.setState("Receiving_current_state..");
	}
}
