/// <summary>
/// On handling, passes this page of items, with its start index and total, to the friend mail list
/// when isFriends is set and to the general mail list otherwise.
/// </summary>
public class PacketMailList : Packet {
    public int fromIndex;
    public int total;
    public System.Collections.Generic.List<PacketMailItem> items;
    public bool isFriends;
    public PacketMailList() {
    }
    public override void doJob(PacketContext context) {
        if (isFriends) {
            ScreenMail.Instance.addFriendMailItems(this.items, this.fromIndex, this.total);
        }
        else {
            ScreenMail.Instance.addMailItems(this.items, this.fromIndex, this.total);
        }
    }
    
    /// <summary>
    /// Orders two items by date, ascending, in the shape of a Comparison delegate.
    /// </summary>
    private static int dateComparision(PacketMailItem mail1, PacketMailItem mail2) {
        return mail1.date.CompareTo(mail2.date);
    }
}
