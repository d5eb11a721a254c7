/// <summary>
/// On handling, marks each listed user id online; none are marked offline, and a null list throws.
/// </summary>
public class PacketOnlineContacts : Packet {
    public System.Collections.Generic.List<long> list;
    public PacketOnlineContacts() {
    }
    public override void doJob(PacketContext context) {
        foreach (long id in this.list) {
            UserState.Instance.updateOnlineStatus(id, true);
        }
    }
}
