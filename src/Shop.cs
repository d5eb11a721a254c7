using System.Collections.Generic;

/// <summary>
/// The shop of one location: price factors and the thing types it sells, listed by tab.
/// </summary>
public class Shop {
	/// <summary>
	/// WEAPONS comes first, so an outfit without a tab set stands for weapons.
	/// </summary>
	public enum Tab {
		WEAPONS,
		SHIELD,
		HELMET,
		ARMOURS,
		GLOVES,
		BOOTS,
		AMULETS,
		POTS,
		MISC,
		CHARACTERS,
		SELL,
		REPAIR
	}

	public int id;
	public float factorBuy = 1f;
	public float factorSell = 1f;
	public float factorPlatinaBuy = 1f;
	public float factorPlatinaSell = 1f;
	private List<int> types = new List<int>();
	private Dictionary<Tab, List<PacketThingType>> tabs = new Dictionary<Tab, List<PacketThingType>>();

	public Shop(int id) {
		this.id = id;
	}

	public static Tab usesTypeToTab(int usesType) {
		switch ((PacketThingType.UsesType)usesType) {
		case PacketThingType.UsesType.WEAPON: return Tab.WEAPONS;
		case PacketThingType.UsesType.SHIELD: return Tab.SHIELD;
		case PacketThingType.UsesType.HELMET: return Tab.HELMET;
		case PacketThingType.UsesType.ARMOUR: return Tab.ARMOURS;
		case PacketThingType.UsesType.GLOVES: return Tab.GLOVES;
		case PacketThingType.UsesType.BOOTS: return Tab.BOOTS;
		case PacketThingType.UsesType.AMULET:
		case PacketThingType.UsesType.RING: return Tab.AMULETS;
		case PacketThingType.UsesType.POT:
		case PacketThingType.UsesType.SCROLL:
		case PacketThingType.UsesType.BELT: return Tab.POTS;
		default: return Tab.MISC;
		}
	}

	public void update(PacketShop packet) {
		factorBuy = packet.factorBuy;
		factorSell = packet.factorSell;
		factorPlatinaBuy = packet.factorPlatinaBuy;
		factorPlatinaSell = packet.factorPlatinaSell;
		types = packet.types != null ? new List<int>(packet.types) : new List<int>();
		tabs.Clear();
	}

	/// <summary>
	/// False when the type is already sold here.
	/// </summary>
	public bool addType(int typeId) {
		if (types.Contains(typeId)) {
			return false;
		}
		types.Add(typeId);
		tabs.Clear();
		return true;
	}

	public bool removeType(int typeId) {
		tabs.Clear();
		return types.Remove(typeId);
	}

	/// <summary>
	/// The types of one tab in the order the shop sent them. The list is the shop's own, kept until
	/// the shop changes; types not known yet are left out and the list is then built again next time.
	/// </summary>
	public List<PacketThingType> get(Tab tab) {
		List<PacketThingType> list;
		if (tabs.TryGetValue(tab, out list)) {
			return list;
		}
		list = new List<PacketThingType>();
		bool complete = true;
		foreach (int typeId in types) {
			PacketThingType type = ThingTypeManager.Instance.getType(typeId);
			if (type == null) {
				complete = false;
			} else if (usesTypeToTab(type.usesType) == tab) {
				list.Add(type);
			}
		}
		if (complete) {
			tabs[tab] = list;
		}
		return list;
	}

	public int priceBuyGame(PacketThingType type) {
		return price(type.cost, 0, factorBuy);
	}

	public int priceBuyReal(PacketThingType type) {
		return price(type.cost, 1, factorPlatinaBuy);
	}

	public int priceSellGame(PacketThingType type) {
		return price(type.cost, 0, factorSell);
	}

	public int priceSellReal(PacketThingType type) {
		return price(type.cost, 1, factorPlatinaSell);
	}

	/// <summary>
	/// cost[0] is game money, cost[1] real money.
	/// </summary>
	private static int price(int[] cost, int index, float factor) {
		return cost != null && cost.Length > index ? (int)System.Math.Round(cost[index] * factor) : 0;
	}
}
