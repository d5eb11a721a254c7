/// <summary>
/// Carries an exchange sum; doJob does nothing when this packet is handled.
/// </summary>
public class PacketBankPlatExchange : Packet
{
	public int sum;

	public PacketBankPlatExchange(int sum)
	{
		this.sum = sum;
	}

	public override void doJob (PacketContext context)
	{
	}
}
