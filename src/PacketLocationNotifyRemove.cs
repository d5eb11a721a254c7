/// <summary>
/// On handling, removes this location id from ScreenParent's notify ids.
/// </summary>
public class PacketLocationNotifyRemove : Packet {
    public int locationId;
    public PacketLocationNotifyRemove() {
    }
    
    public override void doJob(PacketContext context) {
        ScreenParent.removeNotifyLocationId(this.locationId);
    }
}
