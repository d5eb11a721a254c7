/// <summary>
/// On handling, adds this location id to ScreenParent's notify ids; one constructor also takes the
/// id directly.
/// </summary>
public class PacketLocationNotify : Packet {
    public int locationId;
    
    public PacketLocationNotify() {
    }
    
    public PacketLocationNotify(int locationId) {
        this.locationId = locationId;
    }
    
    public override void doJob(PacketContext context) {
        ScreenParent.addNotifyLocationId(this.locationId);
    }
}
