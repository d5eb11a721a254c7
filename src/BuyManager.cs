using System;
using System.Collections.Generic;

/// <summary>
/// Buying from a shop: checks room and money, asks the player through ScreenMsgBox, and on
/// confirmation sends the buy (with a platinum exchange when gold is short). Also counts the
/// things a shop has left of the types added one by one; other types are not counted (-1).
/// </summary>
public class BuyManager {
	private static readonly BuyManager _instance = new BuyManager();
	public static BuyManager Instance {
		get { return _instance; }
	}

	/// <summary>
	/// Game money for one platinum.
	/// </summary>
	public int ExchangeRate { get; set; }

	private Dictionary<long, int> counts = new Dictionary<long, int>();

	private Shop shop;
	private PacketThingType type;
	private bool wear;
	private bool silent;
	private int exchange;
	private Action bought;

	private static long key(int typeId, int locationId) {
		return ((long)locationId << 32) | (uint)typeId;
	}

	public void addCount(int typeId, int locationId, int count) {
		long k = key(typeId, locationId);
		int current;
		counts.TryGetValue(k, out current);
		counts[k] = Math.Max(0, current + count);
	}

	public int getCount(int typeId, int locationId) {
		int count;
		return counts.TryGetValue(key(typeId, locationId), out count) ? count : -1;
	}

	/// <summary>
	/// Opens the buy dialog for one thing of the type. wear asks the server to wear it at once;
	/// silent skips the "bought" message; bought runs after the buy is sent; bagAction is offered
	/// when the bag is full.
	/// </summary>
	public void confirmBuy(Shop shop, PacketThingType type, bool wear, bool silent, Action bought, Action bagAction) {
		if (shop == null) {
			ScreenMsgBox.showShopUnavailableDialog();
			return;
		}
		CharacterState cs = CharacterState.Instance;
		if (!type.isQuestType() && cs.bagCount >= cs.bagCapacity) {
			if (bagAction != null) {
				ScreenMsgBox.showNotEnoughSpaceDialog(bagAction);
			} else {
				ScreenMsgBox.showNotEnoughSpaceDialog();
			}
			return;
		}
		UserState us = UserState.Instance;
		int real = shop.priceBuyReal(type);
		int game = shop.priceBuyGame(type);
		int platinum = 0;
		if (real > us.MoneyReal) {
			ScreenMsgBox.showNotEnoughMoneyDialog();
			return;
		}
		if (game > us.MoneyGame) {
			if (ExchangeRate > 0) {
				platinum = (game - us.MoneyGame + ExchangeRate - 1) / ExchangeRate;
			}
			if (platinum == 0 || real + platinum > us.MoneyReal) {
				ScreenMsgBox.showNotEnoughMoneyDialog();
				return;
			}
		}
		this.shop = shop;
		this.type = type;
		this.wear = wear;
		this.silent = silent;
		this.exchange = platinum;
		this.bought = bought;
		if (platinum > 0) {
			ScreenMsgBox.showThingBuyWithExchangeDialog(shop, type, platinum);
		} else {
			ScreenMsgBox.showThingBuyDialog(shop, type);
		}
	}

	/// <summary>
	/// The player said yes to the last confirmBuy: exchange, send the buy, take the money.
	/// </summary>
	public void buyConfirmed() {
		if (type == null) {
			return;
		}
		UserState us = UserState.Instance;
		if (exchange > 0) {
			NetworkManagerAsync.instance.sendChangePlata(exchange);
			us.addMoney(-exchange, exchange * ExchangeRate);
		}
		NetworkManagerAsync.instance.sendThingBuy(shop.id, type.typeId, 1, wear);
		us.minusMoney(shop.priceBuyReal(type), shop.priceBuyGame(type));
		ScreenParent.updateMoney();
		if (getCount(type.typeId, shop.id) > 0) {
			addCount(type.typeId, shop.id, -1);
		}
		if (!silent) {
			ScreenMsgBox.showThingBoughtDialog(shop, type);
		}
		Action done = bought;
		type = null;
		bought = null;
		if (done != null) {
			done();
		}
	}
}
