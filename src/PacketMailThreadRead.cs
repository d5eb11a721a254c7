/// <summary>
/// Holds a thread id set at construction; handling it takes no action.
/// </summary>
public class PacketMailThreadRead : Packet {
    public long id;
    
    public PacketMailThreadRead(long id) {
        this.id = id;
    }
    public override void doJob(PacketContext context) {
    }
}
