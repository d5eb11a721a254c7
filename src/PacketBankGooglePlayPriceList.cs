/*
 * Price list packet for Google Play. doJob hands the prices to the Google Play bank screen and
 * then sets IAPEnabled in the user state.
 */
using System.Collections.Generic;

public class PacketBankGooglePlayPriceList : Packet
{
	public List<PacketBankGooglePlayPrice> prices;

	public override void doJob (PacketContext context)
	{
		ScreenBankGooglePlay.Instance.setPrices (prices);
		UserState.Instance.IAPEnabled = true;
	}
	
	/// <summary>
	/// Builds a new list on each call with five fixed entries. Each has realCurrency USD and
	/// realPrice 100, with gameMoney 26, 54, 136, 280 and 570.
	/// </summary>
	public static List<PacketBankGooglePlayPrice> createTestPrices()
	{
		return new List<PacketBankGooglePlayPrice>()
		{
			new PacketBankGooglePlayPrice() {productId="com.zalvitro.mobitva.s_pp", productName="S Platinum pack", realCurrency="USD", realPrice=100, gameMoney=26},
			new PacketBankGooglePlayPrice() {productId="com.zalvitro.mobitva.m_pp", productName="M Platinum pack", realCurrency="USD", realPrice=100, gameMoney=54},
			new PacketBankGooglePlayPrice() {productId="com.zalvitro.mobitva.l_pp", productName="L Platinum pack", realCurrency="USD", realPrice=100, gameMoney=136},
			new PacketBankGooglePlayPrice() {productId="com.zalvitro.mobitva.xl_pp", productName="XL Platinum pack", realCurrency="USD", realPrice=100, gameMoney=280},
			new PacketBankGooglePlayPrice() {productId="com.zalvitro.mobitva.xxl_pp", productName="XXL Platinum pack", realCurrency="USD", realPrice=100, gameMoney=570}
		};
	}
}
