/// <summary>
/// Holds a location id set at construction; handling it takes no action.
/// </summary>
public class PacketQuestsCheck : Packet {
    public int locationId;
    
    public PacketQuestsCheck(int locationId) {
        this.locationId = locationId;
    }
    public override void doJob(PacketContext context) {
    }
}
