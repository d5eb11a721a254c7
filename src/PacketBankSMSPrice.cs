/// <summary>
/// SMS price entry that adds a country id, SMS number and SMS text.
/// </summary>
public class PacketBankSmsPrice : BankPrice
{
	public int countryId;
	public string smsNumber;
	public string smsText;
}
