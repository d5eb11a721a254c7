/// <summary>
/// Describes one monster at a location; on handling it adds itself to that location's monster list
/// through LocationManager.
/// </summary>
public class PacketHunterBotItem : Packet {
    public long monsterId;
    public int level;
    public string name;
    public int imageId;
    public int locationId;
    public PacketHunterBotItem() {
    }
    public override void doJob(PacketContext context) {
        LocationManager.Instance.addLocationMonster(this.locationId, this);
    }
}
