/*
 * Price list packet whose doJob passes the prices to ScreenBankQIWI and then sets
 * UserState.IAPEnabled to true.
 */
using System.Collections.Generic;

public class PacketBankQiwiPriceList : Packet
{
	public List<PacketBankQiwiPrice> prices;

	public override void doJob (PacketContext context)
	{
		ScreenBankQIWI.Instance.setPrices (prices);
		UserState.Instance.IAPEnabled = true;
	}
	
	/// <summary>
	/// Builds a new list on each call with eight fixed RUR entries, ids 1 to 8. realPrice goes from
	/// 5000 to 1000000 and gameMoney from 26 to 8000.
	/// </summary>
	public static List<PacketBankQiwiPrice> createTestPrices()
	{
		return new List<PacketBankQiwiPrice>()
		{
			new PacketBankQiwiPrice() {id=1, realCurrency="RUR", realPrice=5000, gameMoney=26},
			new PacketBankQiwiPrice() {id=2, realCurrency="RUR", realPrice=10000, gameMoney=54},
			new PacketBankQiwiPrice() {id=3, realCurrency="RUR", realPrice=25000, gameMoney=136},
			new PacketBankQiwiPrice() {id=4, realCurrency="RUR", realPrice=50000, gameMoney=280},
			new PacketBankQiwiPrice() {id=5, realCurrency="RUR", realPrice=100000, gameMoney=570},
			new PacketBankQiwiPrice() {id=6, realCurrency="RUR", realPrice=200000, gameMoney=1200},
			new PacketBankQiwiPrice() {id=7, realCurrency="RUR", realPrice=500000, gameMoney=3400},
			new PacketBankQiwiPrice() {id=8, realCurrency="RUR", realPrice=1000000, gameMoney=8000}
		};
	}
}
