using System;
using System.Collections.Generic;
using System.Linq;
public class PacketStatusBar : Packet
{
	public int level;
	public int health;
	public int healthMax;
	public int experience;
	public int experienceMax;
	public int experienceStart;
	public int moneyReal;
	public int moneyGame;
	public string reputation;
	public string rank;
	public string glory;
	public string ratio;
	
	public PacketStatusBar()
	{
	}
	
	public override void doJob (PacketContext context)
	{
		ScreenParent.setState(level, health, healthMax, experience, experienceStart, experienceMax, moneyReal, moneyGame);
		if (CharacterState.Instance.level > 0 && level > CharacterState.Instance.level) {
			#if UNITY_EDITOR
			#else
			HardwareWrapper.sendGAEvent("Character", "Level Up", level.ToString());
			#endif
		}
		CharacterState.Instance.level = level;
		UserState us = UserState.Instance;
		
		us.Level = level;
		us.Health = health;
		us.HealthMax = healthMax;
		us.Experience = experience;
		us.ExperienceMin = experienceStart;
		us.ExperienceMax = experienceMax;
		us.MoneyReal = moneyReal;
		us.MoneyGame = moneyGame;
		us.Reputation = reputation;
		us.Rank = rank;
		us.Glory = glory;
		us.Ratio = ratio;
	}
}
public class PacketSuperBlowsAdd : Packet
{
	public List<int> blow;
	
	public PacketSuperBlowsAdd()
	{
	}
	
	public override void doJob (PacketContext context)
	{
		UserState.Instance.Blows.Add(blow);
	}
}
public class PacketSuperBlowsList : Packet {
	
	public List<List<int>> blows;
	
	public PacketSuperBlowsList()
	{
	}
	
	public override void doJob (PacketContext context)
	{
		UserState.Instance.Blows = blows;
	}
}
public class PacketThing : Packet
{
	public int typeId;
	public int durabilityCurrent;
	public long thingId;
	public int value;
	public int steps;
	public long creation;
	public int numSameThings;
	
	public PacketThing ()
	{
	}
	public PacketThing (int typeId, long thingId, long creation) : this()
	{
		this.typeId = typeId;
		this.thingId = thingId;
		PacketThingType t = getThingType();
		this.durabilityCurrent = t.durabilityMax;
		this.value = t.initValue;
		this.creation = creation;
	}
	
	public override void doJob (PacketContext context)
	{
	}
	
	public PacketThingType getThingType()
	{
		return ThingTypeManager.Instance.getType(typeId);
	}
	
	public float durabilityPercent()
	{
		return (float)durabilityCurrent / (float)getThingType().durabilityMax;
	}
}
public class PacketThingAdd : Packet {
	
	public long thingId;
	public int typeId;
	public bool wear;
	public long creation;
	
	public PacketThingAdd()
	{
	}
	
	public override void doJob (PacketContext context)
	{
		UnityEngine.Debug.Log("PacketThingAdd id: " + thingId + " wear: " + wear);
		#region LOCATE THINGS
		PacketThing thing = new PacketThing(typeId, thingId, creation);
		CharacterState cs = CharacterState.Instance;
		cs.addThing(thing);
		if (wear) {
			cs.wear(thing);
			if(ScreenManager.Instance.getCurrentScreen() == ScreenShop.Instance) {
				ScreenShop.Instance.updateModelArmour();
			}
		}
		if(!thing.getThingType().isQuestType()) {
			if(cs.bagCount == cs.bagCapacity-5) {
				ScreenMsgBox.showLimitedSpaceDialog();
			}else if(cs.bagCount == cs.bagCapacity) {
				ScreenMsgBox.showNotEnoughSpaceDialog();
			}
		}
		#endregion
	}
}
public class PacketThingBuy : Packet {
	
	public int locationId;
	public int typeId;
	public int countId;
	public bool wear;
	
	public PacketThingBuy(int locationId, int typeId, int countId, bool wear)
	{
		this.locationId = locationId;
		this.typeId = typeId;
		this.countId = countId;
		this.wear = wear;
	}
	
	public override void doJob (PacketContext context)
	{
	}
}
public class PacketThingRemove : Packet {
	
	public long thingId;
	
	public PacketThingRemove()
	{
	}
	
	public override void doJob (PacketContext context)
	{
		UnityEngine.Debug.Log("PacketThingRemove id: " + thingId);
		#region LOCATE THINGS
		CharacterState.Instance.removeThing(thingId);
		#endregion
	}
}
public class PacketThingRepair : Packet
{
	public long thingId;
	public int cost;
	public int depreciation;
	
	public PacketThingRepair(long thingId, int cost, int depreciation) {
		this.thingId = thingId;
		this.cost = cost;
		this.depreciation = depreciation;
	}
	
	public override void doJob (PacketContext context)
	{
	}
}
public class PacketThingSell : Packet {
	
	public int locationId;
	public long thingId;
	
	public PacketThingSell(int locationId, long thingId)
	{
		this.locationId = locationId;
		this.thingId = thingId;
	}
	
	public override void doJob (PacketContext context)
	{
	}
}
[System.Serializable]
public class PacketThingType : Packet
{
	public int typeId;
	public string name;
	public string style;
	public int styleId;
	public int color;
	public int level;
	public int durabilityMax;
	public int[] cost;
	public int bonusAttack;
	public int bonusLosses;
	public int bonusBlock;
	public int bonusCriticalStunning;
	public int bonusProtection;
	public int bonusAbsorbentLosses;
	public int bonusHitMax;
	public string description;
	public string[] effects;
	public int initValue;
	public int initSteps;
	public int maxCount;
	public int usesType;
	public long term;
	public int geometry;
	public int texture;
	public string shopItem;
	public bool fromRevision;
	
	public PacketThingType ()
	{
		this.packetId = 2;
	}
	
	public override void doJob (PacketContext context)
	{
		try {
			if(this.shopItem != null && this.shopItem.EndsWith(".png")) {
				this.shopItem = this.shopItem.Substring(0, this.shopItem.Length-4);
			}
			ThingTypeManager.Instance.setType(typeId, this);
		} catch(Exception e) {
			UnityEngine.Debug.LogError(e.Message);
		}
	}
	
	public bool isQuestType()
	{
		return usesType == (int) UsesType.QUEST || usesType == (int) UsesType.MISC;
	}
	
	public override string getPacketUID ()
	{
		return PacketType.THING_TYPE+"_"+typeId;
	}
	
	public override string ToString()
	{
		if(packetId == 0) packetId = 2;
		System.Text.StringBuilder sb = new System.Text.StringBuilder(777);
		sb.Append(base.ToString());
		sb.Append('\u0001').Append(this.typeId);
		sb.Append('\u0001').Append(this.name);
		sb.Append('\u0001').Append(this.style);
		sb.Append('\u0001').Append(this.level);
		sb.Append('\u0001').Append(this.durabilityMax);
		sb.Append('\u0001').Append(SavedData.arrayToString(this.cost));
		sb.Append('\u0001').Append(this.bonusAttack);
		sb.Append('\u0001').Append(this.bonusLosses);
		sb.Append('\u0001').Append(this.bonusBlock);
		sb.Append('\u0001').Append(this.bonusCriticalStunning);
		sb.Append('\u0001').Append(this.bonusProtection);
		sb.Append('\u0001').Append(this.bonusAbsorbentLosses);
		sb.Append('\u0001').Append(this.bonusHitMax);
		sb.Append('\u0001').Append(this.description);
		sb.Append('\u0001').Append(SavedData.arrayToString(this.effects));
		sb.Append('\u0001').Append(this.initValue);
		sb.Append('\u0001').Append(this.initSteps);
		sb.Append('\u0001').Append(this.maxCount);
		sb.Append('\u0001').Append(this.usesType);
		sb.Append('\u0001').Append(this.geometry);
		sb.Append('\u0001').Append(this.texture);
		sb.Append('\u0001').Append(this.shopItem);
		sb.Append('\u0001').Append(this.fromRevision);
		sb.Append('\u0001').Append(this.term);
		sb.Append('\u0001').Append(this.styleId);
		sb.Append('\u0001').Append(this.color);
		
		return sb.ToString();
	}
	
	public override void setFromString (string str)
	{
		string[] array = SavedData.stringToArray(str);
		int i = 0;
		this.typeId = int.Parse(array[++i]);
		this.name = array[++i];
		this.style = array[++i];
		this.level = int.Parse(array[++i]);
		this.durabilityMax = int.Parse(array[++i]);
		this.cost = SavedData.stringToIntArray(array[++i]);
		this.bonusAttack = int.Parse(array[++i]);
		this.bonusLosses = int.Parse(array[++i]);
		this.bonusBlock = int.Parse(array[++i]);
		this.bonusCriticalStunning = int.Parse(array[++i]);
		this.bonusProtection = int.Parse(array[++i]);
		this.bonusAbsorbentLosses = int.Parse(array[++i]);
		this.bonusHitMax = int.Parse(array[++i]);
		this.description = array[++i];
		this.effects = SavedData.stringToStringArray(array[++i]);
		this.initValue = int.Parse(array[++i]);
		this.initSteps = int.Parse(array[++i]);
		this.maxCount = int.Parse(array[++i]);
		this.usesType = int.Parse(array[++i]);
		this.geometry = int.Parse(array[++i]);
		this.texture = int.Parse(array[++i]);
		this.shopItem = array[++i];
		this.fromRevision = bool.Parse(array[++i]);
		this.term = long.Parse(array[++i]);
		this.styleId = int.Parse(array[++i]);
		this.color = int.Parse(array[++i]);
	}
	
	public enum UsesType
	{
	    	WEAPON  = 1,
	    	SHIELD  = 2,
	    	AMULET  = 4,
	    	RING    = 8,
	    	ARMOUR  = 16,
	    	QUEST   = 32,
   		 	BOOTS   = 512,
    		HELMET  = 256,
    		SCROLL  = 1024,
			POT		= 2048,
			GLOVES	= 8192,
    		MISC    = 32768,
    		BELT    = 3072
	}
}
public class PacketThingsWeared : Packet {
	
	public List<long> weared;
	
	public PacketThingsWeared(List<long> weared)
	{
		this.weared = weared;
	}
	
	public override void doJob (PacketContext context)
	{
	}
}
public class PacketTop : Packet 
{
	public List<PacketRatingListItem> list;
	public int first;
	public int size;
	
	public PacketTop()
	{
	}
	
	public override void doJob (PacketContext context)
	{
		ScreenTop.Instance.setTopUsers(list, first, size);
	}
}
public class PacketTopRequest : Packet 
{
	public int level;
	public bool online;
	public int first;
	public int count;
	public bool tournament;
	
	public PacketTopRequest()
	{
	}
	
	public PacketTopRequest(int level, bool online, int first, int count, bool tournament)
	{
		this.level = level;
		this.online = online;
		this.first = first;
		this.count = count;
		this.tournament = tournament;
	}
	
	public override void doJob (PacketContext context)
	{
	}
}
public class PacketTournamentPlayer
{
	public long userId;
	public string name;
	public int race;
	public int level;
}
public class PacketTournamentRegister : Packet 
{
	public int id;
	public bool state;
	public bool getState;
	
	public PacketTournamentStateItem item;
	
	public PacketTournamentRegister() : base()
	{
		this.getState = true;
	}
	
	public PacketTournamentRegister(int tournamentId, bool state)
	{
		this.id = tournamentId;
		this.state = state;
	}
	
	public override void doJob (PacketContext context)
	{
		UnityEngine.Debug.Log("PacketTournamentRegister id:"+id+" state: " + state + " data: "+item);
		if(state) {
			UserState.Instance.Tournament = item;
		} else {
			UserState.Instance.Tournament = null;
		}
		ScreenParent sp = ScreenManager.Instance.getCurrentScreen();
		if(sp == ScreenTournamentSurvival.Instance) {
			ScreenTournamentSurvival.Instance.refresh(item);
		} else if(sp == ScreenTournamentWallToWall.Instance) {
			ScreenTournamentWallToWall.Instance.refresh(item);
		}
	}
}
public class PacketTournamentState : Packet
{
	public PacketTournamentStateItem[] items;
	
	public PacketTournamentState() : base()
	{
	}
	
	public override void doJob (PacketContext context)
	{
		ScreenTournamentRegistration.Instance.setTournaments(items);
	}
}
public class PacketTournamentStateItem : Packet
{
	public int id;
	public string name;
	public int moneyGame;
	public int moneyReal;
	public int capacity;
	public long timeStart;
	public int levelStart;
	public int levelStop;
	public bool isRegistered;
	public bool isCurrent;
	public bool race;
	
	public List<PacketTournamentPlayer> playersL;
	public List<PacketTournamentPlayer> playersR;
	
	public PacketTournamentStateItem()
	{
	}
	
	public override void doJob (PacketContext context)
	{
	}
	
	public int numPlayers()
	{
		int n = 0;
		if(playersL != null) n += playersL.Count;
		if(playersR != null) n += playersR.Count;
		return n;
	}
}
public class PacketTournamentStateRequest : Packet
{ 
	public int type;
	
	public PacketTournamentStateRequest(int type) : base()
	{
		this.type = type;
	}
	
	public override void doJob (PacketContext context)
	{
	}
}
public class PacketTypeManager {
	
	private Dictionary<PacketType, Type> typeMap = new Dictionary<PacketType, Type>();
	
	public PacketTypeManager()
	{
		typeMap.Add(PacketType.FIGHT_SCENE, Type.GetType("PacketScene"));
	}
	
	public Type getType(PacketType type)
	{
		return typeMap[type];
	}
}
public class PacketUnlock : Packet
{
	public PacketUnlock ()
	{
	}
	
	public override void doJob (PacketContext context)
	{
		ScreenParent.directScreenUnlock();
	}
}
public class PacketUser
{
	public long id;
	public string name;
	public int race;
	public int level;
}
public class PacketVoid : Packet 
{
    public PacketVoid ()
    {
    }

    public override void doJob (PacketContext context)
    {
    }
}
public class PacketVote : Packet
{
	public long userId;
	public int vote;
	
	public enum Vote
	{
		DISABLE = 0,
		BAD     = 1,
		NONE    = 2,
		GOOD    = 3
	}
	
	public PacketVote()
	{
	}
	
	public PacketVote(long userId, Vote vote)
	{
		this.userId = userId;
		this.vote = (int)vote;
	}
	
	public override void doJob (PacketContext context)
	{
	}
}
public class PacketWearThing: Packet {
	
	public long thingId;
	
	public PacketWearThing()
	{
	}
	
	public override void doJob (PacketContext context)
	{
		#region LOCATE THINGS
		CharacterState cs = CharacterState.Instance;
		cs.wear(thingId);
		#endregion
	}
}
public class PacketContainer
{
	public string type;
	public string packet;
	
	public PacketContainer(string type, string packet)
	{
		this.type = type;
		this.packet = packet;
	}
}
