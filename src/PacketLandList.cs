/// <summary>
/// Holds a list of PacketLand entries; handling it takes no action.
/// </summary>
public class PacketLandList : Packet {
    public System.Collections.Generic.List<PacketLand> list;
    public PacketLandList() {
    }
    public override void doJob(PacketContext context) {
    }
}
