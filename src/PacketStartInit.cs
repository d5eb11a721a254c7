/// <summary>
/// On handling, sets the start screen's default race to this race.
/// </summary>
public class PacketStartInit : Packet {
    public int race;
    public PacketStartInit() {
    }
    public override void doJob(PacketContext context) {
        ScreenStartSelect.defaultRace = race;
    }
}
