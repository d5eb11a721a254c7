/// <summary>
/// On handling, stores the location's transition ids in LocationManager, and refreshes the location
/// screen only when this location is the current one.
/// </summary>
public class PacketLocationTransitions : Packet {
    public int locationId;
    public System.Collections.Generic.List<int> transitions;
    public PacketLocationTransitions() {
    }
    public override void doJob(PacketContext context) {
        LocationManager.Instance.setLocationTransitions(this.locationId, this.transitions);
        if (this.locationId == ScreenParent.getLocationId()) {
            ScreenManager.Instance.refreshIfCurrent(ScreenLocation.Instance);
        }
    }
}
