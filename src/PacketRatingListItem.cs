/// <summary>
/// User id, name, race and value of one rating entry.
/// </summary>
public class PacketRatingListItem {
    public long userId;
    public string name;
    public int race;
    public int value;
    public PacketRatingListItem() {
    }
}
