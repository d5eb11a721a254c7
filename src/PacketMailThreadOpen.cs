/// <summary>
/// Holds a thread id set at construction; handling it takes no action.
/// </summary>
public class PacketMailThreadOpen : Packet {
    public long id;
    
    public PacketMailThreadOpen(long id) {
        this.id = id;
    }
    public override void doJob(PacketContext context) {
    }
}
