/*
 * Carries a scene id; doJob does nothing when this packet is handled.
 */
using System.Xml.Serialization;

public class PacketFightScene : Packet
{
	public int sceneId;

	public override void doJob (PacketContext context)
	{
	}
}
