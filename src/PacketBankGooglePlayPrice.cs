/// <summary>
/// Google Play price entry that adds product id, product name and a money string.
/// </summary>
public class PacketBankGooglePlayPrice : BankPrice
{
	public string productId;
	public string productName;
	public string gameMoneyString;
}
