/// <summary>
/// On handling, looks up the location by id and makes it ScreenParent's current location, without
/// switching screens.
/// </summary>
public class PacketLocationShow : Packet {
    public int locationId;
    public PacketLocationShow() {
    }
    
    public override void doJob(PacketContext context) {
        Location location = LocationManager.Instance.getLocation(this.locationId);
        ScreenParent.setLocation(location);
    }
}
