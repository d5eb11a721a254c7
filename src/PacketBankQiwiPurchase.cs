/// <summary>
/// Carries a phone number and a price id, set through the two-argument constructor; doJob does
/// nothing.
/// </summary>
public class PacketBankQiwiPurchase : Packet
{
	public string phoneNumber;
	public int priceId;

	public PacketBankQiwiPurchase()
	{}
	
	public PacketBankQiwiPurchase(string phoneNumber, int priceId)
	{
		this.phoneNumber = phoneNumber;
		this.priceId = priceId;
	}

	public override void doJob (PacketContext context)
	{
	}
}
