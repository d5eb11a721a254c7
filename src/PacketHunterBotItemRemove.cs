/// <summary>
/// On handling, removes the monster with this monsterId from the given location through
/// LocationManager.
/// </summary>
public class PacketHunterBotItemRemove : Packet {
    public long monsterId;
    public int locationId;
    public PacketHunterBotItemRemove() {
    }
    public override void doJob(PacketContext context) {
        LocationManager.Instance.removeLocationMonster(this.locationId, this.monsterId);
    }
}
