/// <summary>
/// Holds a thread id set at construction; handling it takes no action.
/// </summary>
public class PacketMailThreadRemove : Packet {
    public long id;
    
    public PacketMailThreadRemove(long id) {
        this.id = id;
    }
    public override void doJob(PacketContext context) {
    }
}
