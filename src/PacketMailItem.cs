/// <summary>
/// On handling, inserts this item into the mail screen's list and refreshes that screen only if it
/// is current.
/// </summary>
public class PacketMailItem : Packet {
    public long id;
    public string name;
    public int mNew;
    public int mAll;
    public long date;
    public PacketMailItem() {
    }
    public override void doJob(PacketContext context) {
        ScreenMail.Instance.insertMailItem(this);
        ScreenManager manager = ScreenManager.Instance;
        manager.refreshIfCurrent(ScreenMail.Instance);
    }
}
