/// <summary>
/// Carries a product id and a purchase receipt, set through the two-argument constructor or left
/// empty; doJob does nothing.
/// </summary>
public class PacketBankApplePurchase : Packet
{
	public string productId;
	public string receipt;

	public PacketBankApplePurchase()
	{}
	
	public PacketBankApplePurchase(string productId, string receipt)
	{
		this.productId = productId;
		this.receipt = receipt;
	}

	public override void doJob (PacketContext context)
	{
	}
}
