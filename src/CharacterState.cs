/*
 * Keeps the player's character as one lazily created instance, which recreate swaps for a blank
 * one. setInfo and setEndurance copy server values in, and setThings rebuilds the owned list from
 * per-slot arrays. Worn state is a separate set of ids. Every worn query goes through
 * getWornThings, which filters the owned list by that set, so the fight numbers, bag count and
 * style are worked out again on each read. wear keeps the per-slot limits by taking off the
 * earliest worn things of the same kind.
 */
using System.Collections.Generic;

// The player's character: the stats of PacketCharacterInfo, endurance, and the things owned and worn. PacketRelogin
// recreates it.
public class CharacterState
{
	// The look that the worn things give when they share one style.
	public class Style
	{
		public string Name;
		public int Color;
		public bool Broken;
	}

	private static CharacterState instance;

	public static CharacterState Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new CharacterState();
			}
			return instance;
		}
	}

	/// <summary>
	/// Callers that kept the old instance still see its data; only later reads of Instance get the
	/// empty one.
	/// </summary>
	public static void recreate()
	{
		instance = new CharacterState();
	}

	public int level;
	public int bagCapacity;
	public string racename, ratio, reputation, experience, tournament, winbot, winplayer, age;
	public int bonusAttack, bonusLoss, bonusBlock, bonusCrit, bonusProtection, bonusAbsorbent, bonusHitmax;
	public int failCounter;

	public int Endurance;
	public int EnduranceMax;
	public long EnduranceTime;
	public int EnduranceTimeout;

	/// <summary>
	/// Owned things, in the order setThings and addThing put them. An id in weared with no owned
	/// thing here is never reported by getWornThings.
	/// </summary>
	private List<PacketThing> things = new List<PacketThing>();
	private HashSet<long> weared = new HashSet<long>();

	public void setInfo(int level, int capacity, string racename, string ratio, string reputation, string experience,
		string tournament, string winbot, string winplayer, string age, int bonusAttack, int bonusLoss, int bonusBlock,
		int bonusCrit, int bonusProtection, int bonusAbsorbent, int bonusHitmax, int failCounter)
	{
		this.level = level;
		this.bagCapacity = capacity;
		this.racename = racename;
		this.ratio = ratio;
		this.reputation = reputation;
		this.experience = experience;
		this.tournament = tournament;
		this.winbot = winbot;
		this.winplayer = winplayer;
		this.age = age;
		this.bonusAttack = bonusAttack;
		this.bonusLoss = bonusLoss;
		this.bonusBlock = bonusBlock;
		this.bonusCrit = bonusCrit;
		this.bonusProtection = bonusProtection;
		this.bonusAbsorbent = bonusAbsorbent;
		this.bonusHitmax = bonusHitmax;
		this.failCounter = failCounter;
	}

	public void setEndurance(int endurance, int enduranceMax, long enduranceTime)
	{
		Endurance = endurance;
		EnduranceMax = enduranceMax;
		EnduranceTime = enduranceTime;
	}

	// Fight effects: a single value is the character's bonus with the worn things' bonuses added; a range runs from the
	// character's own bonus (min) to that sum (max).
	public int block { get { return bonusBlock + wornSum(t => t.bonusBlock); } }
	public int absorbent { get { return bonusAbsorbent + wornSum(t => t.bonusAbsorbentLosses); } }
	public int hitmax { get { return bonusHitmax + wornSum(t => t.bonusHitMax); } }
	public int critMin { get { return bonusCrit; } }
	/// <summary>
	/// Example: bonusCrit 5 and worn things giving 3 and 2 make critMin 5 and critMax 10.
	/// </summary>
	public int critMax { get { return bonusCrit + wornSum(t => t.bonusCriticalStunning); } }
	public int protectionMin { get { return bonusProtection; } }
	public int protectionMax { get { return bonusProtection + wornSum(t => t.bonusProtection); } }
	public int attackMin { get { return bonusAttack; } }
	public int attackMax { get { return bonusAttack + wornSum(t => t.bonusAttack); } }
	public int lossesMin { get { return bonusLoss; } }
	public int lossesMax { get { return bonusLoss + wornSum(t => t.bonusLosses); } }

	private int wornSum(System.Func<PacketThingType, int> bonus)
	{
		int sum = 0;
		foreach (PacketThing thing in getWornThings())
		{
			sum += bonus(thing.getThingType());
		}
		return sum;
	}

	/// <summary>
	/// Null slot arrays are skipped, so the list runs from weapon to quest. weared is copied into a
	/// new set, and null means nothing is worn.
	/// </summary>
	public void setThings(PacketThing[] weapon, PacketThing[] shield, PacketThing[] amulet, PacketThing[] ring,
		PacketThing[] helmet, PacketThing[] armour, PacketThing[] gloves, PacketThing[] boots, PacketThing[] pots,
		PacketThing[] quest, long[] weared)
	{
		things = new List<PacketThing>();
		foreach (PacketThing[] slot in new PacketThing[][] { weapon, shield, amulet, ring, helmet, armour, gloves, boots, pots, quest })
		{
			if (slot != null)
			{
				things.AddRange(slot);
			}
		}
		this.weared = weared == null ? new HashSet<long>() : new HashSet<long>(weared);
	}

	public PacketThing getThing(long thingId)
	{
		return things.Find(t => t.thingId == thingId);
	}

	public void addThing(PacketThing thing)
	{
		things.Add(thing);
	}

	/// <summary>
	/// Also drops the id from the worn set, so the thing doesn't come back as worn if it is added
	/// again.
	/// </summary>
	public void removeThing(long thingId)
	{
		things.RemoveAll(t => t.thingId == thingId);
		weared.Remove(thingId);
	}

	public bool isWeared(long thingId)
	{
		return weared.Contains(thingId);
	}

	public void wear(long thingId)
	{
		PacketThing thing = getThing(thingId);
		if (thing != null)
		{
			wear(thing);
		}
	}

	// One thing a slot, two rings; quest things, scrolls, pots and misc things are not limited.
	public void wear(PacketThing thing)
	{
		int usesType = thing.getThingType().usesType;
		int max = usesType == (int)PacketThingType.UsesType.RING ? 2 : int.MaxValue;
		switch ((PacketThingType.UsesType)usesType)
		{
			case PacketThingType.UsesType.WEAPON: case PacketThingType.UsesType.SHIELD: case PacketThingType.UsesType.AMULET:
			case PacketThingType.UsesType.ARMOUR: case PacketThingType.UsesType.HELMET: case PacketThingType.UsesType.BOOTS:
			case PacketThingType.UsesType.GLOVES:
				max = 1;
				break;
		}
		// Order follows the owned list, so the things earliest in it are the ones taken off.
		List<PacketThing> same = getThingByUsesTypeWeared(usesType);
		// Removes the first Count - max + 1 worn things of this exact usesType, so at most max
		// remain once the new one is added. Example: with two rings worn, i runs only over 0 and
		// the first ring comes off. For unlimited kinds the bound is negative and nothing is
		// removed.
		for (int i = 0; i <= same.Count - max; i++)
		{
			weared.Remove(same[i].thingId);
		}
		weared.Add(thing.thingId);
	}

	public void unwear(long thingId)
	{
		weared.Remove(thingId);
	}

	public List<long> getWearedIds()
	{
		return getWornThings().ConvertAll(t => t.thingId);
	}

	public List<PacketThing> getWornThings()
	{
		return things.FindAll(t => weared.Contains(t.thingId));
	}

	/// <summary>
	/// Neither worn nor quest things; bagCount is the size of this list, which BuyManager compares
	/// with bagCapacity.
	/// </summary>
	public List<PacketThing> getThingsForSale()
	{
		return things.FindAll(t => !weared.Contains(t.thingId) && !t.getThingType().isQuestType());
	}

	public int bagCount
	{
		get { return getThingsForSale().Count; }
	}

	/// <summary>
	/// Matches by bitwise AND, so a usesType combining flags finds several kinds at once.
	/// getThingByUsesTypeWeared needs an exact match instead.
	/// </summary>
	public List<PacketThing> getThingAllByUsesType(PacketThingType.UsesType usesType)
	{
		return things.FindAll(t => (t.getThingType().usesType & (int)usesType) != 0);
	}

	public List<PacketThing> getThingByUsesTypeWeared(int usesType)
	{
		return getWornThings().FindAll(t => t.getThingType().usesType == usesType);
	}

	public void updatePot(long thingId, int val)
	{
		PacketThing thing = getThing(thingId);
		if (thing != null)
		{
			thing.value = val;
		}
	}

	// A lost fight costs each worn thing one point of durability; returns the things that broke now.
	public List<PacketThing> decreaseDurability()
	{
		List<PacketThing> broken = new List<PacketThing>();
		foreach (PacketThing thing in getWornThings())
		{
			// Things with no durabilityMax, or already at 0, are left alone. Example: current 1
			// goes to 0 and is returned, while current 3 goes to 2 and is not.
			if (thing.getThingType().durabilityMax > 0 && thing.durabilityCurrent > 0 && --thing.durabilityCurrent == 0)
			{
				broken.Add(thing);
			}
		}
		return broken;
	}

	// The style of the worn things when they all share one; Broken when one of them has no durability left.
	public Style getStyle()
	{
		Style style = null;
		int styleId = 0;
		foreach (PacketThing thing in getWornThings())
		{
			PacketThingType type = thing.getThingType();
			// Things without a style are ignored. If none has one the result is null, and a
			// second, different styleId also gives null.
			if (type.styleId <= 0)
			{
				continue;
			}
			if (style == null)
			{
				styleId = type.styleId;
				style = new Style { Name = type.style, Color = type.color };
			}
			else if (type.styleId != styleId)
			{
				return null;
			}
			// Only styled things with durabilityMax above 0 can mark the style Broken.
			style.Broken |= type.durabilityMax > 0 && thing.durabilityCurrent <= 0;
		}
		return style;
	}
}
