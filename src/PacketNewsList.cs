/// <summary>
/// On handling, passes the whole packet, with its items and haveNews flag, to the news screen.
/// </summary>
public class PacketNewsList : Packet {
    public System.Collections.Generic.List<PacketNewsItem> items;
    public bool haveNews;
    public PacketNewsList() {
    }
    public override void doJob(PacketContext context) {
        ScreenNews.Instance.setNewsList(this);
    }
}
