/// <summary>
/// Holds a location id, a type id and a count; handling it takes no action.
/// </summary>
public class PacketShopThingCounter : Packet {
    public int locationId;
    public int typeId;
    public int count;
    public PacketShopThingCounter() {
    }
    public override void doJob(PacketContext context) {
    }
}
