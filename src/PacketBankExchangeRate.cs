/// <summary>
/// doJob sends the rate to BuyManager and to ScreenBankPlatExchange, and gives the items array to
/// the latter.
/// </summary>
public class PacketBankExchangeRate : Packet
{
	public int rate;
	public int[] items;

	public override void doJob (PacketContext context)
	{
		BuyManager.Instance.ExchangeRate = rate;
		ScreenBankPlatExchange.Instance.ExchangeRate = rate;
		ScreenBankPlatExchange.Instance.Packets = items;
	}
}
