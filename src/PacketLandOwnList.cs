/// <summary>
/// On handling, adds each owned land to ClanManager through addLand rather than setLand; a null
/// list adds nothing.
/// </summary>
public class PacketLandOwnList : Packet {
    public System.Collections.Generic.List<PacketLandOwn> list;
    public PacketLandOwnList() {
    }
    public override void doJob(PacketContext context) {
        if (list != null) {
            foreach (PacketLandOwn landOwn in list) {
                ClanManager.Instance.addLand(landOwn);
            }
        }
    }
}
