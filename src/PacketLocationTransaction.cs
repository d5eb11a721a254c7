/// <summary>
/// Holds a location id with a list of redirect data; handling it takes no action.
/// </summary>
public class PacketLocationTransaction : Packet {
    public int locationId;
    public System.Collections.Generic.List<LocationRedirectData> transactions;
    public PacketLocationTransaction() {
    }
    public override void doJob(PacketContext context) {
    }
}
