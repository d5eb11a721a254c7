/// <summary>
/// On handling, looks up the location by id and makes it ScreenParent's current location. It then
/// shows the location screen, unless the user is on the fight screens.
/// </summary>
internal class PacketLocationEnter : Packet {
    public int locationId;
    
    public PacketLocationEnter() {
    }
    
    public PacketLocationEnter(int locationId) {
        this.locationId = locationId;
    }
    
    public override void doJob(PacketContext context) {
        Location location = LocationManager.Instance.getLocation(this.locationId);
        ScreenParent.setLocation(location);
        if (!UserState.Instance.AtFightScreens) {
            ScreenLocation.Instance.show(ScreenManager.Instance);
        }
    }
}
