/// <summary>
/// A packet with no fields; handling it takes no action.
/// </summary>
public class PacketShopClear : Packet {
    public PacketShopClear() {
    }
    public override void doJob(PacketContext context) {
    }
}
