/*
 * Hands a list of bank prices to the chooser screen and turns IAPEnabled on. createTestPrices
 * builds a fixed local list of the same shape.
 */
using System.Collections.Generic;


public class PacketBankWebMoneyPriceList : Packet {
	public List<PacketBankWebMoneyPrice> prices;
	
	public override void doJob (PacketContext context) {
		ScreenBankWebMoneyChoose.Instance.setPrices(prices);
		UserState.Instance.IAPEnabled = true;
	}
	
	/// <summary>
	/// Returns eight prices with ids 1 to 8, all "RUR", with realPrice rising from 5000 to 1000000.
	/// gameMoney per unit of realPrice grows with size: 26/5000 = 0.0052 for id 1, against
	/// 8000/1000000 = 0.008 for id 8.
	/// </summary>
	public static List<PacketBankWebMoneyPrice> createTestPrices() {
		List<PacketBankWebMoneyPrice> ret;
		List<PacketBankWebMoneyPrice> prices = new List<PacketBankWebMoneyPrice>();
		PacketBankWebMoneyPrice price;
		
		// Each entry is a new object, so the list items share no state even though the price
		// variable is reused.
		price = new PacketBankWebMoneyPrice();
		price.id = 1; price.realCurrency = "RUR"; price.realPrice = 5000;   price.gameMoney = 26;
		prices.Add(price);
		
		price = new PacketBankWebMoneyPrice();
		price.id = 2; price.realCurrency = "RUR"; price.realPrice = 10000;  price.gameMoney = 54;
		prices.Add(price);
		
		price = new PacketBankWebMoneyPrice();
		price.id = 3; price.realCurrency = "RUR"; price.realPrice = 25000;  price.gameMoney = 136;
		prices.Add(price);
		
		price = new PacketBankWebMoneyPrice();
		price.id = 4; price.realCurrency = "RUR"; price.realPrice = 50000;  price.gameMoney = 280;
		prices.Add(price);
		
		price = new PacketBankWebMoneyPrice();
		price.id = 5; price.realCurrency = "RUR"; price.realPrice = 100000;  price.gameMoney = 570;
		prices.Add(price);
		
		price = new PacketBankWebMoneyPrice();
		price.id = 6; price.realCurrency = "RUR"; price.realPrice = 200000; price.gameMoney = 1200;
		prices.Add(price);
		
		price = new PacketBankWebMoneyPrice();
		price.id = 7; price.realCurrency = "RUR"; price.realPrice = 500000; price.gameMoney = 3400;
		prices.Add(price);
		
		price = new PacketBankWebMoneyPrice();
		price.id = 8; price.realCurrency = "RUR"; price.realPrice = 1000000; price.gameMoney = 8000;
		prices.Add(price);
		
		// ret only aliases prices, so the caller gets the same list object that was filled above.
		ret = prices;
		return ret;
	}
}
