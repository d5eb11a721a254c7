/// <summary>
/// Carries chat id, message id and ban id; doJob does nothing on handling.
/// </summary>
public class PacketBanGive : Packet
{
	public int chatId;
	public long msgId;
	public int banId;

	public PacketBanGive (int chatId, long msgId, int banId)
	{
		this.chatId = chatId;
		this.msgId = msgId;
		this.banId = banId;
	}

	public override void doJob (PacketContext context)
	{
	}
}
