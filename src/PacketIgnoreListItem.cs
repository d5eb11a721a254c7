/// <summary>
/// Plain pair of user id and user name, with no behavior.
/// </summary>
public class PacketIgnoreListItem {
    public long userId;
    public string userName;
    public PacketIgnoreListItem() {
    }
}
