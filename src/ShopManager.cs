using System.Collections.Generic;

/// <summary>
/// The shops by location id, filled by PacketShop, PacketShopThingAdd and PacketShopThingRemove.
/// </summary>
public class ShopManager {
	private static readonly ShopManager _instance = new ShopManager();
	public static ShopManager Instance {
		get { return _instance; }
	}

	private Dictionary<int, Shop> shops = new Dictionary<int, Shop>();

	/// <summary>
	/// Null when the location has no shop.
	/// </summary>
	public Shop getShop(int locationId) {
		Shop shop;
		shops.TryGetValue(locationId, out shop);
		return shop;
	}

	private Shop getOrCreate(int locationId) {
		Shop shop = getShop(locationId);
		if (shop == null) {
			shop = new Shop(locationId);
			shops[locationId] = shop;
		}
		return shop;
	}

	public void updateShop(int shopId, PacketShop packet) {
		getOrCreate(shopId).update(packet);
	}

	/// <summary>
	/// True when the type was not sold there before.
	/// </summary>
	public bool addThingType(int locationId, int typeId) {
		return getOrCreate(locationId).addType(typeId);
	}

	public void removeThingType(int locationId, int typeId) {
		Shop shop = getShop(locationId);
		if (shop != null) {
			shop.removeType(typeId);
		}
	}

	public void clear() {
		shops.Clear();
	}
}
