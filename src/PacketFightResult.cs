/*
 * Applies a finished fight: the result screen gets its data, the hero manager schedules the
 * finish, endurance is updated and InFight is cleared. The result screen is shown only in the
 * Location scene.
 */
using System;
using System.Collections.Generic;

public class PacketFightResult : Packet {
	public bool isFirstWinner;
	public List<PacketFightResultItem> left;
	public List<PacketFightResultItem> right;
	public int[] money;
	public List<string> trophies;
	public List<int> trophiesId;
	public int endurance;
	public int enduranceMax;
	public long enduranceTime;
	public bool selection;
	public bool block;
	
	public override void doJob (PacketContext context) {
		ScreenFightResult.Instance.setData(isFirstWinner, left, right, money, trophiesId, selection, block);
		// The context may have no hero manager, so the finish is scheduled only when one exists.
		if(context.fightHeroManager != null) {
			context.fightHeroManager.sheduleFightFinish();
		}
		CharacterState.Instance.setEndurance(endurance, enduranceMax, enduranceTime);
		UserState.Instance.InFight = false;
		if(UnityEngine.Application.loadedLevelName.Equals("Location"))
		ScreenFightResult.Instance.show(context.screenManager);
		
	}
}

public class PacketFightResultItem {
	public long userId;
	public string name;
	public int race;
	public int profitHits;
	public int experience;
	public PacketVote.Vote vote;
	public bool leaved;
}
