/// <summary>
/// On handling, hands the whole item list for locationId to LocationManager.setLocationMonsters in
/// one call.
/// </summary>
public class PacketHunterMonsterList : Packet {
    public int locationId;
    public System.Collections.Generic.List<PacketHunterBotItem> items;
    public PacketHunterMonsterList() {
    }
    public override void doJob(PacketContext context) {
        LocationManager.Instance.setLocationMonsters(this.locationId, this.items);
    }
}
