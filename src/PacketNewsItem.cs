/// <summary>
/// Holds one news entry's id, date, title and text; handling it takes no action.
/// </summary>
public class PacketNewsItem : Packet {
    public int id;
    public long date;
    public string title;
    public string text;
    public PacketNewsItem() {
    }
    public override void doJob(PacketContext context) {
    }
}
