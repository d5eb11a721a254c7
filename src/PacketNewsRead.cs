/// <summary>
/// A packet with no fields; handling it takes no action.
/// </summary>
public class PacketNewsRead : Packet {
    public PacketNewsRead() {
    }
    public override void doJob(PacketContext context) {
    }
}
