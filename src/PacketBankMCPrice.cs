/// <summary>
/// Price entry that adds an integer id to the base price fields.
/// </summary>
public class PacketBankMCPrice : BankPrice
{
	public int id;
}
