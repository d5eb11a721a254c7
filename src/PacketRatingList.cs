/// <summary>
/// Holds two rating lists, items and itemsLevel; handling it takes no action.
/// </summary>
public class PacketRatingList : Packet {
    public System.Collections.Generic.List<PacketRatingListItem> items;
    public System.Collections.Generic.List<PacketRatingListItem> itemsLevel;
    public PacketRatingList() {
    }
    public override void doJob(PacketContext context) {
    }
}
