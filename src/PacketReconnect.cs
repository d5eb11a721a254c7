/// <summary>
/// On handling, asks the network manager to reconnect with ReconnectType.PACKET.
/// </summary>
public class PacketReconnect : Packet {
    public PacketReconnect() {
    }
    public override void doJob(PacketContext context) {
        NetworkManagerAsync.instance.reconnect(true, ReconnectType.PACKET, null);
    }
}
