using System.Collections.Generic;

/// <summary>
/// One row of the things screen (ScreenCharacter2Thing): a shop type on sale (thing is null) or
/// owned things of one type, grouped when alike. A blank adaptor stands for "nothing worn".
/// The actions are the row's buttons.
/// </summary>
public class SCTAdaptor {
	public PacketThingType type;
	public PacketThing thing;
	private List<PacketThing> group = new List<PacketThing>();

	public SCTAdaptor() {
	}

	public SCTAdaptor(PacketThingType type) {
		this.type = type;
	}

	public SCTAdaptor(PacketThing thing) {
		this.thing = thing;
		this.type = thing.getThingType();
		group.Add(thing);
	}

	public static List<SCTAdaptor> getList(List<PacketThingType> types) {
		return types.ConvertAll(t => new SCTAdaptor(t));
	}

	public static List<SCTAdaptor> getList(List<PacketThing> things) {
		return things.ConvertAll(t => new SCTAdaptor(t));
	}

	/// <summary>
	/// The things a shop buys: neither worn nor quest things.
	/// </summary>
	public static List<PacketThing> filterForSell(List<PacketThing> things) {
		CharacterState cs = CharacterState.Instance;
		return things.FindAll(t => !cs.isWeared(t.thingId) && !t.getThingType().isQuestType());
	}

	public bool isValid() {
		return type != null;
	}

	public bool isWeared() {
		return thing != null && CharacterState.Instance.isWeared(thing.thingId);
	}

	/// <summary>
	/// Takes another owned, unworn thing of the same type, durability and value into this group.
	/// </summary>
	public bool addSCTAdaptor(SCTAdaptor other) {
		if (thing == null || other.thing == null || type.typeId != other.type.typeId || isWeared() || other.isWeared()
				|| thing.durabilityCurrent != other.thing.durabilityCurrent || thing.value != other.thing.value) {
			return false;
		}
		group.AddRange(other.group);
		return true;
	}

	public int getCount() {
		return group.Count > 1 ? group.Count : 1;
	}

	/// <summary>
	/// Drops the shown thing (sold) from the group; the next one is shown.
	/// </summary>
	public void deleteOneFromGroup() {
		group.Remove(thing);
		thing = group.Count > 0 ? group[0] : null;
	}

	private bool levelReached() {
		return type.level <= CharacterState.Instance.level;
	}

	public bool isCanBuy() {
		return thing == null;
	}

	/// <summary>
	/// Shop types: the level is reached and the shop has some left. Owned things: the level is
	/// reached.
	/// </summary>
	public bool isCanBuyNow() {
		return levelReached() && (thing != null || BuyManager.Instance.getCount(type.typeId, ScreenParent.getLocationId()) != 0);
	}

	public bool isCanWear() {
		return thing != null && !isWeared() && !type.isQuestType();
	}

	public bool isCanWearNow() {
		return isCanWear() && levelReached();
	}

	public bool isCanRepairNow() {
		return thing != null && type.durabilityMax > 0 && thing.durabilityCurrent < type.durabilityMax;
	}

	public string getShopItem() {
		return type.shopItem;
	}

	public string getName() {
		return type.name;
	}

	public string getDescription() {
		return type.description;
	}

	public int getDurabilityMax() {
		return type.durabilityMax;
	}

	public int getDurabilityCurrent() {
		return thing != null ? thing.durabilityCurrent : type.durabilityMax;
	}

	public int getBonusHitMax() { return type != null ? type.bonusHitMax : 0; }
	public int getBonusLosses() { return type != null ? type.bonusLosses : 0; }
	public int getBonusAttack() { return type != null ? type.bonusAttack : 0; }
	public int getBonusAbsorbent() { return type != null ? type.bonusAbsorbentLosses : 0; }
	public int getBonusProtection() { return type != null ? type.bonusProtection : 0; }
	public int getBonusCriticalStunning() { return type != null ? type.bonusCriticalStunning : 0; }
	public int getBonusBlock() { return type != null ? type.bonusBlock : 0; }

	public void actionVoid() {
	}

	public void actionBuy() {
		buy(false);
	}

	public void actionBuyWear() {
		buy(true);
	}

	private void buy(bool wear) {
		Shop shop = ShopManager.Instance.getShop(ScreenParent.getLocationId());
		BuyManager.Instance.confirmBuy(shop, type, wear, false,
			() => ScreenCharacter2Thing.Instance.updateState(this), null);
	}

	public void actionWear() {
		CharacterState.Instance.wear(thing);
		ScreenCharacter2Thing.Instance.updateState(this, true);
	}

	public void actionUnwear() {
		CharacterState.Instance.unwear(thing.thingId);
		ScreenCharacter2Thing.Instance.updateState(this, false);
	}

	public void actionRepair() {
		ScreenMsgBox.showRepairDialog(thing, type, () => ScreenCharacter2Thing.Instance.updateState(this));
	}

	/// <summary>
	/// After the yes, as the shop screen sells: the sale is sent, the thing dropped and the price
	/// credited at once, then the row loses one thing.
	/// </summary>
	public void actionSell() {
		int locationId = ScreenParent.getLocationId();
		Shop shop = ShopManager.Instance.getShop(locationId);
		if (shop == null) {
			ScreenMsgBox.showShopUnavailableDialog();
			return;
		}
		PacketThing sold = thing;
		ScreenMsgBox.showSaleDialog(shop, type, sold, () => {
			NetworkManagerAsync.instance.sendThingSell(locationId, sold.thingId);
			CharacterState.Instance.removeThing(sold.thingId);
			UserState.Instance.addMoney(shop.priceSellReal(type), shop.priceSellGame(type));
			ScreenParent.updateMoney();
			ScreenUtils.addSound(ScreenManager.Instance._panel.gameObject, "sale", true);
			ScreenCharacter2Thing.Instance.deleteItem(this);
		});
	}
}
