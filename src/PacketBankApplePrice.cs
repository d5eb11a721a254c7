/// <summary>
/// Apple price entry that adds product id, product name and a money string.
/// </summary>
public class PacketBankApplePrice : BankPrice
{
	public string productId;
	public string productName;
	public string gameMoneyString;
}
