/// <summary>
/// Holds a character id set at construction; handling it takes no action.
/// </summary>
public class PacketStartNew : Packet {
    public int characterId;
    public PacketStartNew(int characterId) {
        this.characterId = characterId;
    }
    public override void doJob(PacketContext context) {
    }
}
