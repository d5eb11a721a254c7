/// <summary>
/// Holds a thread id set at construction; handling it takes no action.
/// </summary>
public class PacketMailThreadClear : Packet {
    public long id;
    
    public PacketMailThreadClear(long id) {
        this.id = id;
    }
    public override void doJob(PacketContext context) {
    }
}
