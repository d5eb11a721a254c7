/// <summary>
/// Price entry that adds an integer id to the base price fields.
/// </summary>
public class PacketBankQiwiPrice: BankPrice
{
	public int id;
}
