/*
 * doJob stores the received ban list in UserState.Instance.BansConfig.
 */
using System.Collections.Generic;

public class PacketBanList : Packet
{
	public List<PacketBan> bans;

	public override void doJob (PacketContext context)
	{
		UserState.Instance.BansConfig = bans;
	}
}
