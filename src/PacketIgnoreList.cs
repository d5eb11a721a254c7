/// <summary>
/// On handling, stores the received list object itself as the user's IgnoreList, null included.
/// </summary>
public class PacketIgnoreList : Packet {
    public System.Collections.Generic.List<PacketIgnoreListItem> items;
    public PacketIgnoreList() {
    }
    public override void doJob(PacketContext context) {
        UserState.Instance.IgnoreList = items;
    }
}
