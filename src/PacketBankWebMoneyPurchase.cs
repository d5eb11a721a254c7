/*
 * Carries a purse string and a price id, and doJob does nothing.
 */
using JsonFx.Json;

public class PacketBankWebMoneyPurchase : Packet {
	public string purse;
	public int priceId;
	
	/// <summary>
	/// Leaves purse null and priceId 0.
	/// </summary>
	public PacketBankWebMoneyPurchase(){}
	
	public PacketBankWebMoneyPurchase(string purse, int priceId) {
		this.purse = purse;
		this.priceId = priceId;
	}
	
	public override void doJob (PacketContext context) {}
}
