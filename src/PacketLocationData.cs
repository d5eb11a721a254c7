/// <summary>
/// Holds a location's id, name and transaction items; handling it takes no action.
/// </summary>
public class PacketLocationData : Packet {
    public int locationId;
    public string locationName;
    public System.Collections.Generic.List<PacketLocationTransactionItem> transactions;
    public PacketLocationData() {
    }
    public override void doJob(PacketContext context) {
    }
}
