/// <summary>
/// On handling, tells ScreenLocation that the location with this id has loaded.
/// </summary>
public class PacketLocationLoaded : Packet {
    public int locationId;
    public PacketLocationLoaded() {
    }
    
    public override void doJob(PacketContext context) {
        ScreenLocation.Instance.locationLoaded(this.locationId);
    }
}
