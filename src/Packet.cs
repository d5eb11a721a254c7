/*
 * Abstract base for network packets. Each subclass implements doJob to act on a PacketContext.
 * Every packet starts with packetId UNKNOWN (0), and ToString prints that id.
 */
using System;

[Serializable]
public abstract class Packet : SavedData 
{
	public const int UNKNOWN = 0;
	public const int PacketLocationNameId = 1;
	public const int PacketThingTypeId = 2;
	public const int PacketShopId = 3;
	public const int PacketQuestId = 4;
	
	public int packetId;
	
	public Packet()
	{
		packetId = UNKNOWN;
	}
	
	public abstract void doJob (PacketContext context);
	
	public virtual string getPacketUID()
	{
		return null;
	}
	
	public int PacketId
	{
		get { return packetId;  }
	}
	
	public override string ToString()
	{
		return PacketId.ToString();
	}
	
	/// <summary>
	/// Maps ids 1 to 4 to new empty packets. Any other id, including UNKNOWN, logs an error and
	/// returns null, so callers must check the result.
	/// </summary>
	public static Packet createByPacketId(int pId)
	{
		Packet packet = null;
		switch(pId)
		{
		case PacketLocationNameId:
			packet = new PacketLocationName();
			break;
		case PacketThingTypeId:
			packet = new PacketThingType();
			break;
		case PacketShopId:
			packet = new PacketShop();
			break;
		case PacketQuestId:
			packet = new PacketQuest();
			break;
		default:
			UnityEngine.Debug.LogError("Can't create Packet, id: " + pId);
			break;
		}
		return packet;	
	}
}
