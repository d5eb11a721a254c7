/*
 * Price list packet for Apple purchases; doJob does nothing with the prices it receives.
 */
using System.Collections.Generic;

public class PacketBankApplePriceList : Packet
{
	public List<PacketBankApplePrice> prices;

	public override void doJob (PacketContext context)
	{
	}
	
	/// <summary>
	/// Builds a new list on each call with five fixed entries. Each has realCurrency USD and
	/// realPrice 100, with gameMoney 26, 54, 136, 280 and 570.
	/// </summary>
	public static List<PacketBankApplePrice> createTestPrices()
	{
		return new List<PacketBankApplePrice>()
		{
			new PacketBankApplePrice() {productId="com.zalvitro.mobitva.s_pp", productName="S Platinum pack", realCurrency="USD", realPrice=100, gameMoney=26},
			new PacketBankApplePrice() {productId="com.zalvitro.mobitva.m_pp", productName="M Platinum pack", realCurrency="USD", realPrice=100, gameMoney=54},
			new PacketBankApplePrice() {productId="com.zalvitro.mobitva.l_pp", productName="L Platinum pack", realCurrency="USD", realPrice=100, gameMoney=136},
			new PacketBankApplePrice() {productId="com.zalvitro.mobitva.xl_pp", productName="XL Platinum pack", realCurrency="USD", realPrice=100, gameMoney=280},
			new PacketBankApplePrice() {productId="com.zalvitro.mobitva.xxl_pp", productName="XXL Platinum pack", realCurrency="USD", realPrice=100, gameMoney=570}
		};
	}
}
